/*
 * Holds the activity fields read from the JSON activity_info object, such as id, type, name, url,
 * icon and sound. The animation and music activity-info classes inherit all of them unchanged.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Video.V1
{
    public class VideoActivityInfo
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
        [JsonProperty("flash_only")]
        public int m_flashOnly;
        [JsonProperty("sound")]
        public string m_sound;
        [JsonProperty("icontext")]
        public string m_iconText;
    }
}
