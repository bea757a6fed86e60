/*
 * Describes the JSON of one movie theater page: its id and name, the ordered activity ids to show,
 * and a map of activity details keyed by id. The icon and sound fields hold partial paths that the
 * page appends to a CDN root.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.MovieTheater.V1
{
    public class MovieTheaterPagePayload : WebServicesResponse
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("name")]
        public string name;

        /// <summary>
        /// This array sets the display order; ids with no activity_info entry are not shown.
        /// </summary>
        [JsonProperty("activity_ids")]
        public string[] activityIds;

        [JsonProperty("activity_info")]
        public Dictionary<string, ActivityInfo> activityInfo;
    }

    public class ActivityInfo
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("name")]
        public string name;

        /// <summary>
        /// Read from the "icon_original" key.
        /// </summary>
        [JsonProperty("icon_original")]
        public string icon;

        [JsonProperty("icontext")]
        public string iconText;

        [JsonProperty("url")]
        public string url;

        [JsonProperty("type")]
        public string type;

        [JsonProperty("sound")]
        public string sound;
    }
}
