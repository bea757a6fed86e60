using CYDAVIK.Bundles.V2;
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Bundle info of a book or glossary bundle; BookContentManager fills in the manifest's Url
    /// before loading it.
    /// </summary>
    public class UnityBundleInfoV2BookPlayer : Payload
    {
        /// <summary>
        /// Bundle manifest
        /// </summary>
        [JsonProperty("manifest")]
        public BundleManifest m_manifest;
    }
}
