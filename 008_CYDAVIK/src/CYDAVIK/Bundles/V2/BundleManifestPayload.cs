using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Bundles.V2 {
    /// <summary>
    /// Reply of the bundle endpoint: the bundle path per bundle key, and per bundle key its
    /// entries, the "manifest" one holding the <see cref="BundleManifest"/>.
    /// </summary>
    [System.Serializable]
    public class BundleManifestPayload : Payload {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, Dictionary<string, BundleManifest>> m_bundleInfo = new Dictionary<string, Dictionary<string, BundleManifest>>();
    }
}
