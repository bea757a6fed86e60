/*
 * Per-instance tracker for one offline activity run and a few one-off actions, each forwarded to
 * ActivityAnalyticsTranslator. Start, end and cancel follow a one-way state machine. StartActivity
 * is accepted only from NOT_STARTED, and EndActivity or CancelActivity only from STARTED, so each
 * instance reports at most one start and one end or cancel. Any other call logs an error and
 * records nothing. The remaining four methods ignore the state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.OfflineExperience.V2.Analytics
{
    public class OfflineExperienceTracker
    {
        #region private memebers

        private enum GameState
        {
            NOT_STARTED = 0,
            STARTED,
            CANCELLED,
            ENDED
        }

        /// <summary>
        /// Maps each event type to its wire name. The translator looks up here and falls back to an
        /// empty string for any type absent from this map.
        /// </summary>
        public static readonly Dictionary<OfflineAnalyticsEventType, string> EventTypeMap =
            new Dictionary<OfflineAnalyticsEventType, string>()
            {
                {OfflineAnalyticsEventType.StartActivity, "start_activity"},
                {OfflineAnalyticsEventType.EndActivity, "end_activity"},
                {OfflineAnalyticsEventType.CancelActivity, "cancel_activity"},
                {OfflineAnalyticsEventType.DeeplinkClicked, "open_deeplink"},
                {OfflineAnalyticsEventType.OfflineLogout, "offline_logout"},
                {OfflineAnalyticsEventType.OpenMoreApps, "open_moreapps"},
                {OfflineAnalyticsEventType.ParentGateSuccess, "offline_parentgate"},
            };
        
        private GameState m_state = GameState.NOT_STARTED;

        #endregion

        #region public members

        public const string PageDetail = "native offline::offline_experience";
        
        #endregion
        #region properties

        public Guid GameInstanceId { get; protected set; }

        public int CurrentActivityId { get; protected set; }

        #endregion

        #region public methods

        /// <summary>
        /// The ids are stored before recording because the translator reads them back from this
        /// tracker. The state changes only after the record call returns, so if that call throws,
        /// the tracker stays NOT_STARTED.
        /// </summary>
        public void StartActivity(int activityId, Guid instanceId)
        {
            if (m_state == GameState.NOT_STARTED)
            {
                GameInstanceId = instanceId;
                CurrentActivityId = activityId;
                MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordStartActivity(this);
                m_state = GameState.STARTED;
            }
            else
            {
                Debug.LogErrorFormat(
                    "OfflineExperienceTracker:{0} trying to set state from an invalid transition. Current- {1}, Target- {2}",
                    "StartActivity", m_state, GameState.STARTED);
            }
        }

        /// <summary>
        /// The activityId and instanceId arguments are not read; the event reports the ids stored
        /// at start. For example, StartActivity(42, g) followed by EndActivity(99, h) still sends
        /// 42 and g, and a second EndActivity logs "Current- ENDED, Target- ENDED".
        /// </summary>
        public void EndActivity(int activityId, Guid instanceId)
        {
            if (m_state == GameState.STARTED)
            {
                MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordEndActivity(this);
                m_state = GameState.ENDED;
            }
            else
            {
                Debug.LogErrorFormat(
                    "OfflineExperienceTracker:{0} trying to set state from an invalid transition. Current- {1}, Target- {2}",
                    "EndActivity", m_state, GameState.ENDED);
            }
        }

        /// <summary>
        /// Uses the same check as EndActivity. After a cancel, both EndActivity and another
        /// StartActivity are refused, because nothing leaves CANCELLED.
        /// </summary>
        public void CancelActivity(int activityId, Guid instanceId)
        {
            if (m_state == GameState.STARTED)
            {
                MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordCancelActivity(this);
                m_state = GameState.CANCELLED;
            }
            else
            {
                Debug.LogErrorFormat(
                    "OfflineExperienceTracker:{0} trying to set state from an invalid transition. Current- {1}, Target- {2}",
                    "CancelActivity", m_state, GameState.CANCELLED);
            }
        }

        /// <summary>
        /// Not gated by the state, so it and the next three methods can be called any number of
        /// times, before, during or after an activity.
        /// </summary>
        public void LogoutWhileOffline()
        {
            MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordOfflineLogout(this);
        }

        public void OpenMoreApps()
        {
            MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordOpenMoreApps(this);
        }

        public void Deeplink()
        {
            MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordDeeplink(this);
        }

        public void ParentGateSuccess()
        {
            MonoBehaviourSingleton<ActivityAnalyticsTranslator>.instance.RecordParentGateSuccess(this);
        }
        #endregion
    }
}
