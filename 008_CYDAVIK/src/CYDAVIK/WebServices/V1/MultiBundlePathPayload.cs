using CYDAVIK.Core.V1.Bundles;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Bundled System Payload for the Get Multi-Resouce Data WS.
    /// </summary>
    public class MultiBundlePathPayload : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, BundledSystemContainer> m_bundleInfo;

    }
}
