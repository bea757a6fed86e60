using System;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Client of the popup endpoints.
    /// </summary>
    public static class Popup
    {
        private const string RESPOND_ENDPOINT = "popup_response";

        /// <summary>
        /// Tells the server the popup with this key was answered, so it is not offered again.
        /// </summary>
        public static void Respond(string popupKey, Action<Models.Popup.Respond> callback = null, Action<IEndpointError> errorCallback = null, bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null)
        {
            EndpointRequest.Send(RESPOND_ENDPOINT, new object[] { popupKey }, callback, errorCallback, autoManageProgressIndicator, onFailure, onTimeout);
        }
    }
}
