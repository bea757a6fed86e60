/*
 * Web service response for an event-log post, adding a success flag.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Analytics.V1
{
    public class AnalyticsResponse : WebServicesResponse
    {
        [JsonProperty("success")] public bool success;
    }
}
