/*
 * Keeps a single scene object that forwards named API requests to WebServicesWrapper and logs each
 * request's parameters as indented JSON. Instance and Find return the cached component if there is
 * one. Otherwise they look for a GameObject named WebClientBridge and call Create when none
 * exists. Create builds the object and also hands the start-activity endpoint name to
 * ServicesWrapperBase. OnDestroy clears the cache so that a later access finds or builds a new
 * bridge.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    using Newtonsoft.Json;

    using CYDAVIK.WebServices.V1;

    public class WebClientBridge : MonoBehaviour
    {
        private static WebClientBridge m_instance = null;
        private static string CONTAINER_NAME = "WebClientBridge";

        /// <summary>
        /// This is set to true and not changed in this class, so every request logs its endpoint
        /// and its parameters.
        /// </summary>
        private bool m_isDebug = true;

        /// <summary>
        /// Endpoint names that ActivityApiHandler passes as the endPoint argument of SendRequest.
        /// </summary>
        public static readonly string USER_START_ACTIVITY = "user_start_activity";
        public static readonly string USER_END_ACTIVITY = "user_end_activity";

        public static readonly string USER_START_USER_ART_ACTIVITY = "user_start_user_art_activity";
        public static readonly string USER_CANCEL_ACTIVITY = "user_cancel_activity";
        public static readonly string ACTIVITY_GET_TYPE = "activity_get_type";

        public static WebClientBridge Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = Find();
                }
                return m_instance;
            }
        }

        public static WebClientBridge Create()
        {
            // Returns the existing bridge with a warning instead of building a second object.
            if (m_instance != null)
            {
                Debug.LogWarning("WebClientBridge already exists! Won't create another one!");
                return m_instance;
            }
            var go = new GameObject();
            go.name = CONTAINER_NAME;
            m_instance = go.AddComponent<WebClientBridge>();
            // This runs only when a new bridge is built, so ServicesWrapperBase receives the name
            // once for each created instance.
            ServicesWrapperBase.USER_START_ACTIVITY = USER_START_ACTIVITY;

            return m_instance;
        }

        public static WebClientBridge Find()
        {
            if (m_instance != null)
                return m_instance;

            var container = GameObject.Find(CONTAINER_NAME);
            // If an object with this name exists but has no WebClientBridge component, m_instance
            // becomes null and no new object is created.
            if (container != null)
                m_instance = container.GetComponent<WebClientBridge>();
            else
                m_instance = Create();

            return m_instance;
        }

        public void SendRequest<T>(string endPoint, Dictionary<string, string> jsonParams, Action<T> onComplete) where T : WebServicesResponse
        {
            if (this.m_isDebug)
            {
                Debug.Log("Sending API request to: " + endPoint + " arguments: " +
                          JsonConvert.SerializeObject(jsonParams, Formatting.Indented));
            }

            // Both overloads pass the same trailing arguments, null, null and 2, and the callback
            // receives the response as T.
            WebServicesWrapper.instance.ApiRequestWithEndpoint(endPoint, jsonParams, onComplete, null, null, 2);
        }

        /// <summary>
        /// Works like the other overload but also passes fieldName, fileName and binaryContent to
        /// the binary-data request.
        /// </summary>
        public void SendRequest<T>(string endPoint, string fieldName, string fileName, byte[] binaryContent, Dictionary<string, string> jsonParams, Action<T> onComplete) where T : WebServicesResponse
        {
            if (this.m_isDebug)
            {
                Debug.Log("Sending API request to: " + endPoint + " arguments: " + JsonConvert.SerializeObject(jsonParams, Formatting.Indented));
            }
            WebServicesWrapper.instance.ApiRequestWithEndpointAndBinaryData(endPoint, fieldName, fileName, binaryContent, jsonParams, onComplete, null, null, 2);
        }

        public string GetDomainWithKey(string key)
        {
            return WebServicesWrapper.instance.GetDomainWithKey(key);
        }

        private void OnDestroy()
        {
            // Clears the static field so that it does not keep pointing at the destroyed
            // component.
            m_instance = null;
        }
    }
}
