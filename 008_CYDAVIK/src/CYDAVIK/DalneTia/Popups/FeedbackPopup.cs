/*
 * Collects free-text feedback from the input fields inside the window and posts it to the popup
 * response endpoint when the window closes. Awake captures the timestamp, tracker cookie and user
 * agent once, so the timestamp sent is the time the window was created, not the time it closed.
 * CloseWindow builds a FeedbackPayload from those values and the field texts, wraps it with the
 * event name in a JSON array, and hands it to the web services wrapper. The reply is only checked
 * for failure. HandleArguments can replace the default event name before the window closes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// JSON body posted for one feedback submission; the attribute names are the keys the endpoint
    /// receives.
    /// </summary>
    internal class FeedbackPayload
    {
        [JsonProperty("noshow")]
        public int m_noShow;
        [JsonProperty("requested_reply")]
        public int m_requestReply;
        [JsonProperty("timestamp")]
        public string m_timestamp;
        [JsonProperty("tracker_cookie")]
        public string m_trackerCookie;
        [JsonProperty("user_agent")]
        public string m_userAgent;
        [JsonProperty("feedback")]
        public Dictionary<int, string> m_feedback;
    }

    public class FeedbackPopup : Window
    {
        private InputField[] m_messages;

        // Endpoint
        private const string RATE_RESPOND_ENDPOINT = "popup_response";

        private string m_eventName = "feedback";
        private readonly Dictionary<string, string> m_arguments = new Dictionary<string, string>();

        private const string ADDITIONAL_CONTENT_NAME = "Popups/FeedbackInputAdditionalContent";


        public string EventName
        {
            get { return m_eventName; }
            set { m_eventName = value; }
        }

        protected override void Awake()
        {
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            // Seconds since the Unix epoch, truncated to a whole number by the int cast.
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
            int secondsSinceEpoch = (int)timeSpan.TotalSeconds;
            // Add throws on a repeated key, which does not arise here because Unity calls Awake
            // once per instance.
            m_arguments.Add("timestamp", secondsSinceEpoch.ToString());
            m_arguments.Add("tracker_cookie", MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetTrackerCookie());
            m_arguments.Add("user_agent", MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetUserAgent());

			// Only fields that are children at Awake are collected, and their order here fixes the
			// feedback numbering.
			m_messages = GetComponentsInChildren<InputField> ();


        }



        public override void CloseWindow()
        {
           
            // Feedback is sent on every close that goes through this override, before the base
            // class closes the window.
            SendFeedback();

            base.CloseWindow();
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "ConfirmButton":
                    {
                        break;
                    }
                case "CloseButton":
                    {
                        AnalyticsReceiver.instance.LogClickEvent("native feedback:native input prompt:native close");
                        break;
                    }
            }
            
            base.OnWindowButtonPressed(buttonName);     
        }        


        #region Helper Methods

        private void SendFeedback()
        {
            Dictionary<int, string> feedback = new Dictionary<int, string>();

            if (m_messages != null)
            {
                // Individual Message
                for (int i = 0; i < m_messages.Length; i++)
                {
                    // Keys start at 1: two fields with texts "a" and "b" give {1:"a", 2:"b"}.
                    feedback.Add(i + 1, m_messages[i].text);
                }
            }

            SendFeedback(feedback);
        }

        private void SendFeedback(Dictionary<int, string> feedback)
        {
            FeedbackPayload payload = new FeedbackPayload
            {
                m_timestamp = m_arguments["timestamp"],
                m_noShow = 1,
                m_trackerCookie = m_arguments["tracker_cookie"],
                m_requestReply = 0,
                m_userAgent = m_arguments["user_agent"],
                m_feedback = feedback,
            };
            // Serialized as a two-element array such as ["feedback", {"noshow":1, ...}] and placed
            // in the "arguments" request parameter.
            Dictionary<string, string> parameters = new Dictionary<string, string>{
                {"arguments", JsonConvert.SerializeObject(new object[]{ m_eventName, payload})}
            };
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(RATE_RESPOND_ENDPOINT, parameters, OnResponseCalled);
        }

        private void OnResponseCalled(CYDAVIKWebServicesResponse<object> obj)
        {
            if (obj.m_success)
            {
            }
            else
            {
                Debug.LogError("Something went wrong when sending feedback request to API.");
            }
        }

        public override void HandleArguments(List<object> arguments)
        {
            if (arguments == null || arguments.Count == 0)
            {
                Debug.LogError("Invalid Arguments: Feedback Popup has no arguments");
                return;
            }

            // The as cast yields null for a non-string first argument, which then fails the check
            // below, so the current event name is kept.
            var eventKey = arguments[0] as string;

            if (string.IsNullOrEmpty(eventKey))
            {
                Debug.LogError("Invalid Arguments: Feedback Popup has no eventKey");
                return;
            }

            m_eventName = eventKey;
        }

        #endregion
    }
}
