/*
 * Newtonsoft mapping of a JSON document holding a "videos" array, where each entry has an id, a
 * name, thumbnail paths, a URL, a size and a voice-over field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.OfflineExperience.Data
{
    public class VideosJson
    {
        [JsonProperty("videos")] public List<VideoInfo> m_videos;

        public class VideoInfo
        {
            [JsonProperty("video_cid")] public string m_cid;
            [JsonProperty("video_name")] public string m_name;
            [JsonProperty("thumbnail_path")] public string m_thumbnail_path;
            [JsonProperty("thumbnail_large_path")] public string m_thumbnail_large_path;
            [JsonProperty("video_url")] public string m_video_url;
            /// <summary>
            /// The size is kept as a string, so any numeric use needs a parse by the reader.
            /// </summary>
            [JsonProperty("video_size")] public string m_video_size;
            [JsonProperty("video_vo")] public string m_video_vo;
        }
    }
}
