/*
 * This is a Json container for one activity record, kept only as an obsolete type: the attribute's
 * error flag turns any use of ActivityInfo into a compile error.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    // Deprecated. Replaced with ActivityGroupInfo.
    [System.Obsolete("Use ActivityGroupInfo", true)]
    public class ActivityInfo
    {
        /// <summary>
        /// This is declared as an int, not a bool, so the json value is read as a number.
        /// </summary>
        [JsonProperty("flash_only")]
        public int m_flashOnly;
        /// <summary>
        /// This defaults to -1 when the json has no id, so an absent id differs from id 0.
        /// </summary>
        [JsonProperty("id")]
        public int m_ID = -1;
        [JsonProperty("type")]
        public string m_type = string.Empty;
        [JsonProperty("name")]
        public string m_name = string.Empty;
        [JsonProperty("url")]
        public string m_url = string.Empty;
        [JsonProperty("icon")]
        public string m_icon = string.Empty;
        [JsonProperty("description")]
        public string m_description = string.Empty;

		/// <summary>
		/// Normal audio
		/// </summary>
        [JsonProperty("sound")]
        public string m_sound = string.Empty;

        [JsonProperty("icon_text")]
        public string m_iconText = string.Empty;
    }
}
