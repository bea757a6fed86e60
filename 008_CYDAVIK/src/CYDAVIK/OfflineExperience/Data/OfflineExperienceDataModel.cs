/*
 * Json.NET data shapes for offline activities, favourites, lessons, downloads, related activities,
 * app order, app contents and per-page and per-button analytics settings. Each public field is
 * bound to a snake_case JSON key by JsonProperty. A key missing from the input leaves its field at
 * the C# default, so ints read 0, bools false, and strings, arrays and uninitialised lists null.
 * Several classes repeat a nested ActivityInfo, but each is a distinct type, so values cannot be
 * assigned from one to another.
 */
using System.Collections.Generic;

using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.OfflineExperience;

using Newtonsoft.Json;

namespace CYDAVIK.OfflineExperience.Data
{
	/// <summary>
	/// Pairs an activity's descriptive metadata with its media paths. Its nested ActivityInfo and
	/// ContentInfo are visible unqualified only inside this class.
	/// </summary>
	public class DownloadInfoJson
	{
		[JsonProperty(PropertyName = "activity_info")]
		public ActivityInfo m_activityInfo;

		[Newtonsoft.Json.JsonProperty(PropertyName = "content_info")]
        public ContentInfo m_contentInfo;

		public class ActivityInfo
		{
			[Newtonsoft.Json.JsonProperty(PropertyName = "id")]
			public int m_id;

			[Newtonsoft.Json.JsonProperty(PropertyName = "type")]
			public string m_type;

			[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
			public string m_name;

			[Newtonsoft.Json.JsonProperty(PropertyName = "url")]
			public string m_url;

			[Newtonsoft.Json.JsonProperty(PropertyName = "icon")]
			public string m_icon;

            [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
            public string m_description;

            [Newtonsoft.Json.JsonProperty(PropertyName = "sound")]
            public string m_sound;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icontext")]
            public string m_icontext;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon_original")]
            public string m_iconOriginal;
		}

		/// <summary>
		/// Holds the paths of an activity's video, movie and start audio. activity_id is read
		/// separately from ActivityInfo.id, and nothing here checks that the two match.
		/// </summary>
		public class ContentInfo
		{
			[Newtonsoft.Json.JsonProperty(PropertyName = "activity_id")]
			public int m_ActivityId;

			[Newtonsoft.Json.JsonProperty(PropertyName = "video_path")]
			public string m_VideoPath;

			[Newtonsoft.Json.JsonProperty(PropertyName = "movie_path")]
			public string m_MoviePath;

			[Newtonsoft.Json.JsonProperty(PropertyName = "activity_start_audio_path")]
			public string m_activityStartAudioPath;
		}


	}

	/// <summary>
	/// Wraps the favorite_activities array and starts with an empty list. Under Json.NET's default
	/// object creation handling, a present key fills that same list, while an explicit JSON null
	/// replaces it with null.
	/// </summary>
	public class FavoriteActivitiesJson : Payload
	{
		[Newtonsoft.Json.JsonProperty("favorite_activities")]
		public List<OfflineActivityData> m_favorites;

		public FavoriteActivitiesJson(){
			m_favorites = new List<OfflineActivityData>();
		}
	}

    /// <summary>
    /// Shared record for one activity in favourites, lessons, downloads and related-activity lists.
    /// It adds completion, bookmark, related app, play count and last played to the basic metadata.
    /// </summary>
    public class OfflineActivityData
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "activity_info")]
        public ActivityInfo m_activityInfo;

        /// <summary>
        /// No ContentInfo is nested in this class, and the one nested in DownloadInfoJson is not
        /// visible unqualified here. This name therefore binds to a ContentInfo type declared
        /// outside these classes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "content_info")]
        public ContentInfo m_contentInfo;

