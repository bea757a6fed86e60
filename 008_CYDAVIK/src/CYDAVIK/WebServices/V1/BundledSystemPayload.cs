using CYDAVIK.Core.Bundles.V1B;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Bundled system payload for the GetResourceData WS.
    /// </summary> 
    public class BundledSystemPayload : Payload
    {

        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, BundleInfo> m_bundleInfo;
    }
}
