/*
 * Sends feedback-popup analytics events through the analytics receiver, turning each
 * FeedbackCustomEvent value into its event name through a static lookup table. Extra key-value
 * parameters are attached only to the input-send event; for the other events they are ignored.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class FeedbackPopupAnalytics
    {
        public static readonly Dictionary<FeedbackCustomEvent,string> FEEDBACK_EVENT_STRINGS = new Dictionary<FeedbackCustomEvent, string>()
        {
            {FeedbackCustomEvent.FEEDBACK_INPUT_LOAD,"@feedbackInputPromptLoad"},
            {FeedbackCustomEvent.FEEDBACK_INPUT_SEND,"@feedbackInputPromptSend" },
            {FeedbackCustomEvent.FEEDBACK_CONFIRMATION,"@feedbackConfirmationPop" }
        };

        public enum FeedbackCustomEvent
        {
            FEEDBACK_INPUT_LOAD,
            FEEDBACK_INPUT_SEND,
            FEEDBACK_CONFIRMATION
        }

        public readonly string RESPONSE_REQUESTED_KVP_KEY = "feedbackResponseRequested";
        public readonly string DONT_SHOW_AGAIN_KEY = "feedbackDontShowAgain";

        public void SendFeedbackPopupCustomEvent(FeedbackCustomEvent p_eventType, Dictionary<string,string> parameters = null)
        {
            // The indexer throws for an enum value missing from the table; all three current
            // values are listed there.
            CustomAnalyticsEvent customEvent = new CustomAnalyticsEvent(FEEDBACK_EVENT_STRINGS[p_eventType],null, null, null, false);
            if (p_eventType == FeedbackCustomEvent.FEEDBACK_INPUT_SEND && parameters != null)
                customEvent.kvp = parameters;

            AnalyticsReceiver.instance.LogEvent(customEvent);
        }
    }
}
