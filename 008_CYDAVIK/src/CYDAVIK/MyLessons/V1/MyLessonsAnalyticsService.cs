/*
 * Reports My Lessons analytics through the AnalyticsReceiver singleton: a link click event
 * carrying the link's name, and a page view naming the My Lessons area.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.MyLessons.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.MyLessons.V1 {
	public class MyLessonsAnalyticsService : IMyLessonsAnalyticsService 
	{
		protected const string LINK_CLICK = "linkClick";
		protected const string LINK_NAME = "linkName";

		private string LINK_NAME_AREA = "my lessons";

		public void CleanUp () 
		{

			// Holds no state to release; it only logs.
			Debug.Log ("CleanUp");

		}

	    public void SendLinkClick(string linkName)
	    {
	        Dictionary<string, string> parameters = new Dictionary<string, string>();

	        parameters.Add(LINK_NAME, linkName);

	        CustomAnalyticsEvent evt = new CustomAnalyticsEvent(LINK_CLICK, parameters);

	        AnalyticsReceiver.instance.LogEvent(evt);
	    }

	    public void SendPageView()
	    {
	        // Page, title and url all become "global schools:my lessons".
	        string page = "global schools:" + LINK_NAME_AREA;
	        string title = "global schools:" + LINK_NAME_AREA;
	        string url = "global schools:" + LINK_NAME_AREA;
	        
	        var evt = new ViewAnalyticsEvent(page, title, url, true);

	        AnalyticsReceiver.instance.LogEvent(evt);
	    }
	}
}
