/*
 * Turns offline experience actions into ActivityEventLogPayload records and queues them with
 * ActivityAnalyticsReporter. Each Record method builds a payload through
 * GetActivityEventLogPayload, sets the activity and game ids, passes it to RecordActivityEvent,
 * and then raises OnActivityEvent. Start, end and cancel take their ids from the tracker. Deep
 * link, more apps, logout and parent gate use activity id "0" and Guid.Empty. The two array
 * helpers build arrays of the element types used by the payload's activities, bookmark and
 * download fields.
 */
using System;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.ConnectivityManager;

namespace CYDAVIK.OfflineExperience.V2.Analytics
{
    public class ActivityAnalyticsTranslator : MonoBehaviourSingleton<ActivityAnalyticsTranslator>
    {
        /// <summary>
        /// Raised after the payload is queued, with the event type and an activity id. That id is
        /// the tracker's current id for start, end, cancel and deep link, and 0 for more apps,
        /// logout and parent gate.
        /// </summary>
        public event Action<OfflineAnalyticsEventType, int> OnActivityEvent;

        /// <summary>
        /// Reads CurrentActivityId and GameInstanceId from the tracker, so they must be set before
        /// this call, as OfflineExperienceTracker.StartActivity does. Both ids are sent as strings,
        /// e.g. activity 42 becomes "42".
        /// </summary>
        public void RecordStartActivity(OfflineExperienceTracker gameTracker)
        {
            var startActivityPayload =
                GetActivityEventLogPayload(OfflineAnalyticsEventType.StartActivity);
            startActivityPayload.m_activityId = gameTracker.CurrentActivityId.ToString();
            startActivityPayload.m_gameId = gameTracker.GameInstanceId.ToString();
            RecordActivityEvent(startActivityPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(OfflineAnalyticsEventType.StartActivity, gameTracker.CurrentActivityId);
            }
        }

        /// <summary>
        /// Uses the tracker's current ids, which are the ones stored at start, not the arguments
        /// passed to the tracker's end call.
        /// </summary>
        public void RecordEndActivity(OfflineExperienceTracker gameTracker)
        {
            var startActivityPayload =
                GetActivityEventLogPayload(OfflineAnalyticsEventType.EndActivity);
            startActivityPayload.m_activityId = gameTracker.CurrentActivityId.ToString();
            startActivityPayload.m_gameId = gameTracker.GameInstanceId.ToString();
            RecordActivityEvent(startActivityPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(OfflineAnalyticsEventType.EndActivity, gameTracker.CurrentActivityId);
            }
        }

        /// <summary>
        /// Follows the same flow as the end event, under the cancel_activity type.
        /// </summary>
        public void RecordCancelActivity(OfflineExperienceTracker gameTracker)
        {
            var startActivityPayload =
                GetActivityEventLogPayload(OfflineAnalyticsEventType.CancelActivity);
            startActivityPayload.m_activityId = gameTracker.CurrentActivityId.ToString();
            startActivityPayload.m_gameId = gameTracker.GameInstanceId.ToString();
            RecordActivityEvent(startActivityPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(OfflineAnalyticsEventType.CancelActivity, gameTracker.CurrentActivityId);
            }
        }

        /// <summary>
        /// The payload uses activity "0" and Guid.Empty, but OnActivityEvent listeners still
        /// receive the tracker's CurrentActivityId, so the tracker must not be null here.
        /// </summary>
        public void RecordDeeplink(OfflineExperienceTracker gameTracker)
        {
            const OfflineAnalyticsEventType eventType = OfflineAnalyticsEventType.DeeplinkClicked;
            var analyticsPayload = GetActivityEventLogPayload(eventType);
            analyticsPayload.m_activityId = "0";
            analyticsPayload.m_gameId = Guid.Empty.ToString();
            RecordActivityEvent(analyticsPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(eventType, gameTracker.CurrentActivityId);
            }
        }

        /// <summary>
        /// gameTracker is never read in this method or in the logout and parent gate methods, so
        /// these three accept a tracker that never started an activity.
        /// </summary>
        public void RecordOpenMoreApps(OfflineExperienceTracker gameTracker)
        {
            const OfflineAnalyticsEventType eventType = OfflineAnalyticsEventType.OpenMoreApps;
            var analyticsPayload = GetActivityEventLogPayload(eventType);
            analyticsPayload.m_activityId = "0";
            analyticsPayload.m_gameId = Guid.Empty.ToString();
            RecordActivityEvent(analyticsPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(eventType, 0);
            }
        }

