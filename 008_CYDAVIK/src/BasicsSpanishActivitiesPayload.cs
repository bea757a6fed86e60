/*
 * Holds the JSON of one downloaded page file, mapped by Newtonsoft through the JsonProperty names;
 * the activities manager deserializes the text into it and builds one grid cell per entry of
 * m_activityInfo.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
/// <summary>
/// Payload used to populate the activity cells used in the basics spanish sidepage
/// </summary>
public class BasicsSpanishActivitiesPayload : CYDAVIK.WebServices.V1.Payload
{
    #region properties for the web serivce
    [JsonProperty("id")]
    public string m_id;

    [JsonProperty("name")]
    public string m_name;

    [JsonProperty("activity_ids")]
    public string[] m_activityIds;

    /// <summary>
    /// Cells are made in this dictionary's enumeration order, and only the values are read; the
    /// keys are unused.
    /// </summary>
    [JsonProperty("activity_info")]
    public Dictionary<string, ActivityInfo> m_activityInfo;

    public class ActivityInfo
    {
        [JsonProperty("id")]
        public int m_id;

        /// <summary>
        /// A type containing "video", "animation" or "nav" selects the video prefab.
        /// </summary>
        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("url")]
        public string m_url;

        [JsonProperty("icon")]
        public string m_icon;

        /// <summary>
        /// The cell's image is loaded from this path, with any "artwork" text removed; m_icon is
        /// only passed on when the activity is played.
        /// </summary>
        [JsonProperty("icon_original")]
        public string m_iconOriginal;

        [JsonProperty("description")]
        public string m_description;

        [JsonProperty("sound")]
        public string m_sound;

        [JsonProperty("icontext")]
        public string m_iconText;

        [JsonProperty("activity_completed")]
        public bool m_activityCompleted;

        [JsonProperty("bookmark")]
        public bool m_bookmarked;

        [JsonProperty("related_app")]
        public string m_relatedApp;

        [JsonProperty("play_count")]
        public int m_playCount;

        [JsonProperty("last_played")]
        public string m_lastPlayed;
    }
    #endregion
}
