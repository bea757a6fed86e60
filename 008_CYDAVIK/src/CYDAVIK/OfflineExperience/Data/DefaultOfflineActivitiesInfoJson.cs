/*
 * JSON mapping for the default offline activities payload, read through Newtonsoft attributes. It
 * holds a timestamp string, offline groups that each list activity ids under a label, icon and
 * deep link, and per-activity entries that pair an ActivityInfo with a ContentInfo.
 * GetDownloadQueue walks those per-activity entries and turns them into an id-to-url map.
 */
using System.Collections.Generic;
using CYDAVIK.Video.V1;
using Newtonsoft.Json;

namespace CYDAVIK.OfflineExperience.Data
{
    /// <summary>
    /// Per-activity content block read from content_info, with video and movie paths in normal and
    /// low resolution, a lyrics object and a start audio path.
    /// </summary>
    public class ContentInfo
    {
        //deserialization target properties 
        [JsonProperty("activity_id")] public int m_activityId;
        [JsonProperty("has_glossary")] public bool m_hasGlossary;
        [JsonProperty("video_path")] public string m_videoPath;
        [JsonProperty("video_path_low_resolution")] public string m_videoPathLowResolution;
        [JsonProperty("movie_path")] public string m_moviePath;
        [JsonProperty("movie_path_low_resolution")] public string m_moviePathLowResolution;
        [JsonProperty("lyrics")] public MusicVideoLyrics m_lyrics;
        [JsonProperty("activity_start_audio_path")] public string m_activityStartAudioPath;
    }

    public class DefaultOfflineActivitiesInfoJson
    {
        //deserialization target properties
        [JsonProperty("last_updated_timestamp")] public string m_lastUpdatedTimestamp;
        [JsonProperty("offline_info")] public List<OfflineActivityInfo> m_offlineInfo;
        [JsonProperty("activities_info")] public List<ActivityInfoContainer> m_activitiesInfo;

        /// <summary>
        /// Walks m_activitiesInfo in list order and widens each int id to the long key. The
        /// payload, its m_activitiesInfo list and each entry's m_activityInfo must be non-null, or
        /// the loop throws NullReferenceException. An empty list gives an empty map.
        /// </summary>
        public static Dictionary<long, string> GetDownloadQueue(DefaultOfflineActivitiesInfoJson payload)
        {
            var downloadQueue = new Dictionary<long, string>();
            for (int i = 0; i < payload.m_activitiesInfo.Count; i++)
            {
                var offlineActivityInfo = payload.m_activitiesInfo[i];
                // On a repeated id the first url is kept: entries with ids 5, 7, 5 yield two keys,
                // and key 5 maps to the url of the first entry.
                if (!downloadQueue.ContainsKey(offlineActivityInfo.m_activityInfo.m_id))
                {
                    downloadQueue.Add(offlineActivityInfo.m_activityInfo.m_id, offlineActivityInfo.m_activityInfo.m_url);
                }
            }

            return downloadQueue;
        }
        
        public class OfflineActivityInfo
        {
            [JsonProperty("app_label")] public string m_appLabel;
            [JsonProperty("icon_path")] public string m_iconPath;
            [JsonProperty("deep_link")] public string m_deepLink;

            [JsonProperty("activity_ids")] public List<int> m_activityIds;
        }

        public class ActivityInfoContainer
        {
            [JsonProperty("activity_info")] public ActivityInfo m_activityInfo;
            [JsonProperty("content_info")] public ContentInfo m_contentInfo;
        }

        public class ActivityInfo
        {
            [JsonProperty("id")] public int m_id;
            [JsonProperty("type")] public string m_type;
            [JsonProperty("name")] public string m_name;
            [JsonProperty("url")] public string m_url;
            [JsonProperty("icon")] public string m_icon;
            [JsonProperty("description")] public string m_description;
            [JsonProperty("sound")] public string m_sound;
            [JsonProperty("icontext")] public string m_icontext;
            [JsonProperty("icon_original")] public string m_iconOriginal;
        }
    }
}
