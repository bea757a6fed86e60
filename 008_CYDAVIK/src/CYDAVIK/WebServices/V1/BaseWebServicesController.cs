/*
 * Base Unity component that sends form POST requests through BestHTTP and turns their outcome into
 * one of three callbacks. Each Send method builds the request with MakeHTTPRequest, attaches any
 * pending one-shot headers, adds the form fields and sends it. The completion handler picks
 * timeout, failure or success from the request state, and CompleteResponse deserializes a
 * successful body with Json.NET into the caller's response type. Awake must run before any send,
 * because it creates the header dictionary that every send reads.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// This is a BaseWebServicesController class
    /// </summary>
    [Serializable]
    public abstract class BaseWebServicesController : MonoBehaviour, IWebServicesConsumer
    {
        /// <summary>
        /// Headers queued for the next request only; SetHeaders empties it after copying them onto
        /// a request.
        /// </summary>
        Dictionary<string, string> m_headers;
        
        /**
        * @brief  Awakes this class
        */
        public virtual void Awake()
        {
            m_headers = new Dictionary<string, string> ();
        }

        public void SetHeadersForRequest(Dictionary<string, string> headers)
        {
            // A null argument leaves any queued headers in place. Otherwise the caller's
            // dictionary is copied, so later changes to it have no effect, and previously queued
            // headers are replaced rather than merged.
            if(headers != null)
                m_headers = new Dictionary<string, string> (headers);
        }

        private void SetHeaders (ref HTTPRequest request)
        {
            if (m_headers.Count > 0)
            {
                foreach(KeyValuePair<string, string> entry in m_headers)
                {
                    request.AddHeader(entry.Key, entry.Value);
                }    
                // Clearing here makes the headers one-shot: the request after this one goes
                // without them unless SetHeadersForRequest is called again.
                m_headers.Clear ();
            }
        }

        /// <summary>
        /// Read only by SendRequest; the binary-data senders do not set the request's cookie flag.
        /// Once disabled, it stays off for this component.
        /// </summary>
        bool requestAutoCookies = true;

        public void DisableAutoCookies()
        {
            requestAutoCookies = false;
        }
        
        #region Abstract Class Methods

        public virtual void Initialize () { }

        public virtual void SendRequest<T> (string uri,
                                            Dictionary<string, string> jsonParams,
                                            Action<T> callback,
                                            Action onFailure,
                                            Action onTimeout) where T : WebServicesResponse
        {
            // On a null or empty URI nothing is sent, none of the callbacks runs, and queued
            // headers remain for the next call.
            if (!string.IsNullOrEmpty (uri))
            {
                HTTPRequest httpRequest = MakeHTTPRequest (uri, callback, onFailure, onTimeout);
                SetHeaders(ref httpRequest);

                httpRequest.IsCookiesEnabled = requestAutoCookies;

                // Parameters are sent as form fields with AddField, one per entry, not as a JSON
                // body.
                if(jsonParams != null && jsonParams.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in jsonParams) 
                    {
                        httpRequest.AddField(entry.Key, entry.Value);
                    }
                }

                // Send returns at once; the outcome arrives later in the handler built by
                // MakeHTTPRequest.
                httpRequest.Send ();
            }
            else
            {
                Debug.LogErrorFormat ("URL is invalid! URL: {0}", uri);
            }
        }

        public virtual void SendRequestWithBinaryData<T> (string uri,
                                                          string fieldNameBinaryData,
                                                          string fileNameBinaryData,
                                                          byte[] contentBinaryData,
                                                          Dictionary<string, string> jsonParams,
                                                          Action<T> callback,
                                                          Action onFailure,
                                                          Action onTimeout) where T : WebServicesResponse
        {
            if (!string.IsNullOrEmpty (uri))
            {
                HTTPRequest httpRequest = MakeHTTPRequest (uri, callback, onFailure, onTimeout);
                SetHeaders (ref httpRequest);
                // The binary content travels as one named field with a file name, alongside the
                // form fields below.
                httpRequest.AddBinaryData (fieldNameBinaryData, contentBinaryData, fileNameBinaryData);

                if (jsonParams != null && jsonParams.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in jsonParams)
                    {
                        httpRequest.AddField (entry.Key, entry.Value);
                    }
                }

                httpRequest.Send ();
            }
            else
            {
                Debug.LogErrorFormat ("URL is invalid! URL: {0}", uri);
            }
        }

        public virtual void SendRequestWithBinaryDataAndMimeType<T> (string uri,
                                                          string fieldNameBinaryData,
                                                          string fileNameBinaryData,
                                                          byte[] contentBinaryData,
                                                          Dictionary<string, string> jsonParams,
                                                          string mimeType,
                                                          Action<T> callback,
                                                          Action onFailure,
                                                          Action onTimeout) where T : WebServicesResponse
        {
            if (!string.IsNullOrEmpty (uri))
            {
                HTTPRequest httpRequest = MakeHTTPRequest (uri, callback, onFailure, onTimeout);
                SetHeaders (ref httpRequest);
                // Same as SendRequestWithBinaryData, except that the binary field also carries the
                // given MIME type.
                httpRequest.AddBinaryData (fieldNameBinaryData, contentBinaryData, fileNameBinaryData, mimeType);

                if (jsonParams != null && jsonParams.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in jsonParams)
                    {
                        httpRequest.AddField (entry.Key, entry.Value);
                    }
                }

                httpRequest.Send ();
            }
            else
            {
                Debug.LogErrorFormat ("URL is invalid! URL: {0}", uri);
            }
        }

        #endregion

        /// <summary>
        /// Always builds a POST. The handler maps ConnectionTimedOut and TimedOut to onTimeout,
        /// Error to onFailure, Finished to CompleteResponse, and every other state to onFailure; a
        /// null callback is skipped.
        /// </summary>
        private static HTTPRequest MakeHTTPRequest<T> (string url,
                                                       Action<T> callback,
                                                       Action onFailure,
                                                       Action onTimeout) where T : WebServicesResponse
        {
            var httpRequest = new HTTPRequest (new Uri (url), HTTPMethods.Post, (request, response) =>
            {
                // request is null when we tear down lesson player
                if (request == null) { return; }
                switch (request.State)
                {
                    // The request timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                    case HTTPRequestStates.TimedOut:
                        if (onTimeout != null)
                        {
                            onTimeout();
                        } // if
                        break;

                    // The request finished with an error.
                    case HTTPRequestStates.Error:
                        if (onFailure != null)
                        {
                            onFailure();
                        } // if
                        break;

                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        CompleteResponse (response, callback, onFailure);
                        break;

                    default:
                        if (onFailure != null)
                        {
                            onFailure();
                        } // if
                        break;
                } // switch
            }); // request

            return httpRequest;
        }

        /// <summary>
        /// Runs only for requests in the Finished state. If the response is not a success, it logs
        /// the status code, message and URI and calls onFailure. On success with a null callback,
        /// nothing happens at all.
        /// </summary>
        private static void CompleteResponse<T>(HTTPResponse response, Action<T> callback, Action onFailure) where T : WebServicesResponse
        {
            if (response.IsSuccess)
            {
                if (callback != null)
                {
                    // The try also covers the callback itself, so an exception thrown inside
                    // callback is logged together with the raw body and reported through onFailure
                    // as if deserialization had failed.
                    try
                    {
                        T Deserialized = JsonConvert.DeserializeObject<T>(response.DataAsText);

                        callback(Deserialized);

                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                        Debug.Log("Data: " + response.DataAsText);

                        if (onFailure != null)
                        {
                            onFailure();
                        }
                    }
                } // if
            } // if
            else
            {
                Debug.LogErrorFormat("Response was invalid! StatusCode: {0} Message: {1} uri: {2}", response.StatusCode, response.Message, response.baseRequest.Uri);

                if (onFailure != null)
                {
                    onFailure();
                } // if
            }
        }
    }
}
