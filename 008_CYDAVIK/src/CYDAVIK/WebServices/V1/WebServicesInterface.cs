/*
 * Login progress states and a web services consumer contract. SendRequest sends JSON parameters to
 * a uri and passes a WebServicesResponse subtype T to the callback, with separate failure and
 * timeout callbacks. A variant also attaches one named binary file.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    public enum LoginStatus
    {
        /// <summary>
        /// NOT_LOGGED is zero, so it is the default status.
        /// </summary>
        NOT_LOGGED,
        REQUEST_WAS_SENDED,
        CLIENT_INIT_OK,
        CLIENT_INIT_FAIL,
        LOGIN_OK,
        LOGIN_FAIL,
        TIMEOUT
    }

    public interface IWebServicesConsumer
    {
        void Initialize();

        void SendRequest<T>(string uri, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse;
        void SendRequestWithBinaryData<T>(string uri, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse;
    }
}
