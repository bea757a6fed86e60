/*
 * Sends API requests to an endpoint with string parameters, reporting a typed WebServicesResponse,
 * failure or timeout through callbacks, and resolves a domain string from a key.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.IOC.V1.WebServices
{
    public interface IWebServicesProvider
    {
        /// <summary>
        /// The failure and timeout callbacks may be left null; attempts defaults to 2.
        /// </summary>
        void ApiRequestWithEndpoint<T>(string endPoint, Dictionary<string, string> jsonParams, System.Action<T> onComplete, System.Action onFailure = null, System.Action onTimeout = null, int attempts = 2) where T : WebServicesResponse;

        /// <summary>
        /// Same request as above, with an extra leading apiKey string before the endpoint.
        /// </summary>
        void ApiRequestWithEndpoint<T>(string apiKey, string endPoint, Dictionary<string, string> jsonParams,
            System.Action<T> onComplete, System.Action onFailure = null, System.Action onTimeout = null, int attempts = 2) where T : WebServicesResponse;
        
        string GetDomainWithKey(string key);
    }
}
