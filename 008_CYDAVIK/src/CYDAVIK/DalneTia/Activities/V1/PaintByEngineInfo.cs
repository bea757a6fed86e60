/*
 * This is engine info for Paint By activities; T is limited to PaintByLevel, not Level, to match
 * PaintByContentInfo.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class PaintByEngineInfo<T> : EngineInfo where T : PaintByLevel
    {
        /// <summary>
        /// The ContentInfo json object
        /// </summary>
        [JsonProperty("content_info")]
        public PaintByContentInfo<T> m_contentInfo = new PaintByContentInfo<T>();
    }
}
