/*
 * Runs an account settings page in the parent dashboard where the parent edits the account email,
 * the password and, in the CN market only, a phone number, each in its own expandable dropdown.
 * Awake looks up child widgets by object name, and SetupPointerEventHandler wires tap handlers by
 * child name and records the dropdown controllers that the chevron handlers open, so that one open
 * dropdown locks the others. Done validates only the section whose dropdown is open and sends the
 * change through UserDataManager's master user data while a loading indicator shows. The reply
 * callbacks log analytics, collapse the dropdowns, refresh the account info and hide the
 * indicator. A password change takes two requests: the current password is validated first, and
 * the update is sent only after a valid reply. Phone entry hides the typed digits and shows a
 * market-formatted copy built from a custom numeric format string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.ParentDashboard.V1
{
    public class MyAccountInfoPage : GroupedPage
    {
        #region Constants
        /// <summary>
        /// Page names sent in NavigationEventRequestedSC by the home and customer support handlers.
        /// </summary>
        private readonly string HOME_PAGE_NAME = "ParentDashHome";
        private readonly string CUSTOMER_SUPPORT_PAGE_NAME = "ParentCustomerSupport";
        /// <summary>
        /// Object names searched by GetComponentByName in Awake. Renaming one of these objects in
        /// the hierarchy leaves the matching field null, and Awake then logs an error.
        /// </summary>
        private readonly string CURRENT_EMAIL_TEXT_NAME = "CurrentEmailText";
        private readonly string NEW_EMAIL_INPUT_FIELD_NAME = "NewEmailInputField";
        private readonly string CONFIRM_EMAIL_INPUT_FIELD_NAME = "ConfirmEmailInputField";
        private readonly string EMAIL_ERROR_TEXT_NAME = "EmailErrorText";
        private readonly string CURRENT_PASSWORD_TEXT_NAME = "CurrentPasswordInputField";
        private readonly string NEW_PASSWORD_INPUT_FIELD_NAME = "NewPasswordInputField";
        private readonly string CONFIRM_PASSWORD_INPUT_FIELD_NAME = "ConfirmPasswordInputField";
        private readonly string PASSWORD_ERROR_TEXT_NAME = "PasswordErrorText";
        private readonly string DONE_BUTTON_NAME = "Done_button";
        private readonly string CANCEL_BUTTON_NAME = "Cancel_button";
        /// <summary>
        /// The chevron names also serve as keys of m_dropDowns, because SetupPointerEventHandler
        /// keys each dropdown by its game object name, and they equal the literal keys used in
        /// m_childActions.
        /// </summary>
        private readonly string PASSWORD_CHEVRON_NAME = "Password";
        private readonly string EMAIL_CHEVRON_NAME = "EmailID";
        private readonly string PHONE_NUMBER_INPUT_FIELD_NAME = "NewPhoneNumberInputField";
        private readonly string CURRENT_PHONE_NUMBER_TEXT_NAME = "CurrentPhoneNumber";
        private readonly string PHONE_NUMBER_CHEVRON_NAME = "PhoneNumber";
        private readonly string PHONE_NUMBER_ERROR_TEXT_NAME = "PhoneNumberErrorText";
        private readonly string FORMATTED_TEXT_NAME = "FormattedPhoneText";

        /// <summary>
        /// Passed to DisableOtherDropdowns to mean that no dropdown is kept. It is never a key of
        /// m_dropDowns, since only children named in m_childActions get registered, so every
        /// dropdown is closed and re-enabled.
        /// </summary>
        private readonly string NONE = "_";
        /// <summary>
        /// Resolved with transform.Find relative to this page, so moving or renaming any object
        /// along either path breaks the outline lookups in Awake.
        /// </summary>
        private readonly string EMAIL_ADDRESS_INPUT_OUTLINE = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/GroupedPageButton/EmailID/ExpandedContainer/EnterNewEmailAddress/Container/Button/TextboxEditPanel/NewEmailInputField/Outline";
        private readonly string PASSWORD_INPUT_OUTLINE = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/GroupedPageButton/Password/ExpandedContainer/CurrentPassword/Container/Button/TextboxEditPanel/CurrentPasswordInputField/Outline";
        #endregion Constants

        #region Colors
        /// <summary>
        /// Outline tints applied by SetOutLine: the normal color when fields are reset, the error
        /// color when a validation message is shown.
        /// </summary>
        private Color m_normalColor = new Color(174, 174, 174, 255);
        private Color m_errorColor = new Color(255, 0, 0, 255);
        #endregion Colors

        private TextMeshProUGUI m_emailErrorText;
        private TextMeshProUGUI m_passwordErrorText;
        private TextMeshProUGUI m_currentPhoneNumber;
        private TextMeshProUGUI m_phoneNumberErrorText;

        private InputField m_newPhoneNumberTextField;
        private InputField m_newEmailTextField;
        private InputField m_confirmEmailTextField;
        private InputField m_currentPasswordTextField;
        private InputField m_newPasswordTextField;
        private InputField m_confirmPasswordTextField;

        private Button m_doneButton;
        private Button m_cancelButton;

        private Button m_passwordChevronButton;
        private Button m_emailChevronButton;

        private TextMeshProUGUI m_currentEmailText;
        private ToggleDropdownColorState m_emailColorState;
        private ToggleDropdownColorState m_passwordColorState;
        private ToggleDropdownColorState m_phoneNumberColorState;
        /// <summary>
        /// Dropdown controllers keyed by game object name. SetupPointerEventHandler fills it, and
        /// the three toggle properties read it.
        /// </summary>
        private Dictionary<string, ToggleDropdownAnimatorController> m_dropDowns = new Dictionary<string, ToggleDropdownAnimatorController>();
        /// <summary>
        /// Maps child object names to tap handlers. SetupPointerEventHandler wires only the
        /// children whose names appear here.
        /// </summary>
        private Dictionary<string, Action> m_childActions;
        /// <summary>
        /// Shows the formatted phone number, because Awake makes the phone field's own text
        /// transparent.
        /// </summary>
        private Text m_formattedText; 

        /// <summary>
        /// These three properties look up a dropdown by its chevron name and return null until
        /// SetupPointerEventHandler has registered a child of that name.
        /// </summary>
        private ToggleDropdownAnimatorController PasswordToggle
        {
            get
            {
                ToggleDropdownAnimatorController value = null;
                m_dropDowns.TryGetValue(PASSWORD_CHEVRON_NAME, out value);
                return value;
            }
        }
        private ToggleDropdownAnimatorController PhoneNumberToggle
        {
            get
            {
                ToggleDropdownAnimatorController value = null;
                m_dropDowns.TryGetValue(PHONE_NUMBER_CHEVRON_NAME, out value);
                return value;
            }
        }
        private ToggleDropdownAnimatorController EmailToggle
        {
            get
            {
                ToggleDropdownAnimatorController value = null;
                m_dropDowns.TryGetValue(EMAIL_CHEVRON_NAME, out value);
                return value;
            }
        }

        /// <summary>
        /// The outlines
        /// </summary>
        private Image m_newEmailOutline;
        /// <summary>
        /// The current-password outline and the new-email outline above it get the error tint from
        /// the Set...ErrorText methods and go back to normal in the Clean methods.
        /// </summary>
        private Image m_currentPasswordOutline;
        /// <summary>
        /// Set from the cached model in CleanPhoneNumberField and from the server reply in
        /// OnGetMyAccountInfo.
        /// </summary>
        private string m_lastKnownPhone = string.Empty; 

        /// <summary>
        /// Disable other dropdowns
        /// </summary>
        /// <param name="dropdownToKeep">Dropdown to keep</param>
        private void DisableOtherDropdowns(string dropdownToKeep)
        {
            // With a registered key, every other dropdown is closed. The others are disabled and
            // greyed while the kept one is open and enabled while it is closed. The kept one stays
            // enabled, and Done and Cancel show only while it is open. With any other key, such as
            // NONE, every dropdown is closed, enabled and given the active color.
            foreach(string key in m_dropDowns.Keys)
            {
                // This test repeats on every pass. A null, empty or unregistered key sends every
                // entry to the else branch.
                if(!string.IsNullOrEmpty(dropdownToKeep)
                    && m_dropDowns.ContainsKey(dropdownToKeep))
                {
                    bool active = (key == dropdownToKeep);
                    if(!active)
                    {
                        m_dropDowns[key].DeActivate();
                        // active is false at this point, so the result is the negation of the kept
                        // dropdown's IsActive. For example, opening Password makes Email and
                        // PhoneNumber non-interactable, and closing Password gives true and
                        // unlocks them. The chevron handlers call OnClicked before this method, so
                        // IsActive already holds the new state.
                        active = active == m_dropDowns[dropdownToKeep].IsActive;
                    }
                    else
                    {
                        //if is blocking the selfway(has active panel), then no other button
                        ShowHideButtons(m_dropDowns[dropdownToKeep].IsActive);
                    }
                    // The enabled state and the color use the same flag, so a locked dropdown also
                    // looks inactive.
                    SetDropdownGroupEnabledState(m_dropDowns[key], active);
                    m_dropDowns[key].GetComponent<ToggleDropdownColorState>()
                        .SetColorState(active);
                }
                else
                {
                    m_dropDowns[key].DeActivate();
                    SetDropdownGroupEnabledState(m_dropDowns[key], true);
                    m_dropDowns[key].GetComponent<ToggleDropdownColorState>()
                        .SetColorState(true);
                }
            }
        }

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            // Built first, before the lookups and before base.Awake. Its keys are object names:
            // the Done and Cancel entries equal DONE_BUTTON_NAME and CANCEL_BUTTON_NAME, and the
            // chevron entries equal the chevron constants.
            m_childActions = new Dictionary<string, Action>()
            {
                {"BackButton", OnBackButton},
                {"HomeButton", OnHomeButton},
                {"Cancel_button", OnCancelButton},
                {"CustomerSupport", OnCustomerSupportButton},
                {"Done_button", OnDoneButton},
                {"Password", OnPasswordChevronClicked},
                {"EmailID", OnEmailChevronClicked},
                {"PhoneNumber", OnPhoneNumberChevronClicked}
            };
            m_currentEmailText = GetComponentByName<TextMeshProUGUI>(CURRENT_EMAIL_TEXT_NAME);   
            m_emailErrorText = GetComponentByName<TextMeshProUGUI>(EMAIL_ERROR_TEXT_NAME);
            m_passwordErrorText = GetComponentByName<TextMeshProUGUI>(PASSWORD_ERROR_TEXT_NAME);
            m_phoneNumberErrorText = GetComponentByName<TextMeshProUGUI>(PHONE_NUMBER_ERROR_TEXT_NAME); 
            m_currentPhoneNumber = GetComponentByName<TextMeshProUGUI>(CURRENT_PHONE_NUMBER_TEXT_NAME);
            // The phone input field is looked up only in the CN market and stays null elsewhere,
            // so every phone path checks the market first.
            if(MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
                m_newPhoneNumberTextField = GetComponentByName<InputField>(PHONE_NUMBER_INPUT_FIELD_NAME);
            m_newEmailTextField = GetComponentByName<InputField>(NEW_EMAIL_INPUT_FIELD_NAME);
            m_confirmEmailTextField = GetComponentByName<InputField>(CONFIRM_EMAIL_INPUT_FIELD_NAME);
            m_currentPasswordTextField = GetComponentByName<InputField>(CURRENT_PASSWORD_TEXT_NAME);
            m_newPasswordTextField = GetComponentByName<InputField>(NEW_PASSWORD_INPUT_FIELD_NAME);
            m_confirmPasswordTextField = GetComponentByName<InputField>(CONFIRM_PASSWORD_INPUT_FIELD_NAME);
            m_doneButton = GetComponentByName<Button>(DONE_BUTTON_NAME);
            m_cancelButton = GetComponentByName<Button>(CANCEL_BUTTON_NAME);
            m_passwordChevronButton = GetComponentByName<Button>(PASSWORD_CHEVRON_NAME);
            m_emailChevronButton = GetComponentByName<Button>(EMAIL_CHEVRON_NAME);
            m_formattedText = GetComponentByName<Text>(FORMATTED_TEXT_NAME); 
            // Found by full path rather than by name because both outline objects are named
            // Outline, and GetComponentByName would return the same first match for each.
            m_newEmailOutline = transform.Find(EMAIL_ADDRESS_INPUT_OUTLINE).GetComponent<Image>();
            m_currentPasswordOutline = transform.Find(PASSWORD_INPUT_OUTLINE).GetComponent<Image>();
            // These checks only log an error; Awake carries on with whatever was found.
            if (MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
            {
                if (m_newPhoneNumberTextField == null)
                {
                    Debug.LogError("phone number input field is null");
                }
                if(m_currentPhoneNumber == null)
                {
                    Debug.LogError("current phone number display text is null");
                }
            }
            if(m_currentEmailText == null)
            {
                Debug.LogError("current email text is null");
            }
            if (m_emailErrorText == null)
            {
                Debug.LogError("email error text is null");
            }
            if (m_passwordErrorText == null)
            {
                Debug.LogError("password error text is null");
            }
            if(m_newEmailTextField == null)
            {
                Debug.LogError("new email text is null");
            }
            if (m_confirmEmailTextField == null)
            {
                Debug.LogError("confirm email text is null");
            }
            if (m_currentPasswordTextField == null)
            {
                Debug.LogError("current password text is null");
            }
            if (m_newPasswordTextField == null)
            {
                Debug.LogError("new password text is null");
            }
            if (m_confirmPasswordTextField == null)
            {
                Debug.LogError("confirm password text is null");
            }
            if (m_doneButton == null)
            {
                Debug.LogError("done button is null");
            }
            if (m_cancelButton == null)
            {
                Debug.LogError("cancel button is null");
            }
            if (m_passwordChevronButton == null)
            {
                Debug.LogError("password chevron button is null");
            }
            if (m_emailChevronButton == null)
            {
                Debug.LogError("email chevron button is null");
            }
            if (m_newEmailOutline == null)
            {
                Debug.LogError("new email outline is null");
            }
            if (m_currentPasswordOutline == null)
            {
                Debug.LogError("current password outline is null");
            }
            if (MarketAndLanguage.GetMarketInfo() == MarketInfo.CN && m_newPhoneNumberTextField != null)
            {
                // Sets up the phone field as a single-line, digits-only number pad limited to the
                // market's digit count (11 for CN). The clear text color hides the raw digits,
                // while OnValueChangedPhoneNumber writes a formatted copy into m_formattedText.
                m_newPhoneNumberTextField.contentType = InputField.ContentType.Custom;
                m_newPhoneNumberTextField.lineType = InputField.LineType.SingleLine;
                m_newPhoneNumberTextField.inputType = InputField.InputType.Standard;
                m_newPhoneNumberTextField.keyboardType = TouchScreenKeyboardType.NumberPad;
                m_newPhoneNumberTextField.characterValidation = InputField.CharacterValidation.Integer;
                // The digit limit uses AppData.Market, while the surrounding gate uses
                // MarketAndLanguage.GetMarketInfo().
                m_newPhoneNumberTextField.characterLimit = GetPhoneDigitLimit(AppData.Market);
                m_newPhoneNumberTextField.textComponent.color = Color.clear;
                m_newPhoneNumberTextField.onValueChanged.AddListener(OnValueChangedPhoneNumber);
                Text placehodler = m_newPhoneNumberTextField.placeholder.GetComponent<Text>();
                placehodler.text = GetPhonePlaceholder(); 
            }
            if(m_newPasswordTextField != null)
            {
                // Checks the password as soon as the new-password field loses focus, so error text
                // can appear before Done is pressed.
                m_newPasswordTextField.onEndEdit.AddListener(OnEnteredNewPassword); 
            }
            // Clears every section and fills the current values from the model. Done and Cancel
            // then start hidden and reappear only through ShowHideButtons when a dropdown opens.
            InitAllInputFields();
            InitCurrentSettingsFields(); 
            m_doneButton.gameObject.SetActive(false);
            m_cancelButton.gameObject.SetActive(false);

            // Runs last, after m_childActions and the widget fields are in place.
            base.Awake();
        }

        /// <summary>
        /// Sets the text fields in settings to whatever is currently in the model
        /// </summary>
        private void InitCurrentSettingsFields()
        {
            // Reads the cached model and sends no request. An empty email or phone in the model
            // leaves that label's text as it was.
            GetMyAccountInfo myAccountInfoData = UserDataManager.instance.MasterUserData.GetMyAccountInfoData;
            if(myAccountInfoData.myAccountInfo != null)
            {
                if(!string.IsNullOrEmpty(myAccountInfoData.myAccountInfo.phone) && MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
                {
                    // For a CN phone of "18900000001", GetPhoneFormatting gives
                    // "{0:###-####-####}" and the output is "189-0000-0001". Convert.ToInt64 is
                    // needed because custom # patterns format numbers, not strings.
                    m_currentPhoneNumber.text = string.Format(GetPhoneFormatting(myAccountInfoData.myAccountInfo.phone, true), Convert.ToInt64(myAccountInfoData.myAccountInfo.phone));
                }
                if(!string.IsNullOrEmpty(myAccountInfoData.myAccountInfo.email))
                {
                    m_currentEmailText.text = myAccountInfoData.myAccountInfo.email;
                }
            }
        }

        /// <summary>
        /// Counts hyphens in s; "XXX-XXXX-XXXX" gives 2.
        /// </summary>
        private int DashCount(string s)
        {
            int result = 0;
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '-') result++;
            return result; 
        }

        /// <summary>
        /// Handle of the running UpdateFormattedText coroutine. While it is set, further value
        /// changes start no new coroutine.
        /// </summary>
        Coroutine m_removeDashesCoroutine = null; 
        /// <summary>
        /// Attached to the phone field's onValueChanged in Awake.
        /// </summary>
        private void OnValueChangedPhoneNumber(string val)
        {
            if (m_removeDashesCoroutine == null)
                m_removeDashesCoroutine = StartCoroutine(UpdateFormattedText(val)); 
        }

        /// <summary>
        /// In CN it waits one frame, then waits until the field's text equals the value that
        /// started it, then writes the formatted copy and clears the handle.
        /// </summary>
        private IEnumerator UpdateFormattedText(string val) {
            if (MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
            { 
                yield return null;
                while (val != m_newPhoneNumberTextField.text)
                {
                    yield return null; 
                }
                if (!string.IsNullOrEmpty(val))
                    m_formattedText.text = string.Format(GetPhoneFormatting(val, true), Convert.ToInt64(val));
                else
                    m_formattedText.text = "";
                m_removeDashesCoroutine = null; 
            }
            yield return null;
        } 

        /// <summary>
        /// Reads the other two password fields at the moment editing ends. With the
        /// current-password field empty, this shows "Please enter your password."
        /// </summary>
        private void OnEnteredNewPassword(string val)
        {
            CheckPassword(m_currentPasswordTextField.text, val, m_confirmPasswordTextField.text);
        }

        /// <summary>
        /// Logs CheckPhoneNumber results for sample numbers. A failing sample also shows the phone
        /// error label, because CheckPhoneNumber sets it. "85260000004" passes through the CN
        /// fallback pattern, and the JP samples match a leading 0, one of 2346789, a 0, and eight
        /// digits.
        /// </summary>
        private void PhoneUnitTests()
        {
            CheckAndPrint("18900000001", MarketInfo.CN);
            CheckAndPrint("18900000002", MarketInfo.CN);
            CheckAndPrint("15200000003", MarketInfo.CN);
            CheckAndPrint("85260000004", MarketInfo.CN);
            Debug.Log("JP test:");
            CheckAndPrint("03011112222", MarketInfo.JP);
            CheckAndPrint("02011112222", MarketInfo.JP);
            CheckAndPrint("03011112222", MarketInfo.JP);
        }

        private void CheckAndPrint(string str, MarketInfo info)
        {
            Debug.Log(str+" evaluates to " + CheckPhoneNumber(str, info));
        }

        #region Property Methods
        /// <summary>
        /// Returns ToggleDropdownColorState of m_emailColorState
        /// </summary>
        private ToggleDropdownColorState EmailColorState
        {
            // These three getters read the color state from the dropdown's object on first use and
            // cache it. The result stays null, and the lookup is retried on each read, until the
            // dropdown is registered.
            get
            {
                if (m_emailColorState == null
                    && EmailToggle != null)
                {
                    m_emailColorState 
                        = EmailToggle.GetComponent<ToggleDropdownColorState>();
                }

                return m_emailColorState;
            }
        }

        /// <summary>
        /// Returns ToggleDropdownColorState of m_passwordColorState
        /// </summary>
        private ToggleDropdownColorState PasswordColorState
        {
            get
            {
                if (m_passwordColorState == null
                    && PasswordToggle != null)
                {
                    m_passwordColorState 
                        = PasswordToggle.GetComponent<ToggleDropdownColorState>();
                }

                return m_passwordColorState;
            }
        }

        private ToggleDropdownColorState PhoneNumberColorState
        {
            get
            {
                if (m_phoneNumberColorState == null
                    && PhoneNumberToggle != null)
                {
                    m_phoneNumberColorState
                        = PhoneNumberToggle.GetComponent<ToggleDropdownColorState>();
                }

                return m_phoneNumberColorState;
            }
        }
        #endregion Property Methods

        /// <summary>
        /// Subscribes to the signals while enabled; OnDisable removes them. It also resets the
        /// colors and closes every dropdown, so the page always opens with all sections collapsed.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
            ResetColorStates();
            DisableOtherDropdowns(NONE);
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
            base.OnDisable();
        }

        /// <summary>
        /// Handler for when PasswordChevronClicked
        /// </summary>
        private void OnPasswordChevronClicked()
        {
            // OnClicked toggles first so that DisableOtherDropdowns sees the new IsActive.
            // InitAllInputFields then clears all sections, so switching sections discards any
            // half-typed input.
            PasswordToggle.OnClicked();
            DisableOtherDropdowns(PASSWORD_CHEVRON_NAME);
            InitAllInputFields();
        }

        /// <summary>
        /// Handler for when EmailChevronClicked
        /// </summary>
        private void OnEmailChevronClicked()
        {
            EmailToggle.OnClicked();
            DisableOtherDropdowns(EMAIL_CHEVRON_NAME);
            InitAllInputFields();
        }

        private void OnPhoneNumberChevronClicked()
        {
            PhoneNumberToggle.OnClicked();
            DisableOtherDropdowns(PHONE_NUMBER_CHEVRON_NAME);
            InitAllInputFields();
        }

        /// <summary>
        /// Gives every registered dropdown the active color; a dropdown that is not registered is
        /// skipped.
        /// </summary>
        private void ResetColorStates()
        {
            if(PasswordColorState != null)
            {
                PasswordColorState.SetColorState(true);
            }
            if(EmailColorState != null)
            {
                EmailColorState.SetColorState(true);
            }
            if (PhoneNumberColorState != null)
            {
                PhoneNumberColorState.SetColorState(true);
            }
        }

        /// <summary>
        /// Clears the inputs before navigating, so the page shows empty fields when the user
        /// returns.
        /// </summary>
        public void OnHomeButton()
        {
            InitAllInputFields();
            Transmitter.instance.Send(new NavigationEventRequestedSC(HOME_PAGE_NAME, null, false));
        }

        private void OnBackButton()
        {
            OnBackButtonClicked(true);
        }

        /// <summary>
        /// Handler for when BackButton clicked
        /// </summary>
        private void OnBackButtonClicked(bool sendEvent = true)
        {
            // Clears every input first. The signal is sent only when sendEvent is true; HandleSC
            // passes false so that handling a back signal does not send a second one.
            InitAllInputFields();
            if(sendEvent)
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        private void OnCancelButton()
        {
            // Only the email and password sections log a cancel event; cancelling from the phone
            // section logs nothing.
            if (EmailToggle.IsActive)
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit email:native cancel");
            }
            else if (PasswordToggle.IsActive)
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit password:native cancel");
            }

            // Clears the inputs, then closes every dropdown and hides Done and Cancel.
            InitAllInputFields();
            ResetAllChevronStates();
        }

        /// <summary>
        /// Handler for when CustomerSupport
        /// </summary>
        private void OnCustomerSupportButton()
        {
            InitAllInputFields();
            Transmitter.instance.Send(new NavigationEventRequestedSC(CUSTOMER_SUPPORT_PAGE_NAME, null, false));
        }

        private void OnDoneButton()
        {
            // The phone field exists only in CN. Other markets pass an empty string, which Done
            // never checks, because its phone branch also requires CN.
            if (MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
            {
                Done(
                    m_newEmailTextField.text,
                    m_confirmEmailTextField.text,
                    m_currentPasswordTextField.text,
                    m_newPasswordTextField.text,
                    m_confirmPasswordTextField.text,
                    m_newPhoneNumberTextField.text); 
            }
            else
            {
                Done(
                    m_newEmailTextField.text,
                    m_confirmEmailTextField.text,
                    m_currentPasswordTextField.text,
                    m_newPasswordTextField.text,
                    m_confirmPasswordTextField.text,
                    string.Empty); 
            }
        }

        private void Done(string p_email, string p_confirmEmail, string p_oldPassword, string p_newPassword, string p_confirmPassword, string p_phoneNumber)
        {
            // Only the first matching branch runs, in the order email, password, phone. If the
            // open section's check fails, it shows its own error text and nothing is sent.
            if (EmailToggle.IsActive 
                && CheckEmail(p_email, p_confirmEmail))
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit email:native done");
                UpdateAccountEmail(p_email);
            }
            else if (PasswordToggle.IsActive 
                && CheckPassword(p_oldPassword, p_newPassword, p_confirmPassword))
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit password:native done");
                // Only the current password goes out at this point; the update itself is sent from
                // OnPasswordValidated.
                ValidatePassword(p_oldPassword);
            }
            else if (MarketAndLanguage.GetMarketInfo() == MarketInfo.CN 
                && PhoneNumberToggle.IsActive 
                && CheckPhoneNumber(p_phoneNumber, AppData.Market))
            {
                AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit phone number:native done");
                UpdateAccountPhoneNumber(p_phoneNumber);
            }
        }

        private void UpdateAccountPhoneNumber(string p_phoneNumber)
        {
            // Strips separators so that only digits are sent; "189-0000-0001" becomes
            // "18900000001".
            p_phoneNumber = new string(p_phoneNumber.Where(x => Char.IsDigit(x)).ToArray());
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            // The field is cleared right after the request goes out rather than on the reply.
            UserDataManager.instance.MasterUserData.SetMyAccountInfoPhoneOnly(p_phoneNumber, OnPhoneNumberUpdated, OnPhoneNumberUpdateError, false);
            CleanPhoneNumberField();
        }

        private void ValidatePassword(string p_password)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            UserDataManager.instance.MasterUserData.ValidatePassword(p_password, OnPasswordValidated, OnPasswordValidatedError, false);
        }

        /// <summary>
        /// Get my account info
        /// </summary>
        private void GetMyAccountInfo()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            UserDataManager.instance.MasterUserData.GetMyAccountInfo(OnGetMyAccountInfo, OnGetMyAccountInfoError, false);
        }

        private void UpdateAccountEmail(string p_email)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            UserDataManager.instance.MasterUserData.SetMyAccountInfoEmailOnly(p_email, OnSetMyAccountEmail, OnSetEmailError, false);
            // The email fields are cleared as soon as the request is sent, before any reply.
            CleanEmailFields();
        }

        private void UpdateAccountPassword(string p_oldPassword, string p_newPassword)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            UserDataManager.instance.MasterUserData.UpdateAccountPassword(p_oldPassword, p_newPassword, OnAccountPasswordUpdated, OnAccountPasswordUpdatedError, false);
            // The password fields are cleared only after both texts have been passed to the
            // request. OnPasswordValidated reads them from the fields, which is why the validation
            // step must leave the fields untouched.
            CleanPasswordFields();
        }

        /// <summary>
        /// Requests the account info again, so the current phone label is refreshed by
        /// OnGetMyAccountInfo, then collapses the dropdowns.
        /// </summary>
        private void OnPhoneNumberUpdated(SetMyAccountInfo p_payload)
        {
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@myAccount:phone number:update"));
            GetMyAccountInfo();
            ResetAllChevronStates();
            FinishUpdatePhoneNumber();
        }

        /// <summary>
        /// Logs only the first server error message; the user is shown no text.
        /// </summary>
        private void OnPhoneNumberUpdateError(IEndpointError errorPayload)
        {
            if (errorPayload.ResponseErrors() != null
                && errorPayload.ResponseErrors().Count > 0)
            {
                if (!string.IsNullOrEmpty(errorPayload.ResponseErrors()[0].errorMessage))
                {
                    Debug.LogError(errorPayload.ResponseErrors()[0].errorMessage);
                }
            }
            FinishUpdatePhoneNumber();
        }

        private void FinishUpdatePhoneNumber()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// When the server says the current password is valid, the update is sent using the texts
        /// still in the fields. Otherwise an error is shown and the fields are kept so the user can
        /// retry.
        /// </summary>
        private void OnPasswordValidated(ValidatePassword p_payload)
        {
            if (p_payload.valid)
            {
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@myAccount:password:update"));
                UpdateAccountPassword(m_currentPasswordTextField.text, m_newPasswordTextField.text);
            }
            else
            {
                SetPasswordErrorText("Current password is Incorrect. Please try again."); 
            }
            FinishOnPasswordValidated();
        }

        /// <summary>
        /// A request failure only hides the indicator; no message is shown.
        /// </summary>
        private void OnPasswordValidatedError(IEndpointError error)
        {
            FinishOnPasswordValidated(); 
        }

        private void FinishOnPasswordValidated()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Digits per market: US 10, CN 11, JP 11, and 13 for any other market. includeDashCount
        /// adds the hyphens of the AppData.Market placeholder, so CN gives 11 + 2 = 13.
        /// </summary>
        private int GetPhoneDigitLimit(MarketInfo info, bool includeDashCount = false)
        {
            int v = 11;
            switch (info)
            {
                case MarketInfo.US:
                    v = 10;
                break;
                case MarketInfo.CN:
                    v = 11;
                break;
                case MarketInfo.JP:
                    v = 11;
                break;
                default:
                    v = 13; //For platform testing purposes
                break;
            }
            if (includeDashCount)
            {
                v += GetPhonePlaceholder().Count(x => x == '-'); 
            }
            return v; 
        }

        /// <summary>
        /// Hint patterns shown in the empty phone field. Each of them has exactly two hyphens.
        /// </summary>
        private string GetPhonePlaceholder()
        {
            string format = string.Empty;
            switch (AppData.Market)
            {
                case MarketInfo.US:
                    format = "XXX-XXX-XXXX";
                    break;
                case MarketInfo.CN:
                    format = "XXX-XXXX-XXXX";
                    break;
                case MarketInfo.JP:
                    format = "XXX-XXXX-XXXX";
                    break;
                default:
                    format =  "XXX-XXX-XXXX";
                    break;
            }
            return format; 
        }

        /// <summary>
        /// Builds a composite format string "{0:pattern}" for string.Format with an Int64, where #
        /// is a digit placeholder and '-' is a literal. With no input it returns the full market
        /// pattern. With input it keeps only the prefix that covers that many digits plus the
        /// hyphens between them, so a partly typed number is not padded out.
        /// </summary>
        private string GetPhoneFormatting(string input = null, bool trimLastDash = false)
        {
            StringBuilder b = new StringBuilder("{0:");
            string format; 
            switch (AppData.Market)
            {
                case MarketInfo.US:
                    format = "###-###-####";
                break;
                case MarketInfo.CN:
                    format = "###-####-####";
                break;
                case MarketInfo.JP:
                    format = "###-####-####";
                break;
                default:
                    format = "###-###-####";
                break;
            }
            if (input != null)
            {
                // Non-digits are removed first so that the length counts digits only.
                input = new string(input.Where(char.IsDigit).ToArray());
                int offset = 0;
                // The bound is inclusive and grows as hyphens are found, so a hyphen right after
                // the last digit is counted. For "189" in CN, i reaches 3, finds '-', the bound
                // rises to 4, and the loop stops with offset 1, which gives "###-".
                for (int i = 0; i <= input.Length + offset; i++)
                {
                    if (i < format.Length && format[i] == '-')
                    {
                        offset++; 
                    }
                }
                // Min caps the prefix at the pattern length; 11 CN digits plus 2 hyphens take all
                // 13 characters.
                b.Append(format.Substring(0, Mathf.Min(input.Length + offset, format.Length)));
                if (trimLastDash && b.ToString().EndsWith("-"))//this should only be applied when the phone number is not the full length
                {
                    b.Remove(b.Length - 1, 1); //remove last dash
                }
            }
            else
            {
                b.Append(format); 
            }
            b.Append("}");
            return b.ToString(); 
        }

        /// <summary>
        /// Fills the labels from the server reply. In CN the phone is formatted only when
        /// CheckPhoneNumber accepts it and is shown raw otherwise. A rejected phone also makes the
        /// phone error label appear, although InitAllInputFields at the end hides it again.
        /// </summary>
        private void OnGetMyAccountInfo(GetMyAccountInfo p_payload)
        {
            if (m_currentEmailText != null)
            {
                m_currentEmailText.text = p_payload.myAccountInfo.email;
                if(MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
                {
                    if (!string.IsNullOrEmpty(p_payload.myAccountInfo.phone))
                    {
                        if (CheckPhoneNumber(p_payload.myAccountInfo.phone, AppData.Market))
                        {
                            m_lastKnownPhone = p_payload.myAccountInfo.phone;
                            // Called without input, so the full pattern is used; an accepted CN
                            // number always has 11 digits.
                            string phoneNumberToDisplay = string.Format(GetPhoneFormatting(), Convert.ToInt64(m_lastKnownPhone));
                            m_currentPhoneNumber.text = phoneNumberToDisplay; 
                        }
                        else
                        {
                            m_currentPhoneNumber.text = p_payload.myAccountInfo.phone;
                        }
                    }
                    else
                        m_currentPhoneNumber.text = string.Empty; 
                }
            }
            else
            {
                Debug.LogError("CurrentEmailText reference not found in MyAccountInfo!");
            }
            InitAllInputFields();
            FinishOnGetMyAccountInfo();
        }

        private void OnGetMyAccountInfoError(IEndpointError error)
        {
            FinishOnGetMyAccountInfo();
        }

        private void FinishOnGetMyAccountInfo()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Collapses the dropdowns, then requests fresh account info so that the email label
        /// updates.
        /// </summary>
        private void OnSetMyAccountEmail(SetMyAccountInfo p_payload)
        {
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@myAccount:email:update"));
            ResetAllChevronStates();
            GetMyAccountInfo();
            FinishOnSetMyAccountInfo();
        }

        /// <summary>
        /// Does nothing for a null outline, so a failed outline lookup in Awake only skips the
        /// tinting.
        /// </summary>
        private void SetOutLine(Image outLine, Color color)
        {
            if (outLine != null)
            {
                outLine.color = color;
            }
        }

        /// <summary>
        /// Only the exact server message "Email not unique to database." is turned into text for
        /// the user; any other message is only logged. The email fields were already cleared by
        /// UpdateAccountEmail.
        /// </summary>
        private void OnSetEmailError(IEndpointError errorPayload)
        {
            if (errorPayload.ResponseErrors() != null 
                && errorPayload.ResponseErrors().Count > 0)
            {
                if (!string.IsNullOrEmpty(errorPayload.ResponseErrors()[0].errorMessage))
                {
                    Debug.LogError(errorPayload.ResponseErrors()[0].errorMessage);
                    switch (errorPayload.ResponseErrors()[0].errorMessage)
                    {
                        case "Email not unique to database.":
                            SetEmailErrorText("Email already in use.");
                            break;
                        default:
                            break;
                    }
                }
            }
            FinishOnSetMyAccountInfo();
        }

        private void FinishOnSetMyAccountInfo()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Shows the confirmation on the password error label through SetPasswordErrorText, which
        /// also tints the current-password outline with m_errorColor.
        /// </summary>
        private void OnAccountPasswordUpdated(UpdateAccountPassword p_payload)
        {
            SetPasswordErrorText("Password updated");
            ResetAllChevronStates();
            FinishOnAccountPasswordUpdated();
        }

        /// <summary>
        /// Logs the first server message only.
        /// </summary>
        private void OnAccountPasswordUpdatedError(IEndpointError errorPayload)
        {
            if (errorPayload.ResponseErrors() != null
                && errorPayload.ResponseErrors().Count > 0)
            {
                if (!string.IsNullOrEmpty(errorPayload.ResponseErrors()[0].errorMessage))
                {
                    Debug.LogError(errorPayload.ResponseErrors()[0].errorMessage);
                }
            }
            FinishOnAccountPasswordUpdated();
        }

        private void FinishOnAccountPasswordUpdated()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Checks password
        /// </summary>
        /// <param name="p_oldPassword">Old password</param>
        /// <param name="p_newPassword">New password</param>
        /// <param name="p_confirmPassword">Confirm new password</param>
        /// <returns></returns>
        private bool CheckPassword(string p_oldPassword, string p_newPassword, string p_confirmPassword)
        {
            // Checks run in this order: current, new and confirm are all present; new equals
            // confirm; new has at least 5 characters; new has at least one non-digit. The first
            // rule that fails sets its message and returns false. "12345" fails the letters rule,
            // "abcd" fails the length rule, and "abc12" passes. Any non-digit counts, so "ab!!!"
            // also passes.
            if (!string.IsNullOrEmpty(p_oldPassword))
            {
                if (!string.IsNullOrEmpty(p_newPassword))
                {
                    if (!string.IsNullOrEmpty(p_confirmPassword))
                    {
                        if (p_newPassword == p_confirmPassword)
                        {
                            if (p_newPassword.Length >= 5)
                            {
                                foreach (char c in p_newPassword)
                                {
                                    if (!Char.IsDigit(c))
                                    {
                                        return true;
                                    }
                                }
                                SetPasswordErrorText("Your password needs to include letters.");
                                return false;
                            }
                            else
                            {
                                SetPasswordErrorText("Please create a password that is 5 or more characters long.");
                                return false;
                            }
                        }
                        else
                        {
                            // The CN market gets different wording for a mismatch.
                            if(MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
                            {
                                SetPasswordErrorText("Please try re-entering your new password.");
                            }
                            else
                            {
                                SetPasswordErrorText("New passwords do not match. Please try again.");
                            }
                            return false;
                        }
                    }
                    else
                    {
                        SetPasswordErrorText("Please confirm your new password.");
                        return false;
                    }
                }
                else
                {
                    SetPasswordErrorText("Please enter your new password.");
                    return false;
                }
            }
            else
            {
                SetPasswordErrorText("Please enter your password.");
                return false;
            }
        }

        /// <summary>
        /// Checks email
        /// </summary>
        /// <param name="p_email">Email</param>
        /// <param name="p_confirmEmail">Confirm email</param>
        /// <returns></returns>
        private bool CheckEmail(string p_email, string p_confirmEmail)
        {
            // Check if the strings match
            if (!string.IsNullOrEmpty(p_email))
            {
                // The match is exact and case-sensitive, whereas the regex below ignores case.
                if (!string.IsNullOrEmpty(p_confirmEmail)
                    && p_email == p_confirmEmail)
                {
                    string regexConstant = "^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|" 
                        + "([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)*)(?<!\\.)" 
                        + "@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$";
                    Regex regex = new Regex(regexConstant, RegexOptions.IgnoreCase);

                    if (regex.IsMatch(p_email))
                    {
                        return true;
                    }
                    else
                    {
                        SetEmailErrorText("Please enter a valid email address.");
                        return false;
                    }
                }
                else
                {
                    SetEmailErrorText("This email address does not match.");
                    return false;
                }
            }
            else
            {
                SetEmailErrorText("Please enter your email address.");
                return false;
            }
        }

        /// <summary>
        /// Checks phone number
        /// </summary>
        /// <param name="p_phoneNumber">Phone number</param>
        /// <returns></returns>
        private bool CheckPhoneNumber(string p_phoneNumber, MarketInfo info)
        {
            // Separators are dropped before matching, so only the digits are compared against the
            // pattern and against GetPhoneDigitLimit.
            p_phoneNumber = new string(p_phoneNumber.Where(x => Char.IsDigit(x)).ToArray());
            bool isValid = true;
            string regexConstant = string.Empty;
            switch (info)
            {
                case MarketInfo.US:
                    regexConstant = "^([0-9]( |-)?)?(\\(?[0-9]{3}\\)?|[0-9]{3})( |-)?([0-9]{3}( |-)?[0-9]{4}|[a-zA-Z0-9]{7})$";
                    break;
                case MarketInfo.CN:
                    // CN mainland numbers must start with one of the listed three-digit prefixes
                    // and be followed by eight digits. If that test fails, the pattern is swapped
                    // for the 852 one, and the shared check below decides. "85260000004" fails the
                    // first test but matches 852, then 6, then seven digits, 11 digits in all.
                    regexConstant = "^(13[0-9]|14[57]|15[012356789]|17[0678]|18[0-9])[0-9]{8}$";
                    isValid = (Regex.Match(p_phoneNumber, regexConstant).Success
                        && p_phoneNumber.Length == GetPhoneDigitLimit(info));
                    if (!isValid)
                    {
                        regexConstant = "^(852)[569]{1}[0-9]{7}$";
                    }
                    break;
                case MarketInfo.JP:
                    regexConstant = "^0[2346789]0[0-9]{8}$";
                    break;
                default:
                    break;
            }
            // Uses whichever pattern regexConstant now holds. For a default market the pattern is
            // empty and matches any string, so only the 13-digit length decides. For US, the
            // stripped input must have exactly 10 digits.
            isValid = (Regex.Match(p_phoneNumber, regexConstant).Success
                        && p_phoneNumber.Length == GetPhoneDigitLimit(info));
            if (!isValid)
            {
                // The label is shown on every failure, including calls from OnGetMyAccountInfo and
                // PhoneUnitTests, not only from Done.
                SetPhoneNumberErrorText("Please enter a valid phone number.");
            }
            return isValid;
        }

        #region Error Text
        /// <summary>
        /// Sets password error text
        /// </summary>
        /// <param name="p_text">Password message</param>
        private void SetPasswordErrorText(string p_text)
        {
            // Tints the outline, shows the message and, when the dashboard language is not en_US,
            // asks the label's TextToTranslate_ParentDashboard, if it has one, to
            // RefreshDumpKeyAndTranslate. Callers always pass English text.
            SetOutLine(m_currentPasswordOutline, m_errorColor);
            m_passwordErrorText.gameObject.SetActive(true);
            m_passwordErrorText.text = p_text;

            if (TranslationManager.instance.currentLanguage_parent_dashboard != Language.en_US)
            {
                //this didn't get set so force it
                TextToTranslate_ParentDashboard ttt = m_passwordErrorText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                if (ttt != null)
                {
                    ttt.RefreshDumpKeyAndTranslate();
                }
            }
        }

        /// <summary>
        /// Sets email error text
        /// </summary>
        /// <param name="p_text">Email message</param>
        private void SetEmailErrorText(string p_text)
        {
            // Same steps as SetPasswordErrorText, applied to the email label and the new-email
            // outline.
            SetOutLine(m_newEmailOutline, m_errorColor);
            m_emailErrorText.gameObject.SetActive(true);
            m_emailErrorText.text = p_text;
   
            if (TranslationManager.instance.currentLanguage_parent_dashboard != Language.en_US)
            {
                //this didn't get set so force it
                TextToTranslate_ParentDashboard ttt = m_emailErrorText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                if (ttt != null)
                {
                    ttt.RefreshDumpKeyAndTranslate();
                }
            }
        }

        /// <summary>
        /// Message will stay static, but I provided this function in case the text needed to change
        /// </summary>
        /// <param name="p_text">Phone number message</param>
        private void SetPhoneNumberErrorText(string p_text)
        {
            // Unlike the email and password versions, this changes no outline.
            m_phoneNumberErrorText.gameObject.SetActive(true);
            m_phoneNumberErrorText.text = p_text;
            if(TranslationManager.instance.currentLanguage_parent_dashboard != Language.en_US)
            {
                //this didn't get set so force it
                TextToTranslate_ParentDashboard ttt = m_phoneNumberErrorText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                if (ttt != null)
                {
                    ttt.RefreshDumpKeyAndTranslate();
                }
            }
        }
        #endregion Error Text

        /// <summary>
        /// Init all input fields
        /// </summary>
        private void InitAllInputFields()
        {
            // Runs from Awake, the chevron clicks, navigation, Cancel and the account info reply;
            // it restores colors, empties every input and resets both outlines.
            ResetColorStates();
            CleanPhoneNumberField();
            CleanPasswordFields();
            CleanEmailFields();
            SetOutLine(m_newEmailOutline, m_normalColor);
            SetOutLine(m_currentPasswordOutline, m_normalColor);
        }
        
        /// <summary>
        /// Clean phone number field
        /// </summary>
        private void CleanPhoneNumberField()
        {
            // CN only, since the phone field and placeholder exist only there. The placeholder
            // text is restored and re-enabled.
            if(MarketAndLanguage.GetMarketInfo() == MarketInfo.CN)
            {
                // Reads the phone from the cached model rather than from the server.
                m_lastKnownPhone = UserDataManager.instance.MasterUserData.GetMyAccountInfoData.myAccountInfo.phone;
                m_newPhoneNumberTextField.text = string.Empty;
                m_phoneNumberErrorText.text = string.Empty;
                m_formattedText.text = string.Empty;
                Text placeholder = m_newPhoneNumberTextField.placeholder.GetComponent<Text>();
                placeholder.text = GetPhonePlaceholder();
                placeholder.enabled = true; 
                m_phoneNumberErrorText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clean password fields
        /// </summary>
        private void CleanPasswordFields()
        {
            // Empties all three password fields, hides the error label and resets the outline.
            m_currentPasswordTextField.text = string.Empty;
            m_newPasswordTextField.text = string.Empty;
            m_confirmPasswordTextField.text = string.Empty;
            m_passwordErrorText.text = string.Empty;
            m_passwordErrorText.gameObject.SetActive(false);

            SetOutLine(m_currentPasswordOutline, m_normalColor);
        }

        /// <summary>
        /// Clean email fields
        /// </summary>
        private void CleanEmailFields()
        {
            // Empties both email fields, hides the error label and resets the outline.
            m_newEmailTextField.text = string.Empty;
            m_confirmEmailTextField.text = string.Empty;
            m_emailErrorText.text = string.Empty;
            m_emailErrorText.gameObject.SetActive(false);

            SetOutLine(m_newEmailOutline, m_normalColor);
        }

        /// <summary>
        /// Searches this object and every descendant, including inactive ones, in hierarchy order.
        /// The first object whose name matches wins, and its GetComponent result is returned even
        /// when it has no T. The warning and default(T) apply only when no name matches at all.
        /// </summary>
        public T GetComponentByName<T>(string p_objectName)
        {
            Transform[] objectsWithComponent = GetComponentsInChildren<Transform>(true);
            foreach (Transform t in objectsWithComponent)
            {
                if (t.name == p_objectName)
                {
                    return t.GetComponent<T>();
                }
            }
            Debug.LogWarning("No object name " + p_objectName + " was found in " + transform.name);

            return default(T);
        }

        /// <summary>
        /// For each child named in m_childActions, adds that handler to OnTapAction and registers
        /// every ToggleDropdownAnimatorController on the child under the child's name. A second
        /// controller under the same name is logged and ignored, so the first one stays.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            if (m_childActions.TryGetValue(child.name, out action))
            {
                Debug.Log("Setting up handler to button " + child.name);
                pointerEventHandler.OnTapAction += action;
                ToggleDropdownAnimatorController[] tddc = child.GetComponents<ToggleDropdownAnimatorController>();
                if (tddc != null
                    && tddc.Length > 0)
                {
                    foreach (ToggleDropdownAnimatorController c in tddc)
                    {
                        if (!m_dropDowns.ContainsKey(c.gameObject.name))
                        {
                            m_dropDowns.Add(c.gameObject.name, c);
                        }
                        else
                        {
                            Debug.LogError("Duplicate ToggleDropdownAnimatorController entry in m_dropDowns: ParentSettingsUserProfilePage");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "_" acts like NONE: it closes and unlocks every dropdown and then hides Done and Cancel.
        /// </summary>
        private void ResetAllChevronStates()
        {
            DisableOtherDropdowns("_");
            ShowHideButtons(false);
        }

        /// <summary>
        /// Done and Cancel are always shown or hidden together.
        /// </summary>
        private void ShowHideButtons(bool val)
        {
            m_doneButton.gameObject.SetActive(val);
            m_cancelButton.gameObject.SetActive(val);
        }

        /// <summary>
        /// Expects a PointerEventHandler and a Button on the dropdown's own object. Turning both
        /// off stops taps from reaching the handler and greys the button.
        /// </summary>
        private void SetDropdownGroupEnabledState(ToggleDropdownAnimatorController p_tddc, bool val)
        {
            //Enable/disable listeners
            p_tddc.GetComponent<PointerEventHandler>().enabled = val;
            //Enable/disable buttons
            p_tddc.GetComponent<Button>().interactable = val;
        }

        /// <summary>
        /// Acts only while the page is showing. It clears the inputs without sending the back
        /// signal again.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                OnBackButtonClicked(false);
            }
        }

        /// <summary>
        /// Logs a page view only when the LoadPageSC names "MyAccountInfo".
        /// </summary>
        public void HandleSC(LoadPageSC command)
        {
            if (command.m_page == "MyAccountInfo")
            {
                ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(
                    "native member::native parents::native my account::native account information",
                    "native member::native parents",
                    "native member::native parents::native my account::native account information",
                    false, null, null, false);
                AnalyticsReceiver.instance.LogEvent(viewEvent);
            }
        }
    }
}
