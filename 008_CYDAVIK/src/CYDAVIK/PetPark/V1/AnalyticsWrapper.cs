/*
 * Static helpers that build analytics event objects and pass them to the shared AnalyticsReceiver
 * instance. Custom events take an identifier string, a key-value map and a forceSend flag. View
 * events take url, area and page-detail strings. Subclasses reuse the protected key constants.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.PetPark.V1
{
		public class AnalyticsWrapper
	{
		protected const string LINK_CLICK = "linkClick";
		protected const string LINK_NAME = "linkName";

        /// <summary>
        /// Every click is sent under the same linkClick identifier, so what was clicked has to
        /// travel in the dictionary, as SendLinkClick does with the linkName key.
        /// </summary>
        public static void SendEventClick(Dictionary<string, string> kvp, bool forceSend = false)
        {
            AnalyticsWrapper.SendCustom(kvp, LINK_CLICK, forceSend);
        }

        public static void SendCustom(Dictionary<string, string> kvp, string url, bool forceSend = false)
        {
            var customEvent = new CustomAnalyticsEvent(url, kvp, null, null, forceSend);
            AnalyticsReceiver.instance.LogEvent(customEvent);
        }

        public static void SendView(string url, string area, string pageDetail)
        {
            var Event = new ViewAnalyticsEvent(url, area, pageDetail);
            AnalyticsReceiver.instance.LogEvent(Event);
        }
	}
}
