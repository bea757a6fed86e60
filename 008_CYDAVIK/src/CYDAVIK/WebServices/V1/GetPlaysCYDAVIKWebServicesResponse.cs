/*
 * Response with a success flag and a payload of integers keyed by string; the payload starts
 * empty, so a missing payload key leaves an empty map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    public class GetPlaysCYDAVIKWebServicesResponse : WebServicesResponse
    {
        /// <summary>
        /// If the request was executed correctly.
        /// </summary>
        [JsonProperty("success")]
        public bool m_success;

        [JsonProperty("payload")]
        public Dictionary<string, int> m_payload = new Dictionary<string, int>();
    }
}
