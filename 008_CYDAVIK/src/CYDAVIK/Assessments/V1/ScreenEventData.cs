/*
 * Maps one screen event from JSON: a screen id, a target id, string type fields and a float time.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.Assessments.V1
{
	public class ScreenEventData
	{
		[JsonProperty("id")]
		public int m_eventId;
		[JsonProperty("screen_id")]
		public int m_screenId;
		[JsonProperty("type")]
		public string m_eventType;
		[JsonProperty("time")]
		public float m_eventTime;
		[JsonProperty("target_id")]
		public int m_eventTargetId;
		[JsonProperty("target_id_type")]
		public string m_eventTargetType;
		/// <summary>
		/// Starts as an empty dictionary, so it is non-null when the key is absent; when present it
		/// is read through DictionaryOrEmptyArrayItemConverter instead of the default dictionary
		/// handling.
		/// </summary>
		[JsonProperty("custom_configuration")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, string>))]
		public Dictionary<string, string> m_eventExtraConfiguration = new Dictionary<string, string>();
	}
}
