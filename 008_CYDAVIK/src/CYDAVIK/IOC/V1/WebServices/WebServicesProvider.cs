/*
 * Implements IWebServicesProvider by passing each call, with its arguments unchanged, to the
 * WebServicesWrapper.instance singleton. It keeps no state of its own, so results, retries and
 * callbacks come entirely from the wrapper.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;

namespace CYDAVIK.IOC.V1.WebServices
{
    public class WebServicesProvider : IWebServicesProvider
    {

        public WebServicesProvider()
        {

        }

        /// <summary>
        /// The defaults declared here (no failure or timeout callbacks, 2 attempts) are what reach
        /// the wrapper when callers using this method omit those arguments.
        /// </summary>
        public void ApiRequestWithEndpoint<T>(
            string endPoint, 
            Dictionary<string, string> jsonParams, 
            System.Action<T> onComplete, 
            System.Action onFailure = null,
            System.Action onTimeout = null,
            int attempts = 2) where T : WebServicesResponse
        {
            WebServicesWrapper.instance.ApiRequestWithEndpoint<T>(
                endPoint,
                jsonParams,
                onComplete,
                onFailure,
                onTimeout,
                attempts);
        }

        /// <summary>
        /// Same forwarding as the overload above, plus an apiEndPoint argument that is passed
        /// through as the wrapper's first parameter.
        /// </summary>
        public void ApiRequestWithEndpoint<T>(
            string apiEndPoint, 
            string endPoint,
            Dictionary<string, string> jsonParams, 
            System.Action<T> onComplete, 
            System.Action onFailure = null, 
            System.Action onTimeout = null, 
            int attempts = 2) where T : WebServicesResponse
        {
            WebServicesWrapper.instance.ApiRequestWithEndpoint<T>(
                apiEndPoint,
                endPoint,
                jsonParams,
                onComplete, 
                onFailure,
                onTimeout,
                attempts);
        }

        /// <summary>
        /// Returns whatever the wrapper returns for the key, without any checking or caching.
        /// </summary>
        public string GetDomainWithKey(string key) {
            return WebServicesWrapper.instance.GetDomainWithKey(key);
        }
    }

}
