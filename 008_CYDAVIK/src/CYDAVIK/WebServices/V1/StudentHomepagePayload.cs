/*
 * Newtonsoft.Json data shapes for homepage responses. Each JsonProperty string names the JSON key
 * a field maps to, so a field can be renamed without changing the key, while editing the string
 * changes which key is read. Keys missing from the JSON leave fields at their defaults: null
 * strings, arrays and dictionaries, zero numbers and false flags.
 */
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public struct StudentHomepageLevelSelectorInfo
    {
        [JsonProperty("show_upgrade_button")]
        public bool m_showUpgradeButton;

        /// <summary>
        /// The end time is kept as an unparsed string.
        /// </summary>
        [JsonProperty("end_time")]
        public string m_endTime;
    }

    public struct StudentHomepageWelcomeBackInfo
    {
        [JsonProperty("file_path")]
        public string m_filePath;
    }

    public struct StudentHomepageThingsToDoInfo
    {
        [JsonProperty("url")]
        public string m_navigationUrl;

        [JsonProperty("image_path")]
        public string m_imagePath;

        [JsonProperty("background_path")]
        public string m_background_path;

        [JsonProperty("character_path")]
        public string m_character_path;

        [JsonProperty("display_method")]
        public string m_displayMethod;
    }

    public struct StudentHomepageWhatsNewInfo
    {
        /// <summary>
        /// The news ids are an int array.
        /// </summary>
        [JsonProperty("news_ids")]
        public int[] m_newsIds;

        /// <summary>
        /// Keyed by string while news_ids holds ints, so matching the two needs a conversion.
        /// </summary>
        [JsonProperty("news_info")]
        public System.Collections.Generic.Dictionary<string, StudentHomepageNewsInfo> m_newsInfoRecords;
    }

    public struct StudentHomepageNewsInfo
    {
        [JsonProperty("news_id")]
        public int m_newsId;

        /// <summary>
        /// The date is an int, not a string or DateTime.
        /// </summary>
        [JsonProperty("date")]
        public int m_date;

        [JsonProperty("title")]
        public string m_title;

        [JsonProperty("short")]
        public string m_short;

        /// <summary>
        /// The title color arrives as a single int.
        /// </summary>
        [JsonProperty("title_color")]
        public int m_titleColor;

        [JsonProperty("html5_image")]
        public string m_htmlImage;

        [JsonProperty("link")]
        public string m_link;

        [JsonProperty("body")]
        public string m_body;

        /// <summary>
        /// Minimum platform versions are kept as strings.
        /// </summary>
        [JsonProperty("minimum_ios_version")]
        public string m_minimumIosVersion;

        [JsonProperty("minimum_android_version")]
        public string m_minimumAndroidVersion;

        [JsonProperty("activity_id")]
        public int m_activityId;
    }

    public struct StudentHomepageChildInfo
    {
        [JsonProperty("id")]
        public string m_id;

        /// <summary>
        /// The JSON username key maps to a field named m_firstname.
        /// </summary>
        [JsonProperty("username")]
        public string m_firstname;

        [JsonProperty("has_custom_username_audio")]
        public bool m_hasCustomUsernameAudio;
    }

    public struct StudentHomepageFeaturedInfo
    {
        [JsonProperty("activity_info")]
        public System.Collections.Generic.Dictionary<string, StudentHomepageFeaturedActivityInfo> m_featuredActivities;

        /// <summary>
        /// An integer count of prize points.
        /// </summary>
        [JsonProperty("prize_points")]
        public int m_prizePoints;
    }

    public struct StudentHomepageFeaturedActivityInfo
    {
        /// <summary>
        /// This id is an int, while the id in StudentHomepageChildInfo is a string.
        /// </summary>
        [JsonProperty("id")]
        public int m_id;

        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("icon")]
        public string m_iconUrl;

        [JsonProperty("url")]
        public string m_navigationUrl;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("icontext")]
        public string m_iconText;
    }
}
