using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    ///     An AKA CHF to a Cutout activity.
    ///     <para>
    ///         Returned from the cutout CHF web request.
    ///         This contains the curriculum hierarchy forcast required for presenting and playing a cutout game.
    ///     </para>
    /// </summary>
    public class StartCutoutActivityPayload<T> : Payload where T : Level
    {
        /// <summary>
        /// Returned game id; it does not derive from StartActivityPayload.
        /// </summary>
        [JsonProperty("game_result_id")]
        public long m_game;

        [JsonProperty("engine_info")]
        public CutoutEngineInfo<T> m_engineInfo = new CutoutEngineInfo<T>();
    }
}
