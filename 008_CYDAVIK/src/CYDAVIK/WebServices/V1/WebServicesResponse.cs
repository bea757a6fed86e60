using System.Linq;
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// The response from a WebServices Wrapper Call
    /// </summary>
    public abstract class WebServicesResponse
    {
        /// <summary>
        /// Every response type carries the token field, because the asset getters and the
        /// controller requests only accept types deriving from this class.
        /// </summary>
        [JsonProperty("token")]
        public string m_token;
    }
}
