using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// Start Activity payload <para/>
	/// An AKA CHF (Curriculum Hierarchy Forecast) to an Activity
	/// </summary>
    public class StartActivityPayload : Payload
    {

		/// <summary>
		/// The id associated with this game. To be sent along in the END PAYLOAD.
		/// </summary>
        [JsonProperty("game_result_id")]
        public long m_game;
    }
}
