/*
 * This is engine info for painting activities, with a content_info object that is not generic.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class PaintingEngineInfo : EngineInfo
    {
        [JsonProperty("content_info")]
        public PaintingContentInfo m_contentInfo = new PaintingContentInfo();
    }
}
