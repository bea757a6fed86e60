/*
 * Sends parent-assessment analytics. ContentView does nothing. SendClick joins location and action
 * into one click name and passes it on with any custom attributes.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.Assessments.V1
{
	public class AssessmentAnalyticsService : IAnalyticsService
	{




        public void ContentView(string contentName, string contentType, string contentId, Dictionary<string, object> customAttributes)
        {
        }
        
        
		public void SendClick(string location, string action, Dictionary<string, string> customAttributes=null)
		{
			//parent:parent assessment:download completion certificate:download 1"
			string actionStr = "parent:parent assessment:{0}:{1}";
			// E.g. location "assessment completion screen theme0" and action "next assessment"
			// give "parent:parent assessment:assessment completion screen theme0:next assessment".
			actionStr = string.Format( actionStr, location, action);
		    AnalyticsReceiver.instance.LogClickEvent (actionStr, null, null, true, customAttributes);
		}
	}
}
