/*
 * Idle watcher that asks for the parent dashboard password again. It keeps the last time of
 * activity: a touch, the app losing focus or pausing, or the password page hiding. A coroutine
 * compares that time with now once per real second. When at least IDLE_SECONDS_TO_PROMPT seconds,
 * 600 or ten minutes, have passed, it broadcasts ParentDashboardPasswordTimerExpiredSC. It sends
 * again on each later check until something resets the time.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardPasswordTimer : MonoBehaviour
	{
		private readonly int IDLE_SECONDS_TO_PROMPT = 600;

        /// <summary>
        /// One command instance is sent again on every expiry.
        /// </summary>
        ParentDashboardPasswordTimerExpiredSC expiredCommand = new ParentDashboardPasswordTimerExpiredSC();

        System.DateTime m_lastFocusTime;

		private Coroutine m_timerCoroutine;

		public void HandleSC(ParentDashboardPasswordPopupHiddenSC command)
		{
			m_lastFocusTime = System.DateTime.Now;
		}

		void Awake()
		{
			Transmitter.instance.AddListener<ParentDashboardPasswordPopupHiddenSC>(HandleSC);
			if (m_timerCoroutine == null)
			{
				SetLastFocusTime();
				m_timerCoroutine = StartCoroutine(TimerCoroutine());
			}
		}

		/// <summary>
		/// Example: last touch at 10:00:00, so the check at 10:10:00 sees 600 seconds, which is not
		/// below 600, and sends the command.
		/// </summary>
		void InternalTimerLogic()
		{
			if ((System.DateTime.Now - m_lastFocusTime).TotalSeconds >= IDLE_SECONDS_TO_PROMPT)
			{
				OnTimerExpired(expiredCommand);
			}
		}

        IEnumerator TimerCoroutine()
        {
            while (true)
            {
            	InternalTimerLogic();
                // A realtime wait keeps checks going at one per second whatever the game time
                // scale is.
                yield return new WaitForSecondsRealtime(1.0f);
            }
        }

        protected virtual void OnTimerExpired(ParentDashboardPasswordTimerExpiredSC command)
        {
            Transmitter.instance.Send(command);
        }

        /// <summary>
        /// Leaving the app records the time, and coming back checks at once, so time spent away
        /// counts toward the 600 seconds without waiting for the next tick.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
        	if(hasFocus)
        	{
        		InternalTimerLogic();
        	}
        	else
        	{
        		SetLastFocusTime();
        	}
        }

        void OnApplicationPause(bool pauseStatus)
        {
        	if(pauseStatus)
        	{
        		SetLastFocusTime();
        	}
        	else
        	{
        		InternalTimerLogic();
        	}
        }

        /// <summary>
        /// Any touch in a frame counts as activity.
        /// </summary>
        void Update()
		{
            if (Input.touchCount > 0)
            {
            	SetLastFocusTime();
            }
		}

		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ParentDashboardPasswordPopupHiddenSC>(HandleSC);
			if (m_timerCoroutine != null)
			{
				StopCoroutine(m_timerCoroutine);
			}
		}

        private void SetLastFocusTime()
        {
            m_lastFocusTime = System.DateTime.Now;
        }

	}
}
