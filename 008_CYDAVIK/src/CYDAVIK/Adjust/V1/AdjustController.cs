/*
 * Forwards analytics events to the Adjust SDK from two sources: JSON payloads raised by the
 * webview dispatcher, and login-success commands from the Transmitter. Webview JSON is read into
 * an AdjustEventPayload, whose token and parameters go through SendEvent. SendEvent builds an
 * AdjustEvent, attaches callback parameters and tracks it. Awake adds both subscriptions and
 * OnDestroy removes them, so they follow the component's lifetime.
 */
using System;
using System.Collections.Generic;

using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;

using com.adjust.sdk;

using Newtonsoft.Json;

using UnityEngine;

namespace CYDAVIK.Adjust.V1
{
    public class AdjustController : MonoBehaviour
    {
        private static Action<string> amd;

        private void Awake()
        {
            WebviewEventDispatcher.AdjustEventAction += LogAdjustEvent;
            Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
        }

        private void OnDestroy()
        {
            // Removing both handlers here stops the static event and the Transmitter from reaching
            // a destroyed component, and stops a later instance from adding a second copy.
            WebviewEventDispatcher.AdjustEventAction -= LogAdjustEvent;
            Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
        }

        public static void SendSubscriptionEvent(string familyID)
        {
            FireLogMessage("SendSubscrptionEvent");
        }

        /// <summary>
        /// A null dictionary tracks the event with no callback parameters; the log line then shows
        /// the serialized text "null".
        /// </summary>
        public static void SendEvent(string eventID, Dictionary<string,string> parameters = null)
        {
            Debug.Log("AdjustController: SendEvent: " + eventID + ": " + JsonConvert.SerializeObject(parameters));
            AdjustEvent adEvent = new AdjustEvent(eventID);
            
            if(parameters != null)
            {
                foreach(KeyValuePair<string,string> param in parameters)
                {
                    adEvent.addCallbackParameter(param.Key,param.Value);
                }
            }

            com.adjust.sdk.Adjust.trackEvent(adEvent);
        }

        public void HandleSC(LoginSuccessSC command)
        {
            // Login sends the sign-in event only when AdjustKeys exists and signInKey is
            // non-empty; otherwise no Adjust event is sent.
            if(AppData.AdjustKeys != null && !String.IsNullOrEmpty(AppData.AdjustKeys.signInKey))
            {
                AdjustController.SendEvent(AppData.AdjustKeys.signInKey);
            }
        }

        /// <summary>
        /// Only a "Purchased" event whose parameters contain "transactionID" reaches
        /// SendSubscriptionEvent. Malformed JSON and a null activity or parameter map all throw
        /// inside the try and are logged as errors.
        /// </summary>
        public static void LogEvent(string inSerializedFBEvent)
        {
            FireLogMessage( string.Format("LogEvent: {0}" , inSerializedFBEvent ) );
            try
            {
                FacebookLogEventActivity activity = JsonConvert.DeserializeObject<FacebookLogEventActivity>(inSerializedFBEvent);

                if(activity.m_eventName == "Purchased")
                {
                    FireLogMessage("We are calling Purchase");
                    if(activity.m_parameters.ContainsKey("transactionID"))
                    {
                        FireLogMessage("found key");
                        string transactionId = activity.m_parameters["transactionID"].ToString();
                        SendSubscriptionEvent(transactionId);
                    }
                    else
                    {
                        FireLogMessage("Key Not found");
                    }
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Null or empty input returns early. A JSON literal null gives a null payload and is
        /// skipped, but malformed JSON throws, because this method has no catch.
        /// </summary>
        public static void LogAdjustEvent(string jsonUnityCall)
        {
            if(String.IsNullOrEmpty(jsonUnityCall))
            {
                return;
            }

            AdjustEventPayload payload = JsonConvert.DeserializeObject<AdjustEventPayload>(jsonUnityCall);

            if(payload != null)
            {
                AdjustController.SendEvent(payload.token,payload.customParameters);
            }
        }

        private static void FireLogMessage(string log)
        {
            Debug.Log( string.Format("AdjustController: {0}" , log ) );
        }
    }
}
