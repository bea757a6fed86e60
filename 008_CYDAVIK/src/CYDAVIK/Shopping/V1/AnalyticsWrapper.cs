/*
 * Static helpers that wrap key/value pairs or page details in analytics event objects and hand
 * each one straight to the shared AnalyticsReceiver instance; click events are custom events sent
 * under the fixed linkClick name.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Shopping.V1
{
    public class AnalyticsWrapper
    {
        protected const string LINK_CLICK = "linkClick";
        protected const string LINK_NAME = "linkName";

        public AnalyticsWrapper()
        {
        }

        public static void SendEventClick(Dictionary<string, string> kvp, bool forceSend = false)
        {
            SendCustom(kvp, LINK_CLICK, forceSend);
        }

        /// <summary>
        /// The url argument becomes the event's name, and forceSend passes through unchanged; the
        /// two null constructor slots are never filled by this wrapper.
        /// </summary>
        public static void SendCustom(Dictionary<string, string> kvp, string url, bool forceSend = false)
        {
            CustomAnalyticsEvent analyticsEvent = new CustomAnalyticsEvent(url, kvp, null, null, forceSend);
            AnalyticsReceiver.instance.LogEvent(analyticsEvent);
        }

        public static void SendView(string url, string area, string pageDetail)
        {
            // The trailing true is always passed, so SendView callers cannot change that flag.
            ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent(url, area, pageDetail, true);
            AnalyticsReceiver.instance.LogEvent(analyticsEvent);
        }
    }
}
