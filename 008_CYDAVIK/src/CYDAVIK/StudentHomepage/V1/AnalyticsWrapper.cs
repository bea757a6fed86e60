/*
 * Static helpers that turn analytics calls into event objects and hand them to the shared
 * AnalyticsReceiver instance. SendEventClick logs a custom event named by LINK_CLICK, SendCustom
 * logs a custom event with any name plus key-value data, and SendView logs a view event.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.StudentHomepage.V1
{
    public class AnalyticsWrapper
    {
	    //Event names
	    protected const string LINK_CLICK = "linkClick";

	    //Link names
	    protected const string LINK_NAME = "linkName";

	    public AnalyticsWrapper()
	    {
	    }

	    public static void SendEventClick(Dictionary<string, string> kvp, bool forceSend = false)
	    {
		    SendCustom(kvp, LINK_CLICK, forceSend);
	    }

	    public static void SendCustom(Dictionary<string, string> kvp, string url, bool forceSend = false)
	    {
		    // The url argument becomes the event name here; the two null arguments are passed
		    // unchanged into the event.
		    CustomAnalyticsEvent ev = new CustomAnalyticsEvent(url, kvp, null, null, forceSend);
		    AnalyticsReceiver.instance.LogEvent(ev);
	    }

	    public static void SendView(string url, string area, string pageDetail)
	    {
		    ViewAnalyticsEvent ev = new ViewAnalyticsEvent(url,area,pageDetail);
		    AnalyticsReceiver.instance.LogEvent(ev);
	    }
    }
}
