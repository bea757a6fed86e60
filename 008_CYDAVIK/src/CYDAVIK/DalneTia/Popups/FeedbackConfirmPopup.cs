/*
 * Confirmation window shown after feedback. On Start it sets its additional content and logs the
 * feedback-confirmation analytics event. Every button press logs the native close click before the
 * base window handles the button.
 */
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class FeedbackConfirmPopup : Window
    {
        public const string ADDITIONAL_CONTENT_NAME = "Popups/FeedbackConfirmationAdditionalContent";

        private void Start()
        {
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            
            FeedbackPopupAnalytics feedbackPopupAnalytics = new FeedbackPopupAnalytics();
            feedbackPopupAnalytics.SendFeedbackPopupCustomEvent(FeedbackPopupAnalytics.FeedbackCustomEvent.FEEDBACK_CONFIRMATION);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            AnalyticsReceiver.instance.LogClickEvent("native feedback:native input prompt:native close");
            base.OnWindowButtonPressed(buttonName);          
        }
    }
}
