/*
 * Common JSON fields for analytics payloads, written under snake_case keys; app name and
 * connection status start as empty strings rather than null.
 */
using Newtonsoft.Json;
using System;
namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class AnalyticsPayload
	{
		[JsonProperty("track_cookie")]
		public string m_trackCookie;
		[JsonProperty("code_base")]
		public string m_codeBase;
		[JsonProperty("area")]
		public string m_area;
		[JsonProperty("app_name")]
		public string m_appName = string.Empty;
		[JsonProperty("connection_status")]
		public string m_connectionStatus = string.Empty;
	}
}
