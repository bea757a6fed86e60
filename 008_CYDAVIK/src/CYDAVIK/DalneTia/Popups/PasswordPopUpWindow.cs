/*
 * Shows a password prompt that holds back a pending command until the password is confirmed.
 * HandleArguments stores the command and builds the prompt sentence. The base loader then calls
 * InitComponents once the prefab is in place, which finds the input, error and sentence children
 * and writes the sentence. Button presses lead to forgot, close or send. Send posts the typed
 * password to "parent_validate_password", and the reply either closes the window and re-sends the
 * stored command or shows the error text. m_section is set in HandleArguments and consumed and
 * cleared in InitComponents, so the sentence appears only when arguments arrive first.
 */
using CYDAVIK.DalneTia.TeacherLanding;
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Extension helpers for finding named components inside a window's prefab hierarchy.
    /// </summary>
    internal static class WindowsUtils
    {
        /// <summary>
        /// Searches the object itself and all children, inactive ones included, and returns the
        /// first component of type T whose GameObject name matches exactly (ordinal,
        /// case-sensitive); returns null for a null or empty name or when nothing matches.
        /// </summary>
        public static T FindELAChild<T>(this GameObject t, string name) where T : MonoBehaviour
        {
            if (string.IsNullOrEmpty(name))
                return null;
            T foundComponent = null;
            T[] components = t.GetComponentsInChildren<T>(true);
            for (int index = 0; index < components.Length; index++)
            {
                if (components[index].name.Equals(name))
                {
                    foundComponent = components[index];
                    // The first match wins, so when names repeat the earliest in
                    // GetComponentsInChildren order is returned.
                    break;
                }
            }
            return foundComponent;
        }
    }
    
    public class PasswordPopUpWindow : PasswordPopupLoader
    {
        /// <summary>
        /// These names double as the cases in OnWindowButtonPressed, so they must match the button
        /// names the base window reports.
        /// </summary>
        private const string BUTTON_FORGOT_OBJECT_NAME = "ForgotPasswordButton";
        private const string CLOSE_BUTTON_OBJECT_NAME = "CloseButton";
        private const string SEND_BUTTON_OBJECT_NAME = "SendButton";
        /// <summary>
        /// Child names that InitComponents looks up in the instantiated prefab.
        /// </summary>
        private const string ERROR_TEXT_OBJECT_NAME = "ErrorText";
        private const string PASSWORD_INPUT_OBJECT_NAME = "PasswordInput";
        private const string SECTION_TEXT_OBJECT_NAME = "SectionText";
        
        /// <summary>
        /// {0} takes one of the section phrases; TEACHER gives "Please enter your password to
        /// access the Teacher's Section."
        /// </summary>
        private const string SECTION_TEXT = "Please enter your password to {0}.";
        private const string SECTION_TEACHER = "access the Teacher's Section";
        private const string SECTION_LOGOUT = "Logout";
        private const string SECTION_SETTINGS = "access Settings";
        private const string SECTION_CHANGE_USER = "change users";

        private const string PARENT_VALIDATE_PASSWORD_ENDPOINT = "parent_validate_password";
        
        private const string ADDITIONAL_CONTENT_NAME = "Popups/PasswordPopUpAdditionalContent";

        /// <summary>
        /// Prompt sentence built by HandleArguments, copied into the sentence text by
        /// InitComponents and then set to null.
        /// </summary>
        private string m_section;
        /// <summary>
        /// Password of the last sent request, kept so a GetPasswordSC can be re-sent carrying it
        /// after a valid reply.
        /// </summary>
        private string m_password;

        /// <summary>
        /// True only for the PARENTS and TEACHER prompts; it gates click reports and is what
        /// SendCustomEvent passes on.
        /// </summary>
        private bool m_trackAnalytics = false;
        /// <summary>
        /// Blocks a second validation request while one is still waiting for its reply.
        /// </summary>
        private bool m_requestInProgress = false;
        
        private TextMeshProUGUI m_errorText;
        private TextMeshProUGUI m_sectionText;
        /// <summary>
        /// Only one of the two input fields is used: the TMP field if the prefab has it, otherwise
        /// the legacy InputField.
        /// </summary>
        private TMP_InputField m_tmpInputField;
        private InputField m_inputField;
        /// <summary>
        /// Command taken from arguments[0]; it is re-sent only after the password is confirmed.
        /// </summary>
        private SynapseCommand m_command;

        /// <summary>
        /// Evaluated on every read, so the phrase follows the market location at the time
        /// HandleArguments runs.
        /// </summary>
        private string SECTION_PARENTS => MarketAndLanguage.GetMarketLocation() == MarketLocation.US ? "access Parents Homepage" : "access the Parents Section";

        protected override string PrefabPathUnity => "Popup_Password";
        protected override string PrefabPathWebView => "Popup_Password";

        /// <summary>
        /// Called by the loader only after the prefab has been parented under this window, so the
        /// name lookups can find its children.
        /// </summary>
        protected override void InitComponents()
        {
            m_tmpInputField = gameObject.FindELAChild<TMP_InputField>(PASSWORD_INPUT_OBJECT_NAME);
            if (m_tmpInputField == null)
            {
                m_inputField = gameObject.FindELAChild<InputField>(PASSWORD_INPUT_OBJECT_NAME);
            }
            m_errorText = gameObject.FindELAChild<TextMeshProUGUI>(ERROR_TEXT_OBJECT_NAME);
            m_sectionText = gameObject.FindELAChild<TextMeshProUGUI>(SECTION_TEXT_OBJECT_NAME);
            
            // If any required child is missing, the error is logged and the text setup is skipped.
            if ((m_tmpInputField == null && m_inputField == null) || m_errorText == null || m_sectionText == null)
            {
                Debug.LogErrorFormat("Could not find either the input field, forgot password button or error text in the password pop up hierarchy. Paths: {0}\n{1}\n{2}.", BUTTON_FORGOT_OBJECT_NAME, ERROR_TEXT_OBJECT_NAME, PASSWORD_INPUT_OBJECT_NAME);
            }
            else
            {
                m_errorText.gameObject.SetActive(false);
                // Writes the sentence built in HandleArguments; if HandleArguments has not run,
                // this is null.
                m_sectionText.text = m_section;

                // An attached TextToTranslate_Popups is refreshed after the text change so it
                // works from the new sentence.
                if (m_sectionText.GetComponent<TextToTranslate_Popups>() != null)
                {
                    m_sectionText.GetComponent<TextToTranslate_Popups>().RefreshDumpKeyAndTranslate();
                }

                // Cleared once used; the next initialisation needs a fresh HandleArguments call to
                // show a sentence again.
                m_section = null;
            }

            // Analytics for opening the prompt are sent only in the TeacherLanding scene.
            if (SceneManager.GetActiveScene().name == "TeacherLanding")
            {
                var analytics = new TeacherLandingAnalytics();
                analytics.SendTeacherCustomEvent(TeacherLandingAnalytics.TeacherCustomEventType.LOGOUT_PASSWORD_PROMPT_OPEN_POP);
                analytics.SendAnalyticsLogoutPageView();
            }
            
            // Set after the components are found, before the loader calls the base
            // InitAndShowWidow.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
        }

        private void OnForgotPasswordButtonWasClicked()
        {
            if (SceneManager.GetActiveScene().name == "TeacherLanding")
            {
                var analytics = new TeacherLandingAnalytics();
                analytics.SendAnalyticsPasswordPromptForgot();
            }

            var showMessageSC = new ShowMessageSC("LoginPopup_ForgotPassword", typeof(ForgotPasswordMainPopup));
            // In any orientation except portrait, the forgot popup ignores the shell's X offset.
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
                showMessageSC.ignoreShellOffsetX = true;
            }
            Transmitter.instance.Send(showMessageSC);
            // This prompt is hidden only after the forgot popup has been requested.
            Transmitter.instance.Send(new HideMessageSC(this));
        }

        /// <summary>
        /// Reply handler for ValidatePassword. Only a transport success together with a true
        /// "valid" counts as a correct password.
        /// </summary>
        private void OnValidateComplete(CYDAVIKWebServicesResponse<ParentPasswordValidatePayload> payload)
        {
            // Hidden before the destroyed-window check, so the indicator clears even if this
            // window is gone by the time the reply arrives.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // Unity's overloaded == treats a destroyed object as null; returning here keeps the
            // reply from touching a dead window.
            if (this == null)
                return;

            // Reset before the outcome is checked, so a wrong password still allows another try.
            m_requestInProgress = false;
            if (payload.m_success && payload.m_payload.m_valid)
            {
                // ChangeUser runs on every valid password, whatever section was requested.
                LastSessionControl.instance.ChangeUser();
                // The window closes before the command is re-sent, so the command is handled with
                // this prompt already gone.
                CloseWindowImediately();
                if (m_command != null)
                {
                    if (m_command is GetPasswordSC)
                    {
                        // A new GetPasswordSC carrying the typed password is sent instead of the
                        // stored one.
                        Transmitter.instance.Send(new GetPasswordSC(m_password));
                    }
                    else if (m_command is NavigationEventRequestedSC)
                    {
                        var ccSC = (NavigationEventRequestedSC)m_command;
                        if (ccSC.m_parameters == null)
                            ccSC.m_parameters = new Dictionary<string, string>();
                        // Marks the navigation as authorised by this modal; bool.ToString gives
                        // the value "True". A missing parameter dictionary is created first.
                        ccSC.m_parameters["AUTH_PASSWORD_MODAL"] = true.ToString();
                        Transmitter.instance.Send(ccSC);
                    }
                    else if (m_command is LogoutSC)
                    {
                        // The cast gives Send the static type LogoutSC rather than SynapseCommand.
                        Transmitter.instance.Send((LogoutSC)m_command);
                    }
                    else
                    {
                        Transmitter.instance.Send(m_command);
                    }
                }
                return;
            }
            
            // A wrong password or a failed request shows the error and hides the prompt sentence;
            // the window stays open.
            m_errorText.gameObject.SetActive(true);
            m_sectionText.gameObject.SetActive(false);
        }

        private void OnCloseButtonWasClicked()
        {
            if (SceneManager.GetActiveScene().name == "TeacherLanding")
            {
                var analytics = new TeacherLandingAnalytics();
                analytics.SendAnalyticsPasswordPromptClose();
            }
            CloseWindow();
        }

        private void OnSendButtonWasClicked()
        {
            if (SceneManager.GetActiveScene().name == "TeacherLanding")
            {
                var analytics = new TeacherLandingAnalytics();
                analytics.SendTeacherCustomEvent(TeacherLandingAnalytics.TeacherCustomEventType.LOGOUT_PASSWORD_PROMPT_SUBMIT);
            }
            // Validation runs whichever scene is active; only the analytics event depends on
            // TeacherLanding.
            ValidatePassword();
        }

        private void ValidatePassword()
        {
            // Reads from the legacy field only when the TMP field was not found.
            var password = m_tmpInputField == null ? m_inputField.text : m_tmpInputField.text;
            // A press while a request is pending is ignored entirely, and the password is not
            // stored.
            if (!m_requestInProgress)
            {
                m_password = password;
                m_requestInProgress = true;
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                // The "arguments" value is a JSON array with the password as its only item; a
                // password abc is sent as ["abc"].
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentPasswordValidatePayload>>(PARENT_VALIDATE_PASSWORD_ENDPOINT,
                    new Dictionary<string, string>
                    {
                        { "arguments", JsonConvert.SerializeObject(new[] { password }) }
                    }, OnValidateComplete);
            }
        }

        /// <summary>
        /// Expects arguments[0] to be a SynapseCommand and arguments[1] a RequiredPasswordType.
        /// With fewer than two it logs and returns, keeping earlier state. Wrong types throw
        /// InvalidCastException at the casts.
        /// </summary>
        public override void HandleArguments(List<object> arguments)
        {
            if (arguments == null || arguments.Count < 2)
            {
                Debug.LogError("Password pop up needs two arguments. The first one is a SynapseCommand object and the second one is the name for the desired section.");
                return;
            }

            m_command = (SynapseCommand)arguments[0];

            var section = string.Empty;
            m_trackAnalytics = false;

            // Every type except CHANGE_USER first hides all other message windows; the change-user
            // prompt leaves them open.
            if (((RequiredPasswordType)arguments[1]) != RequiredPasswordType.CHANGE_USER)
            {
                Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
            }

            // An unknown type logs an error and leaves section empty, so the sentence becomes
            // "Please enter your password to ."
            switch ((RequiredPasswordType)arguments[1])
            {
                case RequiredPasswordType.CHANGE_USER:
                    section = SECTION_CHANGE_USER;
                    break;
                case RequiredPasswordType.PARENTS:
                    m_trackAnalytics = true;
                    section = SECTION_PARENTS;
                    break;
                case RequiredPasswordType.TEACHER:
                    m_trackAnalytics = true;
                    section = SECTION_TEACHER;
                    break;
                case RequiredPasswordType.SETTINGS:
                    section = SECTION_SETTINGS;
                    break;
                case RequiredPasswordType.LOGOUT:
                    section = SECTION_LOGOUT;
                    break;
                default:
                    Debug.LogError("Could not match argument to Password Popup to a type.");
                    break;
            }
            
            m_section = string.Format(SECTION_TEXT, section);
        }

        /// <summary>
        /// Ignores the caller's flag and passes m_trackAnalytics, so only the parents and teacher
        /// prompts send the custom event.
        /// </summary>
        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            base.SendCustomEvent(m_trackAnalytics);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Runs for every button, including names not handled below, before any handler.
            ForceClearFromActionStack();
            
            switch (buttonName)
            {
                case BUTTON_FORGOT_OBJECT_NAME:
                    OnForgotPasswordButtonWasClicked();
                    break;
                case CLOSE_BUTTON_OBJECT_NAME:
                    OnCloseButtonWasClicked();
                    break;
                case SEND_BUTTON_OBJECT_NAME:
                    OnSendButtonWasClicked();
                    break;
            }

            // The click is reported after it has been handled, and only for tracked sections.
            if (m_trackAnalytics)
            {
                AnalyticsReportClick(buttonName);
            }
        }

        private void ForceClearFromActionStack()
        {
            var clearingCommand = new ClearingCommand(typeof(ShowMessageSC));
            Transmitter.instance.Send(clearingCommand);
        }
    }
}
