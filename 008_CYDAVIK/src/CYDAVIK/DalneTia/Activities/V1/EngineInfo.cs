using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Shared engine start data: the activity group, plus the bundles the engine needs.
    /// </summary>
    public class EngineInfo
    {
        /// <summary>
        /// The ActivityInfo json object
        /// </summary>
        [JsonProperty("activity_info")]
        public ActivityGroupInfo m_activityInfo;

        /// <summary>
        /// A list of unity bundle urls and assocaited bundle info
        /// </summary>
        [JsonProperty("unity_bundle_info")]
        public GetBundlesPayload m_unityBundleInfo = new GetBundlesPayload();
    }
}