        public void RecordOfflineLogout(OfflineExperienceTracker gameTracker)
        {
            const OfflineAnalyticsEventType eventType = OfflineAnalyticsEventType.OfflineLogout;
            var analyticsPayload = GetActivityEventLogPayload(eventType);
            analyticsPayload.m_activityId = "0";
            analyticsPayload.m_gameId = Guid.Empty.ToString();
            RecordActivityEvent(analyticsPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(eventType, 0);
            }
        }

        public void RecordParentGateSuccess(OfflineExperienceTracker gameTracker)
        {
            const OfflineAnalyticsEventType eventType = OfflineAnalyticsEventType.ParentGateSuccess;
            var analyticsPayload = GetActivityEventLogPayload(eventType);
            analyticsPayload.m_activityId = "0";
            analyticsPayload.m_gameId = Guid.Empty.ToString();
            RecordActivityEvent(analyticsPayload);
            if (OnActivityEvent != null)
            {
                OnActivityEvent(eventType, 0);
            }
        }

        #region Helper Function
        /// <summary>
        /// Returns null for null input and an empty array for an empty input. Every element shares
        /// one timestamp read before the loop, e.g. ["12","34"] at time T gives [{12,T},{34,T}].
        /// </summary>
        protected ActivityEventLogPayload.ActivitiyIdInfo[] GetActivitiyIdInfos(string[] activityIds)
        {
            if (activityIds == null)
            {
                return null;
            }

            var activityIdInfos = new ActivityEventLogPayload.ActivitiyIdInfo[activityIds.Length];
            var timestamp = (long) MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetTimeStamp();
            for (int i = 0; i < activityIds.Length; i++)
            {
                activityIdInfos[i] = new ActivityEventLogPayload.ActivitiyIdInfo(activityIds[i], timestamp);
            }

            return activityIdInfos;
        }

        /// <summary>
        /// Works like GetActivitiyIdInfos, but also stamps each element with the master account
        /// member id as assigned_by_id; that id is read once, before the loop.
        /// </summary>
        protected ActivityEventLogPayload.ActivityIdMemberIdInfo[] GetActivityIdMemberIdInfos(string[] activityIds)
        {
            if (activityIds == null)
            {
                return null;
            }

            var activityIdInfos = new ActivityEventLogPayload.ActivityIdMemberIdInfo[activityIds.Length];
            var masterId = UserDataManager.MasterAccountMemberId;
            var timestamp = (long) MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetTimeStamp();
            for (int i = 0; i < activityIds.Length; i++)
            {
                activityIdInfos[i] = new ActivityEventLogPayload.ActivityIdMemberIdInfo(activityIds[i], timestamp,
                    masterId);
            }

            return activityIdInfos;
        }

        /// <summary>
        /// Every Record method goes through this single call, so the reporter target and its
        /// arguments are shared by all event types.
        /// </summary>
        protected void RecordActivityEvent(ActivityEventLogPayload payload)
        {
            MonoBehaviourSingleton<ActivityAnalyticsReporter>.instance.Report(payload, true);
        }

        protected ActivityEventLogPayload GetActivityEventLogPayload(
            OfflineAnalyticsEventType analyticsEventType)
        {
            var payload = new ActivityEventLogPayload();
            // An event type missing from EventTypeMap yields an empty event_type string rather
            // than an exception. All seven types used by this class are mapped.
            payload.m_eventType = OfflineExperienceTracker.EventTypeMap.ContainsKey(analyticsEventType) ? OfflineExperienceTracker.EventTypeMap[analyticsEventType] : string.Empty;
            payload.m_masterId = UserDataManager.MasterAccountMemberId;
            payload.m_memberId = UserDataManager.MemberId;
            // The timestamp is taken when the payload is built, so it marks when the Record method
            // ran, not when the batch is later sent.
            payload.m_timestamp = (long) MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetTimeStamp();
            // PageDetail fills both page_info_value and the area field. The connection status is
            // sampled now, so an event recorded offline keeps "offline" even if it is sent later
            // while online.
            payload.m_analyticsInfo = new ActivityEventLogPayload.AnalyticsInfo()
            {
                m_pageDetail = OfflineExperienceTracker.PageDetail,
                m_appName = MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetAppName(),
                m_area = OfflineExperienceTracker.PageDetail,
                m_codeBase = MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetCodeBase(),
                m_connectionStatus = ConnectivityManager.Instance.IsNetworkConnected() ? "online" : "offline",
                m_trackCookie = MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetTrackerCookie()
            };
            return payload;
        }
        #endregion
    }
}
