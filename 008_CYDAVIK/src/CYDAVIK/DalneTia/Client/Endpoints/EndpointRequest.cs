/*
 * Send serializes an argument array, with null becoming [], into the one parameter. SendRaw passes
 * JSON the caller already prepared. Both then feed SendParameters, which optionally shows the
 * loading indicator and builds three callbacks for complete, failure and timeout. Each callback
 * hides the indicator first, then routes the outcome to the caller.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Shared call path of the endpoint clients: the arguments go as one JSON array under
    /// "arguments", the answer's payload goes to the success callback, and a payload carrying an
    /// error (or no answer at all) goes to the error callback.
    /// </summary>
    internal static class EndpointRequest
    {
        private const string ARGUMENTS_KEY = "arguments";

        public static void Send<T>(string endpoint, object[] arguments, Action<T> onSuccess, Action<IEndpointError> onError, bool autoManageProgressIndicator, Action onFailure = null, Action onTimeout = null) where T : Payload
        {
            // A call with no arguments still sends "[]" rather than "null".
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { ARGUMENTS_KEY, JsonConvert.SerializeObject(arguments ?? new object[0]) }
            };
            SendParameters(endpoint, parameters, onSuccess, onError, autoManageProgressIndicator, onFailure, onTimeout);
        }

        public static void SendRaw<T>(string endpoint, string argumentsJson, Action<T> onSuccess, Action<IEndpointError> onError, bool autoManageProgressIndicator, Action onFailure = null, Action onTimeout = null) where T : Payload
        {
            // argumentsJson goes out unchanged, so the caller must supply a JSON array string.
            Dictionary<string, string> parameters = new Dictionary<string, string> { { ARGUMENTS_KEY, argumentsJson } };
            SendParameters(endpoint, parameters, onSuccess, onError, autoManageProgressIndicator, onFailure, onTimeout);
        }

        private static void SendParameters<T>(string endpoint, Dictionary<string, string> parameters, Action<T> onSuccess, Action<IEndpointError> onError, bool autoManageProgressIndicator, Action onFailure, Action onTimeout) where T : Payload
        {
            // The indicator is shown here and hidden by whichever callback runs, so one of the
            // three callbacks has to fire or it stays visible.
            if (autoManageProgressIndicator)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }

            Action<CYDAVIKWebServicesResponse<T>> onComplete = response =>
            {
                HideProgressIndicator(autoManageProgressIndicator);
                // A null response is treated the same as a missing payload.
                T payload = response == null ? null : response.m_payload;
                // Success needs a payload, no m_error in it, and m_success true; any other
                // combination counts as an error.
                if (payload == null || payload.m_error != null || !response.m_success)
                {
                    // The payload's own error object is preferred. When there is none, because
                    // there is no payload or GetErrorObject gives null, a RequestFailedError wraps
                    // the raw m_error, which may itself be null.
                    IEndpointError error = payload == null ? null : payload.GetErrorObject();
                    ReportError(onError, error ?? new RequestFailedError(payload == null ? null : payload.m_error));
                    return;
                }
                // onSuccess is optional; without it a successful answer is dropped without notice.
                if (onSuccess != null)
                {
                    onSuccess(payload);
                }
            };

            // A failure or timeout goes to its own callback when the caller gave one, else to the
            // error callback as "did not receive a 200 response".
            Action failure = () =>
            {
                HideProgressIndicator(autoManageProgressIndicator);
                if (onFailure != null) onFailure();
                else ReportError(onError, new RequestFailedError(null));
            };
            Action timeout = () =>
            {
                HideProgressIndicator(autoManageProgressIndicator);
                // A timeout falls back first to onFailure, then to the error callback, so a caller
                // giving only onFailure handles both cases there.
                if (onTimeout != null) onTimeout();
                else if (onFailure != null) onFailure();
                else ReportError(onError, new RequestFailedError(null));
            };

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>>(endpoint, parameters, onComplete, failure, timeout);
        }

        private static void HideProgressIndicator(bool autoManageProgressIndicator)
        {
            if (autoManageProgressIndicator)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }

        private static void ReportError(Action<IEndpointError> onError, IEndpointError error)
        {
            // Every error is logged as a warning, even when no error callback was given.
            UnityEngine.Debug.LogWarning("Endpoint request failed: " + error);
            if (onError != null)
            {
                onError(error);
            }
        }
    }
}
