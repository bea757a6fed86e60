/*
 * This is engine info for cutout activities; it adds a content_info object whose levels are typed
 * by T.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class CutoutEngineInfo<T> : EngineInfo where T : Level
    {
        /// <summary>
        /// The ContentInfo json object
        /// </summary>
        [JsonProperty("content_info")]
        public CutoutContentInfo<T> m_contentInfo = new CutoutContentInfo<T>();
    }
}
