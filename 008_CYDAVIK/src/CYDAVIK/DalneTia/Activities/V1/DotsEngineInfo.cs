/*
 * This is engine info for Dots activities; it adds a content_info object whose levels are typed by
 * T.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class DotsEngineInfo<T> : EngineInfo where T : Level
    {
        /// <summary>
        /// The ContentInfo json object
        /// </summary>
        [JsonProperty("content_info")]
        public DotsContentInfo<T> m_contentInfo = new DotsContentInfo<T>();
    }
}