        public class ActivityInfo
        {
            [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
            public int m_id;

            [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
            public string m_type;

            [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
            public string m_name;

            [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
            public string m_url;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon")]
            public string m_icon;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon_original")]
            public string m_iconOriginal;

            [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
            public string m_description;

            [Newtonsoft.Json.JsonProperty(PropertyName = "sound")]
            public string m_sound;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icontext")]
            public string m_iconText;

            /// <summary>
            /// Missing completion or bookmark keys deserialize as false, so a missing key cannot be
            /// told apart from an explicit false.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "activity_completed")]
            public bool m_activityCompleted;

            [Newtonsoft.Json.JsonProperty(PropertyName = "bookmark")]
            public bool m_bookmarked;

            [Newtonsoft.Json.JsonProperty(PropertyName = "related_app")]
            public string m_relatedApp;

            [Newtonsoft.Json.JsonProperty(PropertyName = "play_count")]
            public int m_playCount;

            /// <summary>
            /// Kept as the raw JSON string, since no date parsing happens here.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "last_played")]
            public string m_lastPlayed;
        }
    }

    /// <summary>
    /// Follows the same pattern as FavoriteActivitiesJson, for the my_lesson_activities key.
    /// </summary>
    public class LessonActivitiesJson : Payload
	{
		[Newtonsoft.Json.JsonProperty("my_lesson_activities")]
		public List<OfflineActivityData> m_lessons;

		public LessonActivitiesJson()
		{
			m_lessons = new List<OfflineActivityData>();
		}
	}

    /// <summary>
    /// Unlike the activity list wrappers, this class does not extend Payload, but it still starts
    /// with an empty list.
    /// </summary>
    public class RelatedActivitiesInfoJson
    {
        [Newtonsoft.Json.JsonProperty("related_activity_info")]
        public List<RelatedAchorActivityJson> m_relatedActivitiesInfo;

        public RelatedActivitiesInfoJson()
        {
            m_relatedActivitiesInfo = new List<RelatedAchorActivityJson>();
        }
    }

    /// <summary>
    /// Describes an anchor activity whose related_activities list nests full OfflineActivityData
    /// records, so one document carries two levels of activity data.
    /// </summary>
    public class RelatedAchorActivityJson
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "activity_info")]
        public ActivityInfo m_activityInfo;

        /// <summary>
        /// As in OfflineActivityData, this ContentInfo is not the one nested in DownloadInfoJson.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "content_info")]
        public ContentInfo m_contentInfo;

        public class ActivityInfo
        {
            [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
            public int m_id;

            [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
            public string m_type;

            [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
            public string m_name;

            [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
            public string m_url;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon")]
            public string m_icon;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon_original")]
            public string m_iconOriginal;

            [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
            public string m_description;

            [Newtonsoft.Json.JsonProperty(PropertyName = "sound")]
            public string m_sound;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icontext")]
            public string m_iconText;

            /// <summary>
            /// Has no initializer, so a document without related_activities leaves this null rather
            /// than empty.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(PropertyName = "related_activities")]
            public List<OfflineActivityData> m_relatedActivities;

            [Newtonsoft.Json.JsonProperty(PropertyName = "activity_completed")]
            public bool m_activityCompleted;

            [Newtonsoft.Json.JsonProperty(PropertyName = "origin_app")]
            public string m_originApp;
        }
    }

    /// <summary>
    /// A lighter record for a related activity: basic metadata plus completion, with no play count,
    /// bookmark or nested related list.
    /// </summary>
    public class RelatedActivityJson
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "activity_info")]
        public ActivityInfo m_activityInfo;

        [Newtonsoft.Json.JsonProperty(PropertyName = "content_info")]
        public ContentInfo m_contentInfo;

        public class ActivityInfo
        {
            [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
            public int m_id;

            [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
            public string m_type;

            [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
            public string m_name;

            [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
            public string m_url;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon")]
            public string m_icon;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icon_original")]
            public string m_iconOriginal;

            [Newtonsoft.Json.JsonProperty(PropertyName = "description")]
            public string m_description;

            [Newtonsoft.Json.JsonProperty(PropertyName = "sound")]
            public string m_sound;

            [Newtonsoft.Json.JsonProperty(PropertyName = "icontext")]
            public string m_iconText;

            [Newtonsoft.Json.JsonProperty(PropertyName = "activity_completed")]
            public bool m_activityCompleted;
        }
    }

    /// <summary>
    /// Follows the same pattern as FavoriteActivitiesJson, for the downloaded_activities key.
    /// </summary>
    public class DownloadedActivitiesJson : Payload
    {
        [Newtonsoft.Json.JsonProperty("downloaded_activities")]
        public List<OfflineActivityData> m_activities;

        public DownloadedActivitiesJson()
        {
            m_activities = new List<OfflineActivityData>();
        }

    }

    /// <summary>
    /// Holds the strings from mobile_app_sequence in their JSON order. The array has no
    /// initializer, so it stays null when the key is missing.
    /// </summary>
    public class AppOrderJson : Payload
    {
        [Newtonsoft.Json.JsonProperty("mobile_app_sequence")]
        public string[] m_apps;
    }

    /// <summary>
    /// Each entry from the apps key pairs a name and an icon path with a list of activity strings.
    /// The outer list is null when the key is missing.
    /// </summary>
    public class AppContentJson : Payload
    {
        [Newtonsoft.Json.JsonProperty("apps")]
        public List<AppContentActivities> m_apps;
        public class AppContentActivities{
            [Newtonsoft.Json.JsonProperty("app_name")]
            public string m_app_name;

            [Newtonsoft.Json.JsonProperty("icon_path")]
            public string m_icon_path;

            [Newtonsoft.Json.JsonProperty("activities")]
            public List<string> m_activities;
        }
    }

    /// <summary>
    /// Both maps are keyed by string. Page entries deserialize straight into ViewAnalyticsEvent
    /// objects and button entries into ButtonInfo, and either dictionary is null when its key is
    /// absent.
    /// </summary>
    public class OfflineExperienceInfoJson
    {
        [Newtonsoft.Json.JsonProperty("page_info")]
        public Dictionary<string, ViewAnalyticsEvent> m_pageInfo;

        [Newtonsoft.Json.JsonProperty("button_info")]
        public Dictionary<string, ButtonInfo> m_buttonInfo;

        /// <summary>
        /// Holds the ro_sound and analytics_click strings for one button, each null when its key is
        /// absent.
        /// </summary>
        public class ButtonInfo{
            [Newtonsoft.Json.JsonProperty("ro_sound")]
            public string m_roSound;

            [Newtonsoft.Json.JsonProperty("analytics_click")]
            public string m_analyticsClick;
        }
    }
}
