/*
 * Runs a login form inside a popup. Start looks up the email and password fields and a hidden
 * failure message. A login press either fails locally when a field is empty or sends CallLoginSC
 * with the entered credentials. The reply arrives as a message: a validated session or a login
 * success closes the popup and requests navigation to the address the payload supplies, while a
 * failure shows the message and clears the password. Other buttons open the forgot-password popup,
 * go to a fixed page, or close the window.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class LibraryLoginPopup : ELAWindow
    {

        /// <summary>
        /// Names of child objects. OnWindowButtonPressed matches button names against the button
        /// constants, and Start uses the input constants to find the fields.
        /// </summary>
        public const string FORGOT_PASSWORD_BUTTON_NAME = "ForgotPasswordButton";
        public const string LOGIN_BUTTON_NAME = "LoginButton";
        public const string EMAIL_INPUT_NAME = "EmailInputField";
        public const string PASSWORD_INPUT_NAME = "PasswordInputField";
        public const string CLICK_HERE_NAME = "ClickHereButton";

        public const string ADDITIONAL_CONTENT_NAME = "Popups/LibraryLoginPopupAdditionalContent";
        public const string MESSAGE_TEXT_NAME = "MessageText";
        /// <summary>
        /// Click tag reported once, on the first edit of the email field.
        /// </summary>
        public const string FORM_ADD_TAG = "FormInteraction";

        /// <summary>
        /// True from sending CallLoginSC until LoginFailed runs; while it is set, further login
        /// presses are ignored.
        /// </summary>
        bool m_requestInProgress = false;
        TMP_InputField m_passwordInput = null;
        TMP_InputField m_emailInput = null;
        GameObject m_messageText = null;
        bool m_notifiedFormInput = false;

        #region MonoBehaviours

        protected override void Awake()
        {
            base.Awake();
            // Subscribed in Awake and removed in OnDestroy, so login replies are handled for the
            // object's whole lifetime.
            Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
            Transmitter.instance.AddListener<LoginFailedResponseSC>(HandleSC);
            Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoginFailedResponseSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
        }

        public void Start()
        {
            m_passwordInput = WindowsUtils.FindELAChild<TMP_InputField>(gameObject, PASSWORD_INPUT_NAME);
            m_emailInput = WindowsUtils.FindELAChild<TMP_InputField>(gameObject, EMAIL_INPUT_NAME);
            // Only the email field reports form interaction, so typing a password alone sends no
            // FORM_ADD_TAG click.
            m_emailInput.onValueChanged.AddListener(OnFormInput);
            if (m_passwordInput == null || m_emailInput == null)
            {
                UnityEngine.Debug.LogError("Password input object or email input object were not found as children of this game object.");
            }

            // GetComponentsInChildren without an argument includes this object itself and skips
            // inactive children. The loop keeps the first object named MESSAGE_TEXT_NAME.
            RectTransform[] rectTransformsInChildren = gameObject.GetComponentsInChildren<RectTransform>();
            foreach (var child in rectTransformsInChildren)
            {
                if (child.gameObject.name == MESSAGE_TEXT_NAME)
                {
                    m_messageText = child.gameObject;
                    break;
                }
            }

            if (m_messageText == null)
            {
                Debug.LogError("Message Text object not found as children of this game object");
            }
            // The failure message starts hidden and is shown only by LoginFailed.
            m_messageText.SetActive(false);
        }

        #endregion

        #region Override Functions
        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            // Assigned before the base call, so the base method already sees this path.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }

        #endregion

        #region Analytics

        void OnLoginButtonPressed()
        {
            if (!m_requestInProgress)
            {
                // The message is hidden on each attempt, so a new failure shows it again. An empty
                // email or password fails without sending any request.
                string password = m_passwordInput.text, email = m_emailInput.text;
                m_messageText.SetActive(false);
                if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(email))
                {
                    LoginFailed();
                }
                else
                {
                    m_requestInProgress = true;
                    Transmitter.instance.Send(new CallLoginSC(email, password));
                }
            }
        }

        /// <summary>
        /// Invoked on every change to the email field, but m_notifiedFormInput limits the report to
        /// the first change for the popup's lifetime.
        /// </summary>
        void OnFormInput(string stringValue)
        {
            if (!m_notifiedFormInput)
            {
                base.AnalyticsReportClick(FORM_ADD_TAG);
                m_notifiedFormInput = true;
            }
        }

        void OnForgotPasswordButtonPressed()
        {
            // Opens the forgot-password popup through a message, then closes this one.
            Transmitter.instance.Send(new ShowMessageSC("LoginPopup_ForgotPassword", typeof(ForgotPasswordMainPopup)));
            CloseWindow();
        }

        void OnClickHereButtonWasPressed()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("/html5/librarian/patron_welcome?pop=0", null, false));
            CloseWindow();
        }
        #endregion

        #region MessageHandling
        public override void OnWindowButtonPressed(string buttonName)
        {
            // Every button press is reported before dispatch, including presses that only close
            // the window.
            AnalyticsReportClick(buttonName);
            switch (buttonName)
            {
                case (LOGIN_BUTTON_NAME):
                    OnLoginButtonPressed();
                    break;
                case (FORGOT_PASSWORD_BUTTON_NAME):
                    OnForgotPasswordButtonPressed();
                    break;
                case (CLICK_HERE_NAME):
                    OnClickHereButtonWasPressed();
                    break;
                // Any button name not listed above closes the popup.
                default:
                    CloseWindow();
                    break;
            }
        }

        /// <summary>
        /// Closes first, then navigates to the payload's GoTo address. When the command or payload
        /// is null, an error is logged after the window has already closed.
        /// </summary>
        public void HandleSC(ValidatedSessionSC command)
        {
            CloseWindow();
            if (command != null && command.userDataPayload != null)
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(command.userDataPayload.GetGoTo(), null, false));
            }
            else
            {
                Debug.LogError("ValidatedSessionSC command is null or missing info");
            }
        }

        public void HandleSC(LoginSuccessSC command)
        {
            CloseWindow();
            if (command != null && command.LoginResponse != null)
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(command.LoginResponse.GetGoTo(), null, false));
            }
            else
            {
                Debug.LogError("ValidatedSessionSC command is null or missing info");
            }
        }

        public void HandleSC(LoginFailedResponseSC command)
        {
            LoginFailed();
        }

        /// <summary>
        /// Resets m_requestInProgress so the user can try again, and clears the password while
        /// keeping the email.
        /// </summary>
        void LoginFailed()
        {
            m_messageText.SetActive(true);
            m_requestInProgress = false;
            m_passwordInput.text = string.Empty;
        }
        #endregion
    }
}
