/*
 * Shows the confirmation that a reset email was sent, reusing the base popup's prefab loading with
 * either a device-specific Resources prefab or a generic one-button prefab. Its texts are fixed in
 * code instead of taken from the caller, any button closes the window, and the email-sent
 * analytics event is raised only for a user without a session token.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    public class ForgotPasswordConfirmationPopup : BaseForgotPasswordPopup
    {
        private const string ADDITIONAL_CONTENT_NAME = "Popups/ForgotPasswordConfirmationPopUpAdditionalContent";
        private const string EMAIL_SENT_EVENT = "@login:forgotPassword:emailSent";

        private readonly string m_prefabPathUnity = "!PrefabsForBuildOnly/Login/LoginPopup_Confirmation_{0}";
        private readonly string m_prefabPathWebview = "!PrefabsForBuildOnly/Popups/Popup_Generic1button";

        public ForgotPasswordConfirmationPopup()
        {
        }

        protected override string PrefabPathUnity
        {
            // DeviceTypeString fills the {0} slot of the path, so each device type loads its own
            // prefab.
            get { return string.Format(m_prefabPathUnity, Core.V1.Settings.QualityManager.DeviceTypeString);}
        }

        protected override string PrefabPathWebView
        {
            get { return m_prefabPathWebview; }
        }

        public override string ChangeMessage(string p_label)
        {
            // Ignores the supplied label; the base passes this fixed text on to the window setup.
            return "An email has been sent to your inbox with a link that will allow you to reset your password.";
        }

        protected override void InitComponents()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
        }

        private void Start()
        {
            // Passes itself along with HideAllMessageWindowsSC when the component starts.
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }

        protected override void InitWindow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = false)
        {
            this.externalCallBack = externalCallBack;

            var labels = new Dictionary<string, string>()
            {
                { "title", "Forgot Password"},
                { "message", "An email has been sent to your inbox with a link that will allow you to reset your password."},
                { "label_0", "OK"}
            };


            // Only TextMeshPro objects named title, message or label_0 are filled; a
            // TextToTranslate_Popups on the same object is refreshed so translation runs on the
            // new text.
            TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
            foreach(var text in texts)
            {
                if(labels.ContainsKey(text.name))
                {
                    text.text = labels[text.name];
                    if(text.GetComponent<TextToTranslate_Popups>() != null)
                    {
                        text.GetComponent<TextToTranslate_Popups>().RefreshDumpKeyAndTranslate();
                    }
                }
            }

            Button[] buttons = GetComponentsInChildren<Button>();
            foreach(var button in buttons)
            {
                // Every child button reports the name of this popup's GameObject, and
                // OnWindowButtonPressed closes for any name.
                button.onClick.AddListener(() => OnClick(name));
            }
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            CloseWindow();
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
            SelectCustomEvent(EMAIL_SENT_EVENT);
        }

        public override void SelectCustomEvent(string p_custom)
        {
            // With a token present, the empty string reaches the base, which then keeps the
            // configured appear event in place of the email-sent one.
            string customEvent = string.Empty;
            if(string.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
            {
                customEvent = p_custom;
            }

            base.SelectCustomEvent(customEvent);
        }
    }
}
