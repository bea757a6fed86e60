/*
 * JSON shapes for event log entries: BaseEventLogPayload adds page info, key-value pairs, user
 * agents and a time to the common fields, and EventLogPayload adds member ids, subject, grade
 * level and url.
 */
using CYDAVIK.Core.V1.AppData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class BaseEventLogPayload : AnalyticsPayload
	{
		/// <summary>
		/// Field names differ from their JSON keys: m_pageDetailWebview is written as
		/// "page_info_key" and m_pageDetail as "page_info_value".
		/// </summary>
		[JsonProperty("page_info_key")]
		public string m_pageDetailWebview;
		[JsonProperty("page_info_value")]
		public string m_pageDetail;
		[JsonProperty("kvp")]
		public Dictionary<string, string> m_kvp;
		[JsonProperty("user_agent")]
		public string m_userAgent;
		[JsonProperty("time")]
		public double m_time;
		[JsonProperty("standard_user_agent")]
		public string m_defaultUserAgent = string.Empty;
	}
	[Serializable]
	public class EventLogPayload : BaseEventLogPayload
	{
		[JsonProperty("master_account_member_id")]
		public string m_masterAccountMemberId;
		[JsonProperty("subject")]
		public string m_subject;
		[JsonProperty("content_grade_level")]
		public string m_contentGradeLevel;
		[JsonProperty("url")]
		public string m_url;
		[JsonProperty("member_id")]
		public string m_memberId;
	}
}
