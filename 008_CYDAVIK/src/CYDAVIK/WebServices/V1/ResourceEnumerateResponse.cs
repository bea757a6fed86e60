using CYDAVIK.ResourceEnumerate;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Response for resource_enumerate.
    /// </summary>
    public class ResourceEnumerateResponse<T> : WebServicesResponse
    {
        [JsonProperty("success")]
        public bool m_success;

        /// <summary>
        /// T is the payload type chosen by the caller. A reference-type payload stays null when
        /// "payload" is absent.
        /// </summary>
        [JsonProperty("payload")]
        public T m_payload;

        /// <summary>
        /// Empty value if it is an array
        /// </summary>
        [JsonProperty("layout")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, object>>))]
        public Dictionary<string, object> m_layout = new Dictionary<string, object>();
    }
}
