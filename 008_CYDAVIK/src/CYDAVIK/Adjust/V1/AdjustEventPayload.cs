/*
 * Carries a webview request to track an Adjust event: its event token and string callback
 * parameters, read from JSON keys of the same names.
 */
using System.Collections.Generic;

using CYDAVIK.DalneTia.Webview.Components;

using Newtonsoft.Json;

namespace CYDAVIK.Adjust.V1
{
    public class AdjustEventPayload : SiteToUnityCall
    {
        [JsonProperty("token")]
        public string token;

        [JsonProperty("customParameters")]
        public Dictionary<string,string> customParameters;
    }
}
