/*
 * Start payload whose engine_info holds a PaintByEngineInfo for level type T, created up front.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class StartPaintByActivityPayload<T> : StartActivityPayload where T : PaintByLevel
    {
        [JsonProperty("engine_info")] public PaintByEngineInfo<T> m_engineInfo = new PaintByEngineInfo<T>();
    }
}
