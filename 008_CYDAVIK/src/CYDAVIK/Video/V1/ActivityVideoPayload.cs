/*
 * Maps the JSON field game_result_id onto m_game in a Payload subtype.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Video.V1
{
    public class ActivityVideoPayload : Payload
    {
        [JsonProperty("game_result_id")]
        public long m_game;
    }
}
