/*
 * Holds only a bundle manifest, which Json.NET reads from the "manifest" key.
 */
using Newtonsoft.Json;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathBundleInfoOnlyPayload
    {
        [JsonProperty("manifest")]
        public CYDAVIK.Bundles.V2.BundleManifest Manifest { get; protected set; }
    }
}
