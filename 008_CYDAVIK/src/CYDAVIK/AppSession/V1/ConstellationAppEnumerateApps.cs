/*
 * Describes, for Json.NET, a payload holding an "apps" list whose entries each carry five strings:
 * a label, a bundle id, an icon path, a store URL and a deep link.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
    public class ConstellationAppEnumerateApps : Payload
    {
        /// <summary>
        /// Has no initializer, so it stays null when the JSON has no "apps" key.
        /// </summary>
        [JsonProperty("apps")]
        public List<EnumeratedApp> m_apps;
    }

    public class EnumeratedApp
    {
        [JsonProperty("app_label")]
        public string m_app_label;

        [JsonProperty("bundle_id")]
        public string m_bundle_id;

        [JsonProperty("icon_path")]
        public string m_icon_path;

        [JsonProperty("store_url")]
        public string m_store_url;

        [JsonProperty("deep_link")]
        public string m_deep_link;
    } // EnumeratedApp
} // CYDAVIK.AppSession.V1
