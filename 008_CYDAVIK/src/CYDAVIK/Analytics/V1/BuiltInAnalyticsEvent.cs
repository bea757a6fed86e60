/*
 * Analytics event tied to a fixed event type, whose url comes from a lookup table of "@"-prefixed
 * names. UpdateEvent runs the base update first and then overwrites the payload url, so the table
 * value replaces anything the base set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class BuiltInAnalyticsEvent : AnalyticEvents
	{
		/// <summary>
		/// Any type missing from this table maps to an empty url in GetUrl.
		/// </summary>
		public static readonly Dictionary<AnalyticsEventTypeEnum, string> ANALYTICS_EVENT_STRINGS = new Dictionary<AnalyticsEventTypeEnum, string>
		{
			{
				AnalyticsEventTypeEnum.CLICK,
				"@linkClick"
			},
			{
				AnalyticsEventTypeEnum.VIEW,
				"@pageView"
			},
			{
				AnalyticsEventTypeEnum.GENERIC,
				"@eventName"
			},
			{
				AnalyticsEventTypeEnum.VIDEO_START,
				"@videoStart"
			},
			{
				AnalyticsEventTypeEnum.VIDEO_COMPLETE,
				"@videoComplete"
			},
			{
				AnalyticsEventTypeEnum.VIDEO_CLOSE,
				"@videoClose"
			},
			{
				AnalyticsEventTypeEnum.ACTIVITY_START,
				"@activityStart"
			},
			{
				AnalyticsEventTypeEnum.ACTIVITY_COMPLETE,
				"@activityComplete"
			},
			{
				AnalyticsEventTypeEnum.TICKET_MACHINE,
				"@ticketMachine"
			},
			{
				AnalyticsEventTypeEnum.MINIMIZE,
				"@mobileApp:minimize"
			},
			{
				AnalyticsEventTypeEnum.CLOSE,
				"@mobileApp:close"
			}
		};
		[JsonProperty("eventType")]
		public AnalyticsEventTypeEnum eventType;
		public BuiltInAnalyticsEvent(AnalyticsEventTypeEnum eventType, Dictionary<string, string> kvp = null, string subject = null, string contentGradeLevel = null, bool forceSend = false) : base(kvp, subject, contentGradeLevel, forceSend)
		{
			this.eventType = eventType;
		}
		public override void UpdateEvent(EventLogPayload eventLogPayload)
		{
			base.UpdateEvent(eventLogPayload);
			eventLogPayload.m_url = this.GetUrl();
		}
		private string GetUrl()
		{
			if (BuiltInAnalyticsEvent.ANALYTICS_EVENT_STRINGS.ContainsKey(this.eventType))
			{
				return BuiltInAnalyticsEvent.ANALYTICS_EVENT_STRINGS[this.eventType];
			}
			return string.Empty;
		}
	}
}
