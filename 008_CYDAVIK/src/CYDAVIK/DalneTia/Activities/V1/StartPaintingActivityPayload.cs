/*
 * This is the start payload for painting activities; it adds engine_info to the game result id
 * inherited from StartActivityPayload.
 */
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class StartPaintingActivityPayload : StartActivityPayload
    {
        [JsonProperty("engine_info")]
        public PaintingEngineInfo m_engineInfo = new PaintingEngineInfo();
    }
}
