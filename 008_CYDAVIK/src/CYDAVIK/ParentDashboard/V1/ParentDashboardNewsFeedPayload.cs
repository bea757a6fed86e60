/*
 * Newtonsoft.Json data classes for a parent dashboard news feed payload: a list of children and a
 * list of events, each field bound to its JSON key by a JsonProperty attribute.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.ParentDashboard.V1
{
	/// <summary>
	/// Extends Payload and adds two arrays; either stays null if the JSON has no "children" or
	/// "events" key.
	/// </summary>
	public class ParentDashboardNewsFeedPayload : Payload
	{
		[JsonProperty("children")]
		public ParentDashBoardChild[] children;
		[JsonProperty("events")]
		public ParentDashBoardEvents[] events;
	}

	/// <summary>
	/// Both a child and an event carry a member_id, read as a 64-bit value.
	/// </summary>
	public class ParentDashBoardChild
	{
		[JsonProperty("firstname")]
		public string firstname;
		[JsonProperty("avatar")]
		public string avatar;
		[JsonProperty("member_id")]
		public long member_id;
	}

	public class ParentDashBoardEvents
	{
		[JsonProperty("grade")]
		public int grade;
		[JsonProperty("certificate")]
		public string certificate;
		[JsonProperty("type")]
		public string type;
		[JsonProperty("name")]
		public string name;
		[JsonProperty("icon")]
		public string icon;
		[JsonProperty("icontext")]
		public string icontext;		
		[JsonProperty("icon_original")]
		public string icon_original;
		[JsonProperty("activity_type")]
		public string activity_type;
		[JsonProperty("member_id")]
		public long member_id;
		[JsonProperty("timestamp")]
		public string timestamp;
		[JsonProperty("json")]
		public string json;
		[JsonProperty("unixtime")]
		public long unixtime;
		/// <summary>
		/// The JSON key is "string", a C# keyword, so the field takes another name and the
		/// attribute keeps the mapping.
		/// </summary>
		[JsonProperty("string")]
		public string stringToShow;
	}
}
