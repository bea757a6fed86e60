/*
 * Runs the password-reset request popup: the user types an email, Send posts it to the
 * user_reset_account_password web service, and a bool payload on success opens the confirmation
 * popup and closes this one. InitComponents, called by the base once the prefab is attached, finds
 * the email label, the error container and the input field that the error display and input
 * handler rely on. The support and members buttons are handled here too, and click analytics are
 * reported only for these three named buttons. Closing first clears queued ShowMessageSC commands.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class ForgotPasswordMainPopup : BaseForgotPasswordPopup
    {
        private const string ADDITIONAL_CONTENT_NAME = "Popups/ForgotPasswordPopUpAdditionalContent";
        private const string CUSTOMER_SUPPORT_URL = "/html5/customer-support";
        private const string EMAIL_INPUT_ERROR_BLANK = "Please enter an email address";
        private const string EMAIL_INPUT_ERROR_INCORRECT = "This email address is not associated with an DalneTia.com member";

        private readonly string m_prefabPathUnity = "!PrefabsForBuildOnly/Login/Popup_ForgotPassword";
        private readonly string m_prefabPathUnityOutsidePaywall = "!PrefabsForBuildOnly/Login/LoginPopup_ForgotPassword_{0}";
        private readonly string m_prefabPathWebview = "!PrefabsForBuildOnly/Login/Popup_ForgotPassword";

        private readonly string m_sendButtonName = "SendButton";
        private readonly string m_supportButtonName = "SupportButton";
        private readonly string m_emailButtonName = "MembersButton";

        private GameObject m_errorContainer;
        private Color m_emailDefaultColor;
        private readonly Color m_errorColor = Color.red;

        private Text m_emailText;
        private InputField m_emailInput;

        public ForgotPasswordMainPopup()
        {
        }

        protected override string PrefabPathUnity
        {
            get
            {
                // Outside the paywall the login prefab for the current device type is used; inside
                // it, a single shared path.
                if(!IsInsidePayWall())
                {
                    return string.Format(m_prefabPathUnityOutsidePaywall, Core.V1.Settings.QualityManager.DeviceTypeString);
                }
                return m_prefabPathUnity;
            }
        }

        protected override string PrefabPathWebView
        {
            get { return m_prefabPathWebview; }
        }

        protected override void InitComponents()
        {
            var errorComponentName = "EmailText";
            var errorContainerName = "ErrorText";

            // The true argument includes inactive children, so ErrorText is found even while it is
            // hidden in the prefab.
            TextMeshProUGUI[] tmpComponents = GetComponentsInChildren<TextMeshProUGUI>(true);
            foreach (var component in tmpComponents)
            {
                if (component.name == errorContainerName)
                {
                    // An ErrorText carrying a LayoutElement is the container itself; otherwise its
                    // parent is shown and hidden as one block.
                    if (component.GetComponent<LayoutElement>())
                    {
                        m_errorContainer = component.gameObject;
                    }
                    else
                    {
                        m_errorContainer = component.transform.parent.gameObject;
                    }

                    m_errorContainer.SetActive(false);
                }
            }

            Text[] components = GetComponentsInChildren<Text>(true);
            foreach (var component in components)
            {
                if (component.name == errorComponentName)
                {
                    m_emailText = component;
                    // The starting color is kept so that clearing an error can restore it.
                    m_emailDefaultColor = m_emailText.color;
                    break;
                }
            }

            m_emailInput = GetComponentInChildren<InputField>();
            // Any edit restores the default color and hides the error.
            m_emailInput.onValueChanged.AddListener(InputValueChanged);

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("login:forgotPasswordPop",null,null,null,true));
            SelectCustomEvent(String.Empty);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Known buttons fall through to AnalyticsReportClick; other names go to the base and
            // return without it here.
            if (buttonName == m_sendButtonName)
            {
                OnSendButton();
            }
            else if (buttonName == m_supportButtonName)
            {
                OnSupportButton();
            }
            else if (buttonName == m_emailButtonName)
            {
                OnEmailButton();
            }
            else
            {
                base.OnWindowButtonPressed(buttonName);
                return;
            }

            AnalyticsReportClick(buttonName);
        }

        public override void CloseWindow()
        {
            // Clears ShowMessageSC entries before the base close runs.
            ForceClearFromActionStack();
            base.CloseWindow();
        }

        private void OnSendButton()
        {
            // The text is trimmed first, so input of only spaces counts as blank.
            string email = m_emailInput.text.Trim();

            if (string.IsNullOrEmpty(email))
            {
                SetErrorComponents(m_errorColor, true, true);
            }
            else
            {
                string endpoint = "user_reset_account_password";
                string argumentsKey = "arguments";

                var parameters = new Dictionary<string, string>(){
                    { argumentsKey, JsonConvert.SerializeObject (new [] { email })},
                };

                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(endpoint, parameters, OnSendButtonComplete);
            }
        }

        private void InputValueChanged(string p_value)
        {
            m_emailText.color = m_emailDefaultColor;
            m_errorContainer.SetActive(false);
        }

        private void OnSendButtonComplete(CYDAVIKWebServicesResponse<object> response)
        {
            // Success needs m_success and a payload whose runtime type is bool, so a false value
            // also passes this test; any other response shows the not-associated message in red.
            if (response.m_success && response.m_payload.GetType() == typeof(Boolean))
            {
                SetErrorComponents(m_emailDefaultColor, false, false);
                WindowsManager.instance.OpenForgotPasswordConfirmation();

                CloseWindow();
            }
            else
            {
                SetErrorComponents(m_errorColor, true, false);
            }
        }

        private void OnSupportButton()
        {
            // In the TW market the support button does nothing here, though the click is still
            // reported.
            if (AppData.Market == MarketInfo.TW)
            {
                return;
            }

            bool isLoggedIn = !string.IsNullOrEmpty(AppSessionManager.instance.GetToken());
            if (isLoggedIn)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add ("AUTH_PASSWORD_MODAL", "true");
                // A logged-in user passes the age gate and then triggers a CustomerSupport
                // navigation; that request also reaches HandleSC, which closes this popup.
                WindowsManager.instance.OpenAgeGate(()=>{
                    Transmitter.instance.Send(new NavigationEventRequestedSC("CustomerSupport", parameters, false));
                });
            }
            else
            {
                // Without a token, the age gate leads to the browser instead.
                WindowsManager.instance.OpenAgeGate(LoadCustomerSupportPage);
            }
        }

        private void LoadCustomerSupportPage()
        {
            var serverURI = AppData.ServerURI;
            // Builds the address by appending the support path to AppData.ServerURI, and
            // Application.OpenURL opens it outside the app.
            var customerSupportUrl = serverURI + CUSTOMER_SUPPORT_URL;
            Debug.LogFormat("CustomerSupportUrl: {0}", customerSupportUrl);
            Application.OpenURL(customerSupportUrl);
        }

        private void OnEmailButton()
        {
            Debug.Log("Clicked the email button but nothing will happen.");
        }

        /// <summary>
        /// color and value apply in every case; the message text is chosen only when the error is
        /// shown, and blank picks the empty-input text over the not-associated one.
        /// </summary>
        private void SetErrorComponents(Color color, bool value, bool blank)
        {
            m_emailText.color = color;
            m_errorContainer.SetActive(value);

            if(value == false)
            {
                return;
            }
            string errMessage;
            if(blank)
            {
                errMessage = EMAIL_INPUT_ERROR_BLANK;
            }
            else
            {
                errMessage = EMAIL_INPUT_ERROR_INCORRECT;
            }

            m_errorContainer.GetComponentInChildren<TextMeshProUGUI>().text = errMessage;
            // Refreshes the translation component after the text changes, when the container has
            // one.
            if(m_errorContainer.GetComponentInChildren<TextToTranslate_Popups>() != null)
            {
                m_errorContainer.GetComponentInChildren<TextToTranslate_Popups>().RefreshDumpKeyAndTranslate();
            }
        }

        private void ForceClearFromActionStack()
        {
            ClearingCommand command = new ClearingCommand(typeof(ShowMessageSC));
            Transmitter.instance.Send (command);
        }
    }
}
