/*
 * Collects an email address and requests a password reset for it through WebServicesWrapper,
 * sending the email as a one-element JSON array under "arguments". A loading indicator stays up
 * until the reply arrives. A successful reply carrying a bool payload opens the confirmation popup
 * that fits the device type and then closes this popup. Any other reply shows the not-associated
 * error text. Editing the input hides a shown error.
 */
using TMPro;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using Newtonsoft.Json.Linq;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using System.Collections.Generic;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// Resets the user's passoword and triggers email receipt.
    /// </summary>
    public class ForgotPasswordPopUp : CYDAVIKPopUp
    {

        private const string EMAIL_INPUT_ERROR_BLANK = "Please enter an email address";
        private const string EMAIL_INPUT_ERROR_INCORRECT = "This email address is not associated with a learningapp.example member";

        public TMP_InputField m_emailAddress;
        public TextMeshProUGUI m_errorText;
        public GameObject m_errorTextContainer;

        private readonly Color m_errorColor = Color.red;

		/// <summary>
		/// PHONE maps to the phone confirmation prefab, and TABLET and OTHER map to the tablet
		/// prefab. Any other device type yields an empty string.
		/// </summary>
		protected static string ForgotPasswordConfirmationPrefabName
        {
			get
            {
                // phone prefab link
                HandheldType type = QualityManager.GetDeviceType();
                switch (type)
                {
                    case HandheldType.PHONE:
                        {
                            return AppPopups.FORGOTPASSWORD_CONFIRMATION_PHONE;
                        }
                    case HandheldType.TABLET:
                    case HandheldType.OTHER:
                        {
                            return AppPopups.FORGOTPASSWORD_CONFIRMATION_TABLET;
                        }
                }
                return string.Empty;
            } 
		}

		public void OnInputTextChanged()
        {
            // The reset runs only while the error text object is active; it hides the container
            // and clears the message.
            if (m_errorText.gameObject.activeSelf)
            {
                SetErrorComponents(m_errorColor, false, string.Empty);
            }
        }

        public void OnSendButtonClicked()
        {
            // Trimming makes a whitespace-only entry count as blank.
            string userEmail = m_emailAddress.text.Trim();

            if (string.IsNullOrEmpty(userEmail))
            {
                SetErrorComponents(m_errorColor, true, EMAIL_INPUT_ERROR_BLANK);
            }
            else
            {
                const string forgotUserName = "user_reset_account_password";

                System.Collections.Generic.Dictionary<string, string> nameValueDictionary = new System.Collections.Generic.Dictionary<string, string>
                {
                    { "arguments", Newtonsoft.Json.JsonConvert.SerializeObject(new string[] { userEmail }) }
                };

                LoadingIndicatorHandler.instance.ShowProgressIndicator(true); //This is set to false in OnSendButtonComplete
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(forgotUserName, nameValueDictionary, OnSendButtonComplete);
            }
        }

        private void OnSendButtonComplete(CYDAVIKWebServicesResponse<object> response)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // Success needs both the success flag and a payload whose runtime type is bool; any
            // other payload shape shows the error text.
            if (response.m_success && response.m_payload.GetType() == typeof(bool))
            {
				// The confirmation popup is requested through Transmitter before this popup starts
				// closing.
				Transmitter.instance.Send<OpenPopupSC>(new OpenPopupSC(ForgotPasswordConfirmationPrefabName));
				ClosePopup();
            }
            else
            {
                SetErrorComponents(m_errorColor, true, EMAIL_INPUT_ERROR_INCORRECT);
            }
        }

        public void OnCustomerSupportClicked()
        {
        }

        /// <summary>
        /// Sets the text colour, the container's visibility and the message together.
        /// </summary>
        private void SetErrorComponents(Color color, bool value, string message)
        {
            m_errorText.color = color;
            m_errorTextContainer.SetActive(value);
            m_errorText.text = message;
        }
    }
}
