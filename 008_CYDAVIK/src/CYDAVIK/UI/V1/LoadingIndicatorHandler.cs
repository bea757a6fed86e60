using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.UI.V1
{
	/// <summary>
	/// Loading Indicator Handler
	/// 
	/// The following code manages activation and deactivation of the loading indicator, which is managed natively for each platform.
	/// 
	/// Note that this object need only be present in the scene to use it.  
	/// It persists irrespective of scene reloads via DontDestroyOnLoad so its state is maintained.
	/// </summary>
	public class LoadingIndicatorHandler : MonoBehaviour 
	{
		AndroidJavaObject m_currentActivity;
		AndroidJavaObject m_pluginObject;
		public  string m_advertisingID = string.Empty;
        // Multiple mesages can request this indicator be displayed. Each adds its messageId to this list
        // when the indicator deactivates it must pass its Id, which is removed form the list. 
        // if the list is not empty the indicator will remain showing.
        private HashSet<string> m_lockIds = new HashSet<string>();
        // We also allow the activating messages to associate a timeout in seconds. When the timeout
        // elapses the lock is released.
        Dictionary<string, Coroutine> m_timeouts = new Dictionary<string, Coroutine>();
		/// <summary>
		/// On Android we communicate with our native wrapper to retrieve the advertising ID.
		/// 
		/// Only the first instance of this componenet will persist between scene reloads via DontDestroyOnLoad
		/// </summary>
		#region LOADINDICATOR
		public static LoadingIndicatorHandler instance
		{
			get;
			private set;
		}

		/// <summary>
		/// Only the first instance survives; later ones remove just this component, leaving their
		/// GameObject in the scene.
		/// </summary>
		void Awake()
		{
			if( instance != null )
			{
				Debug.LogWarning("LoadingIndicatorHandler: Destroying duplicate instance of component.");
				Destroy(this);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		#endregion

		void Start()
		{
			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass l_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_currentActivity = l_unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
				m_pluginObject = new AndroidJavaObject ("com.cydavik.unityplugins.NativeWrapper", new object[0]);
				Debug.Log("LoadingIndicatorHandler: NativeWrapper started.");
				if (m_pluginObject != null) {
					// Stays string.Empty off Android, or when the native wrapper could not be
					// reached.
					m_advertisingID = m_pluginObject.Call<string> ("getFBAdvertisingId", new object[]{ m_currentActivity });
					Debug.Log("LoadingIndicatorHandler: m_advertisingID is: " + m_advertisingID);
				} else {
					Debug.LogError("LoadingIndicatorHandler: Unable to access native wrapper to retrieve advertising ID.");
				}
			}
		}

		int m_knownShellWidth;

		bool m_ShowDraw = false;

		bool m_hiddenByPause = false;

		/// <summary>
		/// Lock ids are deduplicated, so showing twice with one id needs only one hide to release
		/// it. A hide with no lockId still defers to any outstanding locks.
		/// </summary>
		public void ShowProgressIndicator (bool show, string lockId = null)
        {
            // if we are supplied with a lockId we'll take note of when the indicator is activated / deactivated respectively
            if (!String.IsNullOrEmpty(lockId))
            {
                if (show)
                {
                    if (!m_lockIds.Contains(lockId))
                    {
                        m_lockIds.Add(lockId);
                    }
                }
                else
                {
                    if(m_lockIds.Contains(lockId))
                    {
                        m_lockIds.Remove(lockId);
                    }
                    // Hiding with an id cancels its pending timeout, so the coroutine cannot later
                    // release a lock that was taken again.
                    if( m_timeouts.ContainsKey(lockId) )
                    {
                        StopCoroutine( m_timeouts[lockId] );
                        m_timeouts.Remove(lockId);
                    }
                }
            }
            // early exit if the state doesn't need changing
            if (m_ShowDraw == show)
                return;
            // early exit if locks are present
            if (show == false && m_lockIds.Count > 0)
                return;

            m_ShowDraw = show;

			if (Application.platform == RuntimePlatform.Android && m_pluginObject != null) {
				// The shell width sent is whatever UpdateShellWidth last stored, zero if it was
				// never called.
				m_pluginObject.Call ("activityIndicator", new object[]{ m_currentActivity, show , m_knownShellWidth });
			}
        }

        /// <summary>
        /// Calling again with the same id restarts its countdown rather than adding a second one.
        /// </summary>
        public void ShowProgressIndicatorWithTimeout (string p_lockid, float p_timeout)
        {
            // if this lock id already exists in timeouts cancel it
            if (m_timeouts.ContainsKey(p_lockid))
            {
                StopCoroutine(m_timeouts[p_lockid]);
                m_timeouts.Remove(p_lockid);
            }
            // start a new timeout
             Coroutine l_coroutine = StartCoroutine(couroutine_TimeOutCounter(p_lockid,p_timeout));
            m_timeouts.Add(p_lockid, l_coroutine);

            ShowProgressIndicator(true, p_lockid);
        }

        private IEnumerator couroutine_TimeOutCounter(string p_lockID, float p_length)
        {
            yield return new WaitForSeconds(p_length);
            // This call already removes the entry from m_timeouts and stops this coroutine, so the
            // line after it is not reached.
            this.ShowProgressIndicator(false, p_lockID);
            m_timeouts.Remove(p_lockID);
        }

		/// <summary>
		/// Re-sends the current shown state, for example after the shell width changes; does
		/// nothing while hidden.
		/// </summary>
		public void RefreshLoadingIndicator()
		{
			if (m_ShowDraw) {
				if (Application.platform == RuntimePlatform.Android && m_pluginObject != null) {
					m_pluginObject.Call ("activityIndicator", new object[]{ m_currentActivity, m_ShowDraw , m_knownShellWidth });
				}
			}
		}

		public bool IsShowing()
		{
			return m_ShowDraw;
		}

		public void UpdateShellWidth(int inNewShellWidth)
		{
			m_knownShellWidth = inNewShellWidth;
		}

		void OnGUI()
		{
		}

		/// <summary>
		/// Passes no lockId, so locks are untouched. On pause the locks stop the hide, and on
		/// resume the state is already shown, so neither call reaches the plugin while a lock is
		/// held.
		/// </summary>
		void OnApplicationPause( bool paused )
		{
			if (m_ShowDraw || (!paused && m_hiddenByPause)) {
				ShowProgressIndicator (!paused);
				m_hiddenByPause = paused && !m_ShowDraw;
			}
		}
	}
}
