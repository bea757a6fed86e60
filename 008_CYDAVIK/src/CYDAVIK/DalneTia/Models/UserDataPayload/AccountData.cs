/*
 * Account record that Newtonsoft.Json fills from a JSON object, mapping each snake_case key onto a
 * public field through JsonProperty. Path and language details arrive as nested objects and are
 * deserialized into PathInfo and LanguageInfo.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
	// Account Data Payload
	public class AccountData
	{
		[JsonProperty("id")]
		public string m_id;

		[JsonProperty("username")]
		public string m_username;

		[JsonProperty("firstname")]
		public string m_firstname;

		[JsonProperty("lastname")]
		public string m_lastname;

		[JsonProperty("gender")]
		public string gender;

		/// <summary>
		/// Nullable, so a missing or null points key leaves null rather than 0, and callers can
		/// tell an absent score from a zero score.
		/// </summary>
		[JsonProperty("points")]
		public int? m_points;

		[JsonProperty("avatar")]
		public string m_avatar;

		[JsonProperty("path_info")]
		public PathInfo m_pathInfo;

		[JsonProperty("language_info")]
		public LanguageInfo m_languageInfo;

		[JsonProperty("type_of_user")]
		public string m_accountType;

		/// <summary>
		/// NullValueHandling.Ignore has Newtonsoft.Json skip a JSON null, so this
		/// non-nullable int keeps its default value.
		/// </summary>
		[JsonProperty("daily_points", NullValueHandling = NullValueHandling.Ignore)]
		public int m_dailyPoints;

		/// <summary>
		/// A missing boolean key leaves false, the field default.
		/// </summary>
		[JsonProperty("boy_features")]
		public bool m_boyFeatures;

		[JsonProperty("girl_features")]
		public bool m_girlFeatures;
		
		[JsonProperty("requires_password")]
		public bool m_passwordRequired;

		[JsonProperty("flags")]
		public int m_flags;
		
        [JsonProperty("is_ems")]
        public bool m_IsEMS;

        [JsonProperty("is_gs_lessons")]
        public bool m_IsGsLessons;

        [JsonProperty("is_gs_home")]
        public bool m_IsGsHome;
    }
}
