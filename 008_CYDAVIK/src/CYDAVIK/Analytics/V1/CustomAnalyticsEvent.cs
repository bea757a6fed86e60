/*
 * Analytics event with a caller-supplied url, stored with a leading "@" and written into the
 * payload after the base update, replacing the url the base set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class CustomAnalyticsEvent : AnalyticEvents
	{
		[JsonProperty("url")]
		public string url;
		public CustomAnalyticsEvent(string urlIn, Dictionary<string, string> kvp = null, string subject = null, string contentGradeLevel = null, bool forceSend = false) : base(kvp, subject, contentGradeLevel, forceSend)
		{
			this.url = urlIn;
			// "home" becomes "@home", while "@home", null and "" are kept as given.
			if (!string.IsNullOrEmpty(this.url) && !this.url.StartsWith("@"))
			{
				this.url = "@" + this.url;
			}
		}
		public override void UpdateEvent(EventLogPayload eventLogPayload)
		{
			base.UpdateEvent(eventLogPayload);
			eventLogPayload.m_url = this.url;
		}
	}
}
