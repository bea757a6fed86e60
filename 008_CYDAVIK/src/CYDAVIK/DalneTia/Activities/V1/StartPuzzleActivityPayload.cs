/*
 * Start payload whose engine_info holds a PuzzleEngineInfo for level type T, created up front.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class StartPuzzleActivityPayload<T> : StartActivityPayload where T : Level
    {
        [JsonProperty("engine_info")] public PuzzleEngineInfo<T> m_engineInfo = new PuzzleEngineInfo<T>();
    }
}
