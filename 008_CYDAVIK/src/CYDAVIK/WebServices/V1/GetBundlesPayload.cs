/*
 * This is the response to a bundle lookup. The loader uses the first key of bundle_info both to
 * index bundle_paths and to build the CDN URL, so the keys of the two dictionaries must match.
 */
using CYDAVIK.Bundles.V2;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Standard getBundles JSON return.
    /// </summary>
    public class GetBundlesPayload : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths;

        [JsonProperty("bundle_info")]
        public Dictionary<string, UnityBundleInfoV2> m_bundleInfo;
    }
}
