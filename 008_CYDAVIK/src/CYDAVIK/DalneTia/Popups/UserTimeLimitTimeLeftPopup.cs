/*
 * Shows how much time a user has left under a time limit and puts the adjust and disable options
 * behind a password check. Opening the window finds its child components, clears the password
 * field and sends RequestUserTimeLeftSC. The value then arrives through ResponseUserTimeLeftSC or
 * UserTimeLimitTimeLeftSC and is drawn through a translatable template, which is redrawn whenever
 * the localisation handler reports new text. The adjust and disable buttons send the typed
 * password to the server and open the matching popup only on a valid answer. Update recolours the
 * field outline every frame from the error text and focus state.
 */
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    public class UserTimeLimitTimeLeftPopup : ELAWindow
    {
        private const string ERROR_TEXT_OBJECT_NAME = "ErrorText";
        private const string PASSWORD_INPUT_OBJECT_NAME = "PasswordInputField";
        private const string BLOCKER_OBJECT_NAME = "Content/UIPanel/Footer/Blocker";
        private const string TIME_LEFT_TEXT_OBJECT_NAME = "SectionText";
        private const string INPUTFIELD_OUTLINE_OBJECT_NAME = "Outline";
        private const string ADDITIONAL_CONTENT_NAME = "Popups/UserTimeLimitTimeLeftPopupAdditionalContent";
        private const string LF_HANDLER_OBJECT_NAME = "UIPanel";

        /// <summary>
        /// Last value received from either time message; FormatTimeLeft splits it by 60.
        /// </summary>
        private int userTimeLeft;
        private TextMeshProUGUI timeLeftText;
        private LFHandlerComponent lFHandler;

        /// <summary>
        /// True while a password check is pending, so further button presses are ignored until a
        /// callback clears it.
        /// </summary>
        private bool requestInProgress;
        private TextMeshProUGUI errorText;
        private InputField userInputField;
        private GameObject buttonsBlocker;
        private TextToTranslate_Popups timeLeftTextTranslation;
        private Image inputFieldOutline;
        /// <summary>
        /// Hex colours for the outline: the error colour while the error text shows, the active
        /// colour while the field has focus, and the inactive colour otherwise.
        /// </summary>
        private string inputFieldOutlineErrorColor = "F84900FF";
        private string inputFieldOutlineActiveColor = "1F9DE9FF";
        private string inputFieldOutlineInactiveColor = "AEAEAEFF";  
        /// <summary>
        /// Templates written into the time text before translation; the first has two format slots
        /// and the second has one.
        /// </summary>
        private string timeLeftStringFormatWithHours = "{0} hr {1} min";
        private string timeLeftStringFormatWithoutHours = "{0} min";      

        /// <summary>
        /// Caches the child components used later by Update, the time text and the password check.
        /// It then asks for the time left and runs the base initialisation last.
        /// </summary>
        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, System.Collections.Generic.List<string> lables, System.Collections.Generic.List<Texture2D> images, bool blockCollect = true)
        {
            inputFieldOutline = WindowsUtils.FindELAChild<Image>(this.gameObject, INPUTFIELD_OUTLINE_OBJECT_NAME);
            if(inputFieldOutline == null){
                Debug.LogError("inputFieldOutline is null on Popup_UserTimeLimit_TimeOut prefab. Check that the gameobject named Outline exists and that it has an Image component on it.");
            }            
            // Starts inactive; from the next frame Update takes over the colour.
            inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);

            lFHandler = WindowsUtils.FindELAChild<LFHandlerComponent>(this.gameObject, LF_HANDLER_OBJECT_NAME);
            if(lFHandler == null){
                Debug.LogError("LF_HANDLER_OBJECT_NAME is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named UIPanel exists and that it has a LFHandlerComponent component on it.");
            }
            // Removed again in OnDestroy, and each translation pass redraws the time text.
            lFHandler.TextTranslated += OnTextTranslated;

            timeLeftText =  WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, TIME_LEFT_TEXT_OBJECT_NAME);

            if(timeLeftText == null){
                Debug.LogError("timeLeftText is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named SectionText exists and that it has a TextMeshProUGUI component on it.");
            }else{
                // Used by FormatTimeLeft to translate the template before the numbers are filled
                // in.
                timeLeftTextTranslation = timeLeftText.gameObject.GetComponent<TextToTranslate_Popups>();
                if(timeLeftTextTranslation == null){
                    Debug.LogError("timeLeftTextTranslation is null on gameobject: SectionText. Check that the gameobject named SectionText exists and that it has a TextToTranslate_Popups component on it.");
                }
            }


            errorText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, ERROR_TEXT_OBJECT_NAME);
            if(errorText == null){
                Debug.LogError("errorText is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named ErrorText exists and that it has a TextMeshProUGUI component on it.");
            }
            // Hidden until a password check fails or errors.
            errorText.gameObject.SetActive(false);

            // Found by path from the window root, unlike the other children, which are looked up
            // by name.
            var blockerTransform = gameObject.transform.Find(BLOCKER_OBJECT_NAME);
            if(blockerTransform != null)
            {
                buttonsBlocker = blockerTransform.gameObject;
                if(buttonsBlocker == null)
                {
                    Debug.LogError("buttonsBlocker is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named Content/UIPanel/Footer/Blocker exists.");
                }
            }

            userInputField = WindowsUtils.FindELAChild<InputField>(gameObject, PASSWORD_INPUT_OBJECT_NAME);
            if(userInputField == null){
                Debug.LogError("userInputField is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named PasswordInputField exists and that it has a InputField component on it.");
            }
            // Every edit toggles the buttons blocker through OnInputFieldValueChanged.
            userInputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            userInputField.text = string.Empty;

            // The reply arrives as ResponseUserTimeLeftSC, whose listener was added in Awake.
            Transmitter.instance.Send<RequestUserTimeLeftSC>(new RequestUserTimeLeftSC());
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
        }

        /// <summary>
        /// The error colour wins over focus: while the error text is visible, the outline stays in
        /// the error colour even when the field is focused.
        /// </summary>
        private void Update()
        {
            try
            {
                if (errorText != null && errorText.gameObject.activeSelf)
                {
                    inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineErrorColor);
                }
                else
                {
                    if(inputFieldOutline != null)
                {
                    if(userInputField != null && userInputField.isFocused){
                        inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineActiveColor);
                    }else{
                        inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);
                    }
                }   
                }    
            }
            catch(Exception e)
            {
                Debug.LogException(e);
                // Any exception disables this component, so Update stops running instead of
                // logging every frame.
                enabled = false;
            }
        }

        /// <summary>
        /// Both time messages store the value and redraw at once.
        /// </summary>
        public void HandleSC(ResponseUserTimeLeftSC command)
        {
            userTimeLeft = command.userTimeLimitTimeLeft;
            UpdateTimeLeftText();
        }

        private void OnTextTranslated(object sender, EventArgs e)
        {
            // Redraws so FormatTimeLeft writes and translates the template again.
            UpdateTimeLeftText();
        }

        private void UpdateTimeLeftText()
        {
            if (timeLeftText != null)
            {
                timeLeftText.text = FormatTimeLeft(userTimeLeft);
            }
            else
            {
                Debug.LogError("timeLeftText is null on UserTimeLimitTimeLeftPopup prefab. Check that the gameobject named TimeLeftText exists and that it has a TextMeshProUGUI component on it.");
            }
        }

        /// <summary>
        /// Chooses and translates a template, then fills it. For 125, minsLeft is 2 and secsLeft is
        /// 5, giving "2 hr 5 min" with the untranslated two-slot template. For 45, minsLeft is 0
        /// and the one-slot template gives "45 min".
        /// </summary>
        private string FormatTimeLeft(int timeLeft)
        {
            StringBuilder string_Builder = new StringBuilder();

            // Integer division; secsLeft is the remainder, which is 0 to 59 for non-negative
            // input.
            int minsLeft = timeLeft/60;
            int secsLeft = timeLeft - minsLeft*60;
            
            if(minsLeft>0){
                timeLeftText.text = timeLeftStringFormatWithHours;
            }else{
                timeLeftText.text = timeLeftStringFormatWithoutHours;
            }

            if(timeLeftTextTranslation != null)
            {
                // The format used below is read back from timeLeftText.text, so it is whatever
                // this translation step leaves there.
                timeLeftTextTranslation.RefreshDumpKeyAndTranslate();
            }

            if(minsLeft>0){
                string_Builder.AppendFormat(timeLeftText.text, minsLeft, secsLeft);
            }else{
                string_Builder.AppendFormat(timeLeftText.text, secsLeft);
            }

            // UpdateTimeLeftText then writes this result over the template held in the text.
            return string_Builder.ToString();
        }    

        public void HandleSC(UserTimeLimitTimeLeftSC command)
        {
            userTimeLeft = command.userTimeLimitTimeLeft;
            UpdateTimeLeftText();
        }

        public void HandleSC(WindowRegisteredOpenSC command)
        {
            var t = command.window.GetType();
            // Opening any of these three time-limit popups closes this one.
            if (t == typeof(UserTimeLimitExpiredPopup) || t == typeof(UserTimeLimitExtendTimePopup) || t == typeof(UserTimeLimitDisableTimeLimitConfirmationPopup))
            {
                CloseWindow();
            }
        }
        private void OnInputFieldValueChanged(string value)
        {
            // With one or more characters the blocker is hidden; an empty field shows it.
            if (userInputField.text.Length >= 1)
            {
                SetBlockerState(false);
            }
            else
            {
                SetBlockerState(true);
            }
        }

        private void SetBlockerState(bool enabled)
        {
            buttonsBlocker.SetActive(enabled);
        }

        /// <summary>
        /// Called by ELAWindow once the content asset loads; this window logs the standard view
        /// event.
        /// </summary>
        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }

        /// <summary>
        /// Only unrecognised buttons reach the base handler, so the three buttons here bypass
        /// ELAWindow's click analytics and base handling.
        /// </summary>
        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "AdjustTimeLimitButton":
                    {
                        ValidatePassword(OpenExtendTimePopup);
                        break;
                    }
                case "DisableTimeLimitButton":
                    {
                        ValidatePassword(OpenDisableTimeLimitConfirmationPopup);
                        break;
                    }
                case "ForgotPasswordButton":
                    {
                        OnForgotPasswordButtonWasClicked();
                        break;
                    }
                default:
                    {
                        base.OnWindowButtonPressed(buttonName);
                        break;
                    }
            }
        }

        private void OpenDisableTimeLimitConfirmationPopup()
        {
            // Passes this window's type to the manager.
            WindowsManager.instance.OpenDisableTimeLimitConfirmationPopup(GetType());
        }

        private void OpenExtendTimePopup()
        {
            WindowsManager.instance.OpenUserTimeLimitExtendTimePopup();
        }

        private void OnForgotPasswordButtonWasClicked()
        {
            // Opens an external page in the browser.
            Application.OpenURL("https://www.kids-learning.example/reset-password");
        }

        /// <summary>
        /// Sends the typed password for validation and calls successCallback only when the server
        /// reports it valid. An invalid answer and a request error both show the error text.
        /// </summary>
        private void ValidatePassword(Action successCallback)
        {
            if (requestInProgress)
            {
                return;
            }

            // Clears any earlier error before the new request starts.
            errorText.gameObject.SetActive(false);
            requestInProgress = true;

            // The text is captured now, so edits made while the request runs are not sent.
            var password = userInputField.text;

            Action<ValidatePassword> success = delegate(ValidatePassword payload)
            {
                // Unity's overloaded equality reports a destroyed window as null, so a reply
                // arriving after the window closed is dropped.
                if (this == null)
                {
                    return;
                }

                if (payload.valid)
                {
                    successCallback?.Invoke();
                }
                else
                {
                    errorText.gameObject.SetActive(true);
                }

                requestInProgress = false;
            };

            Action<IEndpointError> failure = delegate(IEndpointError error)
            {
                if (this == null)
                {
                    return;
                }

                // Errors are logged and shown the same way as a wrong password.
                Debug.LogError("ValidatePassword had an error: " + error.ToString());
                errorText.gameObject.SetActive(true);

                requestInProgress = false;
            };

            DalneTia.Client.Endpoints.Parent.ValidatePassword(password, success, failure);
        }

        protected override void Awake()
        {
            base.Awake();
            // Listeners live from Awake to OnDestroy, so time messages are received even before
            // InitAndShowWidow runs.
            Transmitter.instance.AddListener<UserTimeLimitTimeLeftSC>(HandleSC);
            Transmitter.instance.AddListener<WindowRegisteredOpenSC>(HandleSC);
            Transmitter.instance.AddListener<ResponseUserTimeLeftSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            Transmitter.instance.RemoveListener<UserTimeLimitTimeLeftSC>(HandleSC);
            Transmitter.instance.RemoveListener<WindowRegisteredOpenSC>(HandleSC);
            Transmitter.instance.RemoveListener<ResponseUserTimeLeftSC>(HandleSC);
            if (lFHandler != null)
            {
                // Unsubscribes only if InitAndShowWidow found the handler.
                lFHandler.TextTranslated -= OnTextTranslated;
            }
            base.OnDestroy();
        }
    }
}
