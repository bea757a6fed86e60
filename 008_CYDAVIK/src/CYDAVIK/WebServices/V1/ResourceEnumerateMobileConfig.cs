/*
 * Json.NET payload shapes for login and Resource/Enumerate responses, plus a mobile config that
 * lists API endpoints as key and target pairs. MobileConfigPayload looks an endpoint up by key.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    public class LoginPayload : Payload
    {
        [JsonProperty("token")]
        public string m_token;
    } // LoginPayload

    /// <summary>
    /// Adds nothing to CYDAVIKWebServicesResponse except requiring the payload type to derive from
    /// Payload.
    /// </summary>
    public class ResourceEnumerateCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T> where T : Payload
    {
    } // ResourceEnumerateCYDAVIKWebServicesResponse

    public class ResourceEnumeratePayload : Payload
    {
        [JsonProperty("api_endpoints")]
        public Dictionary<string, string> m_apiEndpoints = new Dictionary<string, string>();

        [JsonProperty("api_domains")]
        public Dictionary<string, string> m_apiDomains = new Dictionary<string, string>();
        
        /// <summary>
        /// Typed as object, so Json.NET keeps whatever JSON arrives here as a generic token instead
        /// of a fixed class.
        /// </summary>
        [JsonProperty("action")]
        public object m_action = new object ();

        [JsonProperty("store")]
        public Dictionary<string, string> m_store = new Dictionary<string, string> ();
    } // ResourceEnumeratePayload

    [Serializable]
    public class MobileConfigPayload
    {
        [JsonProperty("endpoints")]
        public MobileConfigApiEndpointPayload[] ApiEndpointPayloads;

        /// <summary>
        /// Linear, case-sensitive scan that returns the first entry whose Key equals key; returns
        /// null when the array is null or nothing matches.
        /// </summary>
        public MobileConfigApiEndpointPayload GetApiEndpointPayload(string key)
        {
            if (ApiEndpointPayloads != null)
            {
                for (int i = 0; i < ApiEndpointPayloads.Length; i++)
                {
                    if (ApiEndpointPayloads[i].Key == key)
                    {
                        return ApiEndpointPayloads[i];
                    }
                }
            }

            return null;
        }
    } // MobileConfigPayload

    [Serializable]
    public class MobileConfigApiEndpointPayload
    {
        [JsonProperty("key")]
        public string Key;

        [JsonProperty("target")]
        public string Target;
    } // MobileConfigApiEndpointPayload
} // CYDAVIK.WebServices.V1
