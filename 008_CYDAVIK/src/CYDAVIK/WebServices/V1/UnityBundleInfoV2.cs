using CYDAVIK.Bundles.V2;
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// This wraps one bundle manifest, whose Url the loader sets after deserialization.
    /// </summary>
    public class UnityBundleInfoV2 : Payload
    {
        /// <summary>
        /// Bundle manifest
        /// </summary>
        [JsonProperty("manifest")]
        public BundleManifest m_manifest;
    }
}
