/*
 * Holds OfflineApp, a JSON mapping that reads the same four keys, app_label, icon_path, deep_link
 * and activity_ids, as DefaultOfflineActivitiesInfoJson.OfflineActivityInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.OfflineExperience.Data
{
    public class OfflineContentData
    {
        public class OfflineApp
        {
            [JsonProperty("app_label")] public string m_appLabel;
            [JsonProperty("icon_path")] public string m_iconPath;
            [JsonProperty("deep_link")] public string m_deepLink;

            [JsonProperty("activity_ids")] public List<int> m_activityIds;
        }
    }
}
