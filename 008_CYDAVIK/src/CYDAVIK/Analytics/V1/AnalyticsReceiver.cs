/*
 * Scene entry point for analytics: callers hand it events or click details, and it forwards them
 * to the AnalyticsTranslator singleton; it also logs minimize and close events from Unity's
 * application callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Analytics.V1
{
    public class AnalyticsReceiver : MonoBehaviour
    {
        private static AnalyticsReceiver m_instance;

        /// <summary>
        /// Looked up in the scene on first use and cached; if none exists it returns null and
        /// searches again on the next call.
        /// </summary>
        public static AnalyticsReceiver instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<AnalyticsReceiver>();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Routes by runtime type; an event that is neither a ViewAnalyticsEvent nor an
        /// AnalyticEvents is dropped without notice.
        /// </summary>
        public void LogEvent(IAnalyticsEvent analyticsEvent)
        {
            if (analyticsEvent is ViewAnalyticsEvent)
            {
                MonoBehaviourSingleton<AnalyticsTranslator>.instance.AddEvent(analyticsEvent as ViewAnalyticsEvent);
            }

            if (analyticsEvent is AnalyticEvents)
            {
                MonoBehaviourSingleton<AnalyticsTranslator>.instance.AddEvent(analyticsEvent as AnalyticEvents);
            }
        }

        public void LogClickEvent(string linkName,
            string subject = null,
            string contentGradeLevel = null,
            bool forceSend = false,
            Dictionary<string, string> kvp = null
        )
        {
            // When the caller passes a dictionary, it is modified in place, and any existing
            // linkName entry is overwritten.
            kvp = kvp ?? new Dictionary<string, string>();
            kvp[AnalyticsTranslator.LINK_NAME_KEY_NAME] = linkName;
            var btnEvent = new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLICK,
                kvp,
                subject,
                contentGradeLevel,
                forceSend);
            LogEvent(btnEvent);
        }

        void OnApplicationPause(bool isMinimized)
        {
            // Only the move into the paused state is logged; resuming sends nothing.
            if (isMinimized)
            {
                LogEvent(new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.MINIMIZE,
                    null,
                    null,
                    null,
                    false));
            }
        }

        void OnApplicationQuit()
        {
            LogEvent(new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLOSE,
                null,
                null,
                null,
                false));
        }
    }
}
