using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Generic envelope: a success flag plus a payload of type T.
    /// </summary>
    public class CYDAVIKWebServicesResponse<T> : WebServicesResponse
    {
        /// <summary>
        /// If the request was executed correctly.
        /// </summary>
        [JsonProperty("success")]
        public bool m_success;

        /// <summary>
        /// Response payload.
        /// </summary>
        [JsonProperty("payload")]
        public T m_payload;
    } // Response class
} // CYDAVIK.WebServices.V1
