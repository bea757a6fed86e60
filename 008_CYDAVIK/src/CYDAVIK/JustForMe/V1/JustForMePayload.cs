/*
 * Holds the web-service reply that Json.NET fills: an array of activity records, each of which can
 * carry nested related activities of the same type.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.JustForMe.V1
{
    /// <summary>
    /// JustForMePayload
    /// </summary>
    public class JustForMePayload : Payload
    {

        [JsonProperty("related_activity_info")]
        public JustForMeActivityPayload[] m_related_activity_info;

    }

    /// <summary>
    /// JustForMeActivityPayload
    /// </summary>
    public class JustForMeActivityPayload
    {

        /// <summary>
        /// Each field is filled from the JSON key named above it; keys missing from the reply leave
        /// the field at its default (0, null or false).
        /// </summary>
        [JsonProperty("cid")]
        public int m_cid;
        [JsonProperty("anchor_cid")]
        public int m_anchor_cid;
        [JsonProperty("type")]
        public string m_type;
        [JsonProperty("name")]
        public string m_name;
        [JsonProperty("url")]
        public string m_url;
        [JsonProperty("icon")]
        public string m_icon;
        [JsonProperty("icon_original")]
        public string m_icon_original;
        [JsonProperty("icon_large")]
        public string m_icon_large;
        [JsonProperty("description")]
        public string m_description;
        /// <summary>
        /// Stored as an integer as delivered, not as a bool.
        /// </summary>
        [JsonProperty("flash_only")]
        public int m_flash_only;
        [JsonProperty("sound")]
        public string m_sound;
        [JsonProperty("icontext")]
        public string m_icontext;
        /// <summary>
        /// Same type as the parent, so the records form a tree of any depth.
        /// </summary>
        [JsonProperty("related_activities")]
        public JustForMeActivityPayload[] m_related_activites;
        [JsonProperty("activity_completed")]
        public bool m_activity_completed;
        [JsonProperty("origin_app")]
        public string m_origin_app;
    }
} 
