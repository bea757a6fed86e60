/*
 * Pairs a request id with the GetPlays response carried in the JSON message field.
 */
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public class GetPlaysGatePackage
    {
        [JsonProperty("requestId")]
        public string m_requestId;

        [JsonProperty("message")]
        public GetPlaysCYDAVIKWebServicesResponse 
        m_response;
    } // GetPlaysGatePackage
} // CYDAVIK.WebServices.V1
