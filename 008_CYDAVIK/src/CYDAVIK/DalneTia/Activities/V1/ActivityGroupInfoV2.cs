/*
 * These are Json shapes for an activity type lookup: a payload maps string keys to entries that
 * each hold a numeric id and a type string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class ActivityGetTypePayload
    {
        [JsonProperty("activity_info")]
        public Dictionary<string, ActivityGetTypeInfo> m_activityInfo;
    }

    public class ActivityGetTypeInfo
    {
        /// <summary>
        /// This stays 0 when the json has no id.
        /// </summary>
        [JsonProperty("id")]
        public int m_id = 0;

        [JsonProperty("type")]
        public string m_type = string.Empty;
    }
}
