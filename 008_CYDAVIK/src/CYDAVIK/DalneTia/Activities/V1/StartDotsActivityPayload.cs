using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A container to be sent in the start payload for a Dots type engine. Utilized Dot To Dot, progressive dots, and math lines
    /// </summary>
    /// <typeparam name="T"> A subclass of level expected to contain the level info</typeparam>
    public class StartDotsActivityPayload<T> : StartActivityPayload where T : Level
    {
        /// <summary>
        /// The EngineInfo json object
        /// </summary>
        [JsonProperty("engine_info")]
        public DotsEngineInfo<T> m_engineInfo = new DotsEngineInfo<T>();
    }
}
