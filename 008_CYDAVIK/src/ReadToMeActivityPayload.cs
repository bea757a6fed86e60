/*
 * Response payload for starting a read-to-me activity, deserialized by Newtonsoft.Json through the
 * JsonProperty names. The loader keeps game_result_id to end the activity later, reads the
 * activity id and type from engine_info for analytics, and takes the video content from
 * content_info.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

public class ReadToMeActivityPayload : Payload 
{
	[JsonProperty("game_result_id")]
	public long m_gameResultId;
	[JsonProperty("engine_info")]
	public EngineInfo m_engineInfo;
	[JsonProperty("unity_bundle_info")]
	public string[] m_unityBundleInfo;		

	public class ActivityGroupInfo : Payload
	{
		[JsonProperty("id")]
		public int m_id;
		[JsonProperty("type")]
		public string m_type;
		[JsonProperty("name")]
		public string m_name;		
		[JsonProperty("url")]
		public string m_url;
		[JsonProperty("icon")]
		public string m_icon;
		[JsonProperty("description")]
		public string m_description;
		/// <summary>
		/// flash_only is read as an integer, not a boolean.
		/// </summary>
		[JsonProperty("flash_only")]
		public int m_flashOnly;
		[JsonProperty("sound")]
		public string m_sound;
		[JsonProperty("icontext")]
		public string m_iconText;
	}

	public class EngineInfo : Payload
	{
		[JsonProperty("activity_info")]
		public ActivityGroupInfo m_activityInfo;
		[JsonProperty("content_info")]
		public ReadToMePayload m_contentInfo;
	}
}
