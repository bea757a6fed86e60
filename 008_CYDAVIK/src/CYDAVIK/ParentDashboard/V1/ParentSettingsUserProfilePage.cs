/*
 * Lets a parent edit one profile's first name, birth month and year, and gender through three
 * dropdowns, and delete that profile after a confirmation popup. Taps on named children are routed
 * through _childActions. Their dropdown controllers are registered in _dropDowns, and the picker,
 * toggle group and labels they hold are cached in fields. Opening one dropdown or closing them all
 * goes through DisableOtherDropdowns, which saves the field opened last (_selectedField) and then
 * reloads every control from the stored user settings, so the save must come before the reload.
 * UpdateAPI sends only changed values, and those changes are gathered in _analyticsKVP for one
 * profile-changed event when the page is left or the app quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.StudentHomepage.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsUserProfilePage : GroupedPage
    {
        /// <summary>
        /// Values start at 1 so a stored dobMonth of 1–12 casts straight to its name, e.g. 3
        /// becomes "March". These names are also the item names looked up in the picker's month
        /// column, and a value outside 1–12 turns into its digits, e.g. "0".
        /// </summary>
        enum Months
        {
            January = 1,
            February,
            March,
            April,
            May,
            June,
            July,
            August,
            September,
            October,
            November,
            December
        };

        /// <summary>
        /// Records which dropdown was opened last. SaveInputData and UpdateAPI write only that
        /// field, and None, the starting value, writes nothing except a pending gender.
        /// </summary>
        enum SelectedField
        {
            Name,
            Birthday,
            Gender,
            None
        }
        #region Constants
        /// <summary>
        /// Endpoint names passed to WebServicesWrapper: the first switches the active user after
        /// the current one is deleted, the second returns the family members used to show the
        /// delete button and to pick a replacement user.
        /// </summary>
        private const string CHANGE_USER_ENDPOINT = "user_change";
        private const string GET_FAMILY_ENDPOINT = "user_get_family_info";
        /// <summary>
        /// These three names are keys of both _childActions and _dropDowns, and they are also the
        /// GameObject names matched in SetupDataScripts, so renaming a child in the scene needs the
        /// same change here.
        /// </summary>
        private const string _firstNameButton = "FirstNameButton";
        private const string _birthdayButton = "BirthdayButton";
        private const string _genderButton = "GenderButton";
        /// <summary>
        /// The display text is found under the dropdown's own transform and the input field under
        /// its animator object; the delete and gender-label paths are searched from the page root.
        /// </summary>
        private const string _displayTextPath = "UserInput/Text";
        private const string _nameInputFieldPath = "Container/Button/TextboxEditPanel/TextBoxEdit";
        private const string _deleteProfilePath = "Content/UIPanel/Footer_button/DeleteProfile";
        private const string _genderBoyPath = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/Gender/Boy/Container/Button/RadioButton/Container/BoyToggle/Label";
        private const string _genderGirlPath = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/Gender/Girl/Container/Button/RadioButton/Container/GirlToggle/Label";
        /// <summary>
        /// No dropdown is registered under this key, so passing it makes DisableOtherDropdowns
        /// deactivate every dropdown. Because it is non-empty, it takes the DeActivate branch, not
        /// the DrawerIdle one.
        /// </summary>
        private const string _closeAll = "_";
        /// <summary>
        /// Applied as the input field's characterLimit each time data is reloaded.
        /// </summary>
        private const int _nameMaxChar = 14;

        #region AppConstants
        /// <summary>
        /// Key into the GetAssets payload's asset map for this page's audio entries.
        /// </summary>
        private const string _assetsKey = "ParentsHome";
        #endregion
        #endregion
        #region Variables
        /// <summary>
        /// Filled by SetupPointerEventHandler, keyed by child GameObject name, with one controller
        /// per name. The three properties below return null until the matching child is registered.
        /// </summary>
        private readonly Dictionary<string, ToggleDropdownAnimatorController> _dropDowns = new Dictionary<string, ToggleDropdownAnimatorController>();

        ToggleDropdownAnimatorController GenderToggle
        {
            get
            {
                _dropDowns.TryGetValue(_genderButton, out var retVal);
                return retVal;
            }
        }
        ToggleDropdownAnimatorController BirthdayToggle
        {
            get
            {
                _dropDowns.TryGetValue(_birthdayButton, out var retVal);
                return retVal;
            }
        }
        ToggleDropdownAnimatorController NameToggle
        {
            get
            {
                _dropDowns.TryGetValue(_firstNameButton, out var retVal);
                return retVal;
            }
        }
        /// <summary>
        /// OnDeleteProfile picks the tablet or phone popup from the device type.
        /// </summary>
        private const string CONFIRMATION_POPUP_TABLET_PREFAB_NAME = "Settings_ConfimationAllUsers_Tablet";
        private const string CONFIRMATION_POPUP_PHONE_PREFAB_NAME = "Settings_ConfimationAllUsers_Phone";
        private readonly string TEXT_DELETE_PROFILE_TITLE = "Delete Profile";

        private readonly string TEXT_DELETE_PROFILE =
            "Are you sure you want to delete this child's profile?";
        
        private Transform _deleteProfileButton;
        /// <summary>
        /// Set when a dropdown is opened and not reset when dropdowns close, so later closes save
        /// the same field again; only values that differ from the stored ones are sent.
        /// </summary>
        SelectedField _selectedField = SelectedField.None;
        private Text _nameSelectionText;
        private InputField _nameInputField;
        private TextMeshProUGUI _birthdaySelectionText;
        private TextMeshProUGUI _genderSelectionText;
        private SmallRowCellPicker _birthdayPicker;
        private ToggleGroupController _genderToggleGroup;
        /// <summary>
        /// Holds "M" or "F" once data has loaded. Toggle taps change it, and UpdateAPI sends it.
        /// </summary>
        private string _currentSelectedGender = string.Empty;
        /// <summary>
        /// Maps child GameObject names to tap handlers. Only children listed here get a handler and
        /// have their dropdown controllers registered.
        /// </summary>
        private Dictionary<string, Action> _childActions;
        MasterUserDataManager mudm;
        /// <summary>
        /// Set when the stored gender is missing or not M/F, so the default "F" is sent on the next
        /// save even if the gender field was never opened. It is cleared once that value is sent.
        /// </summary>
        private bool _updateGenderAPI = false;
        /// <summary>
        /// Maps changed field names to their new values. It is cleared on enable and, when not
        /// empty, logged as one event on leaving the page or on quit.
        /// </summary>
        Dictionary<string, string> _analyticsKVP = new Dictionary<string, string>();
        private TextToTranslate_ParentDashboard _translationScript;

        private Dictionary<string, string> _audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// The last family list from user_get_family_info. SwitchCurrentUser picks the replacement
        /// user from it, and it stays null when the request was never made.
        /// </summary>
        private GetFamilyPayload _getFamilyPayload;
        #endregion

        /// <summary>
        /// Builds the tap routing used by SetupPointerEventHandler, caches the master user data
        /// used for deletion, and relabels the gender options for parent profiles.
        /// </summary>
        protected override void Awake()
        {
            _analyticsKVP = new Dictionary<string, string>();
            base.Awake();
            _childActions = new Dictionary<string, Action>
            {
                { "DeleteProfileButton", OnDeleteProfile},
                { "BackButton", OnBackPressedEvent},
                {_firstNameButton, OnFirstNameButton},
                {_birthdayButton, OnBirthdayButton},
                {_genderButton, OnGenderButton}
            };
            _deleteProfileButton = transform.Find(_deleteProfilePath);
            
            
            mudm = UserDataManager.instance.MasterUserData;
            // Parent profiles show Male and Female, matching the labels GetGenderString returns
            // for parents. Each label is retranslated after its text changes.
            if (UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.isParent)
            {
                var genderBoyObject = transform.Find(_genderBoyPath);
                if (genderBoyObject != null)
                {
                    var boyText = genderBoyObject.GetComponent<TextMeshProUGUI>();
                    boyText.text = "Male";
                    boyText.gameObject.GetComponent<TextToTranslate_ParentDashboard>().RefreshDumpKeyAndTranslate();
                }
                var genderGirlObject = transform.Find(_genderGirlPath);
                if (genderGirlObject != null)
                {
                    var girlText = genderGirlObject.GetComponent<TextMeshProUGUI>();
                    girlText.text = "Female";
                    girlText.gameObject.GetComponent<TextToTranslate_ParentDashboard>().RefreshDumpKeyAndTranslate();
                }
            }
        }
        /// <summary>
        /// Each enable closes the dropdowns, reloads data and starts a fresh analytics set. The
        /// pageview is logged only while the page is showing.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Registered here and removed in OnDisable, so the handler stays attached only while
            // the page is enabled.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            // Closing all dropdowns also saves the last selected field and reloads the controls;
            // InitDataFromAPI then runs a second time right after.
            DisableOtherDropdowns(_closeAll);
            InitDataFromAPI();
            // Cleared after the close above, so the analytics set starts empty for this showing,
            // including anything that close recorded.
            _analyticsKVP.Clear();

            if (IsShowing)
            {
                Debug.LogError("LOADING PAGE: ");
                SendPageviewAnalytics();
            }
        }
        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnDisable();
        }
        /// <summary>
        /// Chinese and Japanese put the year first, with a localized "Year" word between year and
        /// month. Every other language gets "month year", e.g. "March 2015", and the month column
        /// is moved to the left.
        /// </summary>
        private void SetFormattedDate(string month, string year)
        {
            bool isEuropeanText = true;
            switch (TranslationManager.instance.currentLanguage_parent_dashboard)
            {
                case Language.zh_CN:
                    isEuropeanText = false;
                    break;
                case Language.ja_JP:
                    isEuropeanText = false;
                    break;
            }
            
        
            if (isEuropeanText)
            {
                _birthdayPicker.SetColumnOneToLeft();
                _birthdaySelectionText.text = month + " " + year;
            }
            else
            {
                
                var attribute = new TranslationAttribute(key: "Year", segment: "Parent Dashboard");
                _birthdaySelectionText.text = year + " " + TranslationInterpreter.instance.LocalizeAttribute(attribute) + " " + month;
            }
        }
        /// <summary>
        /// Polls one frame at a time until the month column holds an item named with the English
        /// month, so the translated label can be read from it.
        /// </summary>
        private IEnumerator SetDateTextCoroutine(string year)
        {
            var month = ((Months)UserDataManager.instance.CurrentMasterUserSettings.dobMonth).ToString();
            GameObject item = null;
            // wait for upto here before translation can process
            while (item == null)
            {
                item = _birthdayPicker.GetPickerScrollRect(1).GetItemByName(month);
                yield return null;
            }
            month = GetTranslatedBirthMonth;
            SetFormattedDate(month, year);
        }
        /// <summary>
        /// Reloads every control from CurrentMasterUserSettings and requests family data. Each part
        /// is skipped while its control is still null, since SetupDataScripts fills those fields.
        /// </summary>
        private void InitDataFromAPI()
        {
            CheckDeleteProfileButtonConditions();

            //Birthday
            if (_birthdayPicker != null)
            {
                // The year column is extended to the current year before the columns are built and
                // the stored values selected.
                AddToCurrentYears();
                _birthdayPicker.InitColumns();
                var month = GetBirthMonth;
                // GetBirthMonth and GetBirthYear return null only when there are no current
                // settings, and the fallback is then July 1987.
                if (month == null)
                {
                    month = "July";
                }
                var year = GetBirthYear;
                if (year==null)
                {
                    year = "1987";
                }
                SetBirthday(month, year);

                StartCoroutine(SetDateTextCoroutine(year));
            }

            //Gender
            if (_genderToggleGroup != null)
            {
                // Also sets _currentSelectedGender, and for an unknown value flags a pending
                // gender update.
                SetToggleGender(UserDataManager.instance.CurrentMasterUserSettings.gender);
                if (_genderSelectionText != null)
                {
                    _genderSelectionText.text = GetGenderString();
                    _translationScript.RefreshDumpKeyAndTranslate();
                }
            }

            //Name
            if (_nameInputField != null)
            {
                // Overwrites any typed text with the stored name. The save in
                // DisableOtherDropdowns runs before this reload, so an accepted edit is already
                // stored by then.
                _nameInputField.text = UserDataManager.instance.CurrentMasterUserSettings.firstName;
                _nameInputField.characterLimit = _nameMaxChar;
            }
            if (_nameSelectionText != null)
            {
                _nameSelectionText.text = UserDataManager.instance.CurrentMasterUserSettings.firstName;
                //Added ... if name is too long
                _nameSelectionText.text = TruncateText.WithElipsis(_nameSelectionText);
            }
        }

        /// <summary>
        /// Returns null without current settings; otherwise returns the stored year as digits.
        /// </summary>
        private string GetBirthYear
        {
            get
            {
                string birthYear = null;
                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    birthYear = UserDataManager.instance.CurrentMasterUserSettings.dobYear.ToString();
                }
                return birthYear;
            }
        }
        private string GetBirthMonth
        {
            get
            {
                string birthMonth = null;
                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    birthMonth = ((Months)UserDataManager.instance.CurrentMasterUserSettings.dobMonth).ToString();
                }
                return birthMonth;
            }
        }
        /// <summary>
        /// Finds the month-column item by its English enum name and returns the text of its Text
        /// label, which is what the picker shows. Returns null if the settings, the item or the
        /// label is missing.
        /// </summary>
        private string GetTranslatedBirthMonth
        {
            get
            {
                string translatedString = null;
                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    var month = ((Months)UserDataManager.instance.CurrentMasterUserSettings.dobMonth).ToString();
                    var item = _birthdayPicker.GetPickerScrollRect(1).GetItemByName(month);
                    if (item != null)
                    {
                        var t = item.GetComponent<Text>();
                        if (t != null)
                        {
                            translatedString = t.text;
                        }
                    }
                }
                return translatedString;
            }
        }
        /// <summary>
        /// Only children named in _childActions get a tap handler. Each
        /// ToggleDropdownAnimatorController on such a child is registered under the child's name,
        /// so only the first is kept and wired by SetupDataScripts, and any later ones are logged
        /// as duplicates.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (_childActions.TryGetValue(child.name, out var action))
            {
                pointerEventHandler.OnTapAction += action;

                var tddc = child.GetComponents<ToggleDropdownAnimatorController>();
                if (tddc != null && tddc.Length > 0)
                {
                    foreach (var t in tddc)
                    {
                        if (!_dropDowns.ContainsKey(child.name))
                        {
                            _dropDowns.Add(child.name, t);
                            SetupDataScripts(t);
                        }
                        else
                        {
                            Debug.LogError("Duplicate ToggleDropdownAnimatorController entry in _dropDowns: ParentSettingsUserProfilePage");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the dropdown by its GameObject name, caches its UI references and subscribes to
        /// its change events. Name and birthday find their inputs under the animator object; gender
        /// uses a ToggleGroupController on the dropdown itself.
        /// </summary>
        private void SetupDataScripts(ToggleDropdownAnimatorController tddc)
        {
            switch (tddc.gameObject.name)
            {
                case _firstNameButton:
                    var t = tddc.transform.Find(_displayTextPath);
                    if (t != null)
                    {
                        _nameSelectionText = t.GetComponent<Text>();
                    }

                    t = tddc.AnimatorGameObject.transform.Find(_nameInputFieldPath);
                    _nameInputField = t.GetComponent<InputField>();
                    break;
                case _birthdayButton:
                    _birthdayPicker = tddc.AnimatorGameObject.GetComponent<SmallRowCellPicker>();
                    _birthdayPicker.OnValuesChanged += OnBirthdayUpdated;
                    _birthdaySelectionText = tddc.transform.Find(_displayTextPath).GetComponent<TextMeshProUGUI>();
                    break;
                case _genderButton:
                    _genderToggleGroup = tddc.gameObject.GetComponent<ToggleGroupController>();
                    t = tddc.transform.Find(_displayTextPath);
                    if (t != null)
                    {
                        _genderSelectionText = t.GetComponent<TextMeshProUGUI>();
                        _translationScript = _genderSelectionText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                    }
                    _genderToggleGroup.OnChange += OnGenderToggleClicked;
                    break;
            }
        }

        /// <summary>
        /// Hides the progress indicator whether or not the asset list arrived; a null map is only
        /// logged.
        /// </summary>
        private void PreloadAudioButtons()
        {
            //End progress indicator
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
            }
        }
        /// <summary>
        /// Takes this page's entries from the GetAssets payload, or logs when the payload is
        /// missing. In both cases loading ends through PreloadAudioButtons.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                var payload = data.m_payload;
                _audioAssets = payload.m_assets[_assetsKey];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + _assetsKey);
            }
            PreloadAudioButtons();
        }

        /// <summary>
        /// Logs the click and loads the confirmation popup in its tablet or phone form. Deletion
        /// waits for the popup's confirm callback.
        /// </summary>
        private void OnDeleteProfile()
        {
            AnalyticsReceiver.instance.LogClickEvent("native member::native parents::native settings::native general profile - delete profile", null,
                null);
            if (QualityManager.GetDeviceType() == HandheldType.TABLET)
            {
                BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_TABLET_PREFAB_NAME,OnDeleteProfileConfirmationPopupInstantiated, null, this, false,false);
            }
            else
            {
                BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_PHONE_PREFAB_NAME, OnDeleteProfileConfirmationPopupInstantiated, null, this, false,false);
            }
        }
        /// <summary>
        /// Hooks the confirm button to OnDeleteProfileButtonConfirmed and fills in the English
        /// title and message. The view event is logged only when the popup has the expected script.
        /// </summary>
        private void OnDeleteProfileConfirmationPopupInstantiated(bool isSuccess,UnityEngine.GameObject obj,AssetBundleRequest info)
        {
           
            Debug.LogError("OnDeleteProfileConfirmationPopupInstantiated");
            ParentSettingAllUserConfirmationPopup script = obj.GetComponent<ParentSettingAllUserConfirmationPopup>();
            if (script != null)
            {
                script.ConfirmButtonCallback = OnDeleteProfileButtonConfirmed;
                script.SetTitle(TEXT_DELETE_PROFILE_TITLE);
                script.SetContentText(TEXT_DELETE_PROFILE);

                var viewEvent = new ViewAnalyticsEvent("native member::native parents::native settings::native general profile - delete profile confirmation popup",
                    "native member::native parents","native member::native parents::native settings::native general profile - delete profile confirmation popup");
                AnalyticsReceiver.instance.LogEvent(viewEvent);
            }
        }
        /// <summary>
        /// Deletes the profile whose settings are current, but only for an account that is not an
        /// all-users account and that has a target child set; otherwise confirming does nothing.
        /// </summary>
        private void OnDeleteProfileButtonConfirmed()
        {
            Debug.LogError("OnDeleteProfileButtonConfirmed");
            if (!UserDataManager.instance.IsAllUsersAccount())
            {
                if (UserDataManager.instance.TargetChildSet)
                {
                    Debug.LogError("OnDeleteProfileButtonConfirmed " + UserDataManager.instance.CurrentMasterUserSettings.memberID);
                    mudm.DeleteChild(UserDataManager.instance.CurrentMasterUserSettings.memberID, OnDeleteChildSuccess, OnDeleteChildError);
                    AnalyticsReceiver.instance.LogClickEvent("native member::native parents::native settings::native general profile - delete profile yes",
                        null, null);
                }
            }
        }
        /// <summary>
        /// If the deleted profile was the active user, switches away from it first, then reloads
        /// the page and navigates to child selection.
        /// </summary>
        private void OnDeleteChildSuccess(DeleteChild payload)
        {
            Debug.Log("OnDeleteChildSuccess | Payload contents: " + payload.ToString());
            CheckCurrentUser();
            InitDataFromAPI();
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentSelectChildPage"));
        }
        /// <summary>
        /// A failed delete is only logged, and the user is still sent to child selection.
        /// </summary>
        private void OnDeleteChildError(IEndpointError error)
        {
            Debug.Log("OnDeleteChildError | error contents: " + error.ToString());
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentSelectChildPage"));
        }

        /// <summary>
        /// Sends a user_change request for each family member that is neither the active user nor
        /// the account master, so several requests go out when several members qualify. The
        /// arguments are a JSON array of the member id and an empty string, e.g. ["42",""]. This
        /// runs only when the deleted profile is the active user, so the same check drops the
        /// deleted member from the family list fetched before deletion.
        /// </summary>
        private void SwitchCurrentUser()
        {
            if (_getFamilyPayload != null)
            {
                if (_getFamilyPayload.m_member_info != null)
                {
                    foreach (var member in _getFamilyPayload.m_member_info)
                    {
                        if (member.m_id != UserDataManager.instance.GetCurrentUser().m_id
                            && member.m_id != UserDataManager.instance.GetAccountMasterID())
                        {
                            string savedUserName = string.Empty;
                            var keyValues = new Dictionary<string, string>();
                            keyValues.Add(ARGUMENTS, "[" + "\"" + member.m_id + "\"" + "," + "\"" + savedUserName + "\"" + "]");
                            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<CYDAVIK.DalneTia.Models.UserDataPayload.UserDataModel>>(
                                CHANGE_USER_ENDPOINT, keyValues, OnChangeUser, null, null, (int)RequestTypes.RAPID_RESPONSE);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Compares the deleted profile's memberID with the active user's id; only a match needs a
        /// switch.
        /// </summary>
        private void CheckCurrentUser()
        {
            if (UserDataManager.instance.CurrentMasterUserSettings.memberID == UserDataManager.instance.GetCurrentUser().m_id)
            {
                Debug.LogError("Delete current user");
                SwitchCurrentUser();
            }
            else
            {
                Debug.LogError("Delete none current user");
            }
        }
        /// <summary>
        /// LastSessionControl is told about the change before the result is checked. On success
        /// with user info, the data model is replaced, the homepage is flagged as changing user and
        /// the shell is rebuilt.
        /// </summary>
        private void OnChangeUser(CYDAVIKWebServicesResponse<CYDAVIK.DalneTia.Models.UserDataPayload.UserDataModel> p_type)
        {
            LastSessionControl.instance.ChangeUser();
            if (p_type.m_success)
            {
                if (p_type.m_payload != null && p_type.m_payload.m_userInfo != null)
                {
                    UserDataManager.instance.UpdateUserDataModel(p_type.m_payload, null);
                    if (StudentHomepageControl.instance != null)
                    {
                        StudentHomepageControl.instance.m_changingUser = true;
                    }
                    Shell.instance.Regenerate();
                }
                else
                {
                    Debug.LogError("Change user fail payload is null");
                }
            }
            else
            {
                Debug.LogError("Change User fail");
            }
        }
        private void OnBackPressedEvent()
        {
            OnBackPressed();
        }

        /// <summary>
        /// Closing the dropdowns saves pending input before analytics are logged, so the saved
        /// change is part of the event. fireEvent is false when called from HandleSC, which is
        /// already reacting to NativeBackButtonPressedSC and would otherwise raise the same signal
        /// it is handling.
        /// </summary>
        private void OnBackPressed(bool fireEvent = true, bool sendAnalytics = false)
        {
            DisableOtherDropdowns(_closeAll);
            // send analytics
            if (sendAnalytics)
            {
                if (_analyticsKVP.Keys.Count > 0)
                {
                    AnalyticsReceiver.instance.LogEvent(
                        new CustomAnalyticsEvent("@familySettings:profileChanged:" + UserDataManager.instance.SelectedIsParentAsString, _analyticsKVP));
                }
            }

            if (fireEvent)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }
        /// <summary>
        /// Unity calls this on quit; a non-empty set of changes is logged the same way as when
        /// leaving the page.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (_analyticsKVP.Keys.Count > 0)
            {
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:profileChanged:" + UserDataManager.instance.SelectedIsParentAsString, _analyticsKVP));
            }
        }

        /// <summary>
        /// Navigates straight to the dashboard home without closing or saving the dropdowns.
        /// </summary>
        public void OnHomeButton()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashHome"));
        }
        /// <summary>
        /// Order matters here: DisableOtherDropdowns saves using the previous _selectedField before
        /// the field switches to Name, so going from birthday to name saves the birthday.
        /// </summary>
        private void OnFirstNameButton()
        {
            NameToggle.OnClicked();
            DisableOtherDropdowns(_firstNameButton);
            _selectedField = SelectedField.Name;
        }
        /// <summary>
        /// The picker's layout is fixed before the dropdown is toggled; the save-then-switch order
        /// is the same as for the name button.
        /// </summary>
        private void OnBirthdayButton()
        {
            _birthdayPicker.FixLayout();
            BirthdayToggle.OnClicked();
            DisableOtherDropdowns(_birthdayButton);
            _selectedField = SelectedField.Birthday;
        }
        private void OnGenderButton()
        {
            GenderToggle.OnClicked();
            DisableOtherDropdowns(_genderButton);
            _selectedField = SelectedField.Gender;
        }

        /// <summary>
        /// Builds one SetUserSettings request holding only the fields that changed, applying each
        /// change to the local settings and to _analyticsKVP at the same time. Nothing is sent when
        /// no field changed.
        /// </summary>
        private void UpdateAPI()
        {
            UserSettings cms = UserDataManager.instance != null ? UserDataManager.instance.CurrentMasterUserSettings : null;
            if (cms == null)
            {
                Debug.LogError("Current master user settings not found!");
                return;
            }

            SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(memberID: cms.memberID);
            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();

            bool anyUpdatedDone = false;

            // A name is taken only while the Name field is selected, and only when it is non-empty
            // and differs from the stored one; an empty box keeps the old name.
            if (_selectedField == SelectedField.Name && _nameInputField != null && _nameInputField.text != cms.firstName && !string.IsNullOrEmpty(_nameInputField.text))
            {
                UserDataManager.instance.SetCurrentMasterUserFirstName(_nameInputField.text);
                optional.firstName = _nameInputField.text;
                anyUpdatedDone = true;
                _analyticsKVP["userName"] = _nameInputField.text;
            }

            if (_selectedField == SelectedField.Birthday)
            {
                // An empty or non-numeric year fails to parse and leaves the year untouched.
                if (int.TryParse(BirthdayYear, out int year))
                {
                    if (cms.dobYear != year)
                    {
                        cms.dobYear = year;
                        optional.dobYear = year;
                        anyUpdatedDone = true;
                        _analyticsKVP["dobYear"] = year.ToString();
                    }
                }

                string birthdayMonthNameString = BirthdayMonth;
                // The picker's month value must name a Months member or be a number. Enum.Parse
                // accepts digits too, e.g. "13" gives (Months)13, which IsDefined then rejects, so
                // only months 1–12 are sent.
                Months birthdayMonthEnum = (Months)Enum.Parse(typeof(Months), birthdayMonthNameString);

                if (Enum.IsDefined(typeof(Months), birthdayMonthEnum))
                {
                    if (cms.dobMonth != (int)birthdayMonthEnum)
                    {
                        cms.dobMonth = (int)birthdayMonthEnum;
                        optional.dobMonth = (int)birthdayMonthEnum;
                        anyUpdatedDone = true;
                        _analyticsKVP["dobMonth"] = ((int)birthdayMonthEnum).ToString();
                    }
                }
            }

            // update gender if specific field is selected or if it was never set
            if (_selectedField == SelectedField.Gender || _updateGenderAPI)
            {
                // Sent when a non-empty choice differs from the stored gender, e.g. a stored null
                // with the pending "F" from SetToggleGender's default branch.
                if (!string.IsNullOrEmpty(_currentSelectedGender))
                {
                    if (string.IsNullOrEmpty(cms.gender) || cms.gender != _currentSelectedGender)
                    {
                        optional.gender = _currentSelectedGender;
                        cms.gender = _currentSelectedGender;
                        anyUpdatedDone = true;
                        _updateGenderAPI = false;
                        _analyticsKVP["gender"] = _currentSelectedGender;
                    }
                }
            }

            if (!anyUpdatedDone)
            {
                return;
            }

            SetUserSettingsInput.UserSettings userSettings = new SetUserSettingsInput.UserSettings(required, optional);
            List<SetUserSettingsInput.UserSettings> userSettingsList = new List<SetUserSettingsInput.UserSettings>
            {
                userSettings,
            };
            SetUserSettingsInput input = new SetUserSettingsInput(userSettingsList);

            // Local settings were already changed above; the callbacks only log the outcome.
            UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError);
        }

        private void UpdateAPIAllUsers()
        {
        }
        private void OnSetUserSettingsSuccess(SetUserSettings payload)
        {
            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
        }
        private void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log("OnSetUserSettingsError | error contents: " + error);
        }

        /// <summary>
        /// Refreshes the label of the last selected field from its control, then sends the changes.
        /// All-users accounts go to UpdateAPIAllUsers instead of UpdateAPI.
        /// </summary>
        private void SaveInputData()
        {
            switch (_selectedField)
            {
                case SelectedField.Name:
                    if (_nameSelectionText != null)
                    {
                        _nameSelectionText.text = GetInputName();
                        //Added ... if name is too long
                        _nameSelectionText.text = TruncateText.WithElipsis(_nameSelectionText);
                    }
                    break;
                case SelectedField.Birthday:
                    // The label uses the translated month text and the year currently set in the
                    // picker.
                    SetFormattedDate(GetTranslatedBirthMonth, BirthdayYear);
                    break;
                case SelectedField.Gender:
                    if (_genderSelectionText != null)
                    {
                        _genderSelectionText.text = GetGenderString();
                        _translationScript.RefreshDumpKeyAndTranslate();
                    }
                    break;
            }
            if (UserDataManager.instance.IsAllUsersAccount())
            {
                UpdateAPIAllUsers();
            }
            else
            {
                UpdateAPI();
            }
        }
        /// <summary>
        /// Done and Cancel both close all dropdowns, and that close saves the selected field in
        /// either case.
        /// </summary>
        private void OnDoneButton()
        {
            Debug.LogError("OnDoneButton");
            DisableOtherDropdowns(_closeAll);
        }
        private void OnCancelButton()
        {
            Debug.LogError("OnCancelButton");
            DisableOtherDropdowns(_closeAll);
        }

        /// <summary>
        /// Unity passes false on resume; the birthday handler is then re-run two frames later.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            if (!isPaused)
            {
                StartCoroutine(RenewBirthdayTranslation());
            }
        }
        private IEnumerator RenewBirthdayTranslation()
        {
            yield return null;
            yield return null;
            OnBirthdayUpdated();
        }
        private void OnBirthdayUpdated()
        {
            if (_selectedField == SelectedField.Birthday)
            {
            }
        }
        /// <summary>
        /// Maps "M" and "F" to the English label for parent or child profiles, e.g. "F" on a child
        /// gives "Girl"; any other value gives an empty string. Callers then run the label through
        /// the translation script.
        /// </summary>
        private string GetGenderString()
        {
            string genderString = string.Empty;
            switch (_currentSelectedGender)
            {
                case "M":
                    if (UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.isParent)
                    {
                        genderString = "Male";
                    }
                    else
                    {
                        genderString = "Boy";
                    }
                    break;
                case "F":
                    if (UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.isParent)
                    {
                        genderString = "Female";
                    }
                    else
                    {
                        genderString = "Girl";
                    }
                    break;
            }
            return genderString;
        }
        /// <summary>
        /// Only records the choice; it reaches the server when the dropdowns close and UpdateAPI
        /// runs. Toggle names other than these two leave the value unchanged.
        /// </summary>
        private void OnGenderToggleClicked(Toggle newActive)
        {
            switch (newActive.name)
            {
                case "BoyToggle":
                    _currentSelectedGender = "M";
                    break;
                case "GirlToggle":
                    _currentSelectedGender = "F";
                    break;
            }
        }
        /// <summary>
        /// For a missing or unknown value the toggle group is left as it is, while the stored
        /// choice becomes "F" and is flagged for sending.
        /// </summary>
        private void SetToggleGender(string g)
        {
            switch (g)
            {
                case "M":
                    _genderToggleGroup.SelectValueByName("BoyToggle");
                    _currentSelectedGender = "M";
                    break;
                case "F":
                    _genderToggleGroup.SelectValueByName("GirlToggle");
                    _currentSelectedGender = "F";
                    break;
                default: // selects F by default if not specified
                    _currentSelectedGender = "F";
                    _updateGenderAPI = true;
                    Debug.LogError("Gender undefined");
                    break;

            }
        }
        /// <summary>
        /// Raw picker values, empty when there is no picker; UpdateAPI parses them.
        /// </summary>
        private string BirthdayMonth
        {
            get
            {
                var m = string.Empty;
                if (_birthdayPicker != null)
                {
                    m = _birthdayPicker.pickerColumnOneValue;
                }
                return m;
            }
        }
        private string BirthdayYear
        {
            get
            {
                var year = string.Empty;
                if (_birthdayPicker != null)
                {
                    year = _birthdayPicker.pickerColumnTwoValue;
                }
                return year;
            }
        }
        /// <summary>
        /// Column one holds month names and column two holds years.
        /// </summary>
        private void SetBirthday(string month, string year)
        {
            _birthdayPicker.setPickerColumnOneValue(month);
            _birthdayPicker.setPickerColumnTwoValue(year);
        }
        /// <summary>
        /// Appends years after the last item of the year column until it reaches today's year, e.g.
        /// a last item of "2021" in 2024 adds 2022, 2023 and 2024, then stops because the next
        /// value would pass 2024. Assumes the last item is the highest year; starting at -1 makes
        /// the loop run at least once.
        /// </summary>
        private void AddToCurrentYears()
        {
            if (_birthdayPicker != null)
            {
                if (_birthdayPicker.GetPickerScrollRect(2) != null)
                {
                    int currentYear = DateTime.Today.Year;
                    int lowestYear = -1;

                    while (lowestYear < currentYear)
                    {
                        if (Int32.TryParse(_birthdayPicker.GetPickerScrollRect(2).LastItemName, out lowestYear))
                        {
                            lowestYear++;
                            if (lowestYear <= currentYear)
                            {
                                _birthdayPicker.AddItemFromLast(2, lowestYear.ToString());
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            Debug.LogError("Invalid year when populating birth years ParentSettingsUserProfilePage");
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns the typed name, or an empty string for null or empty text.
        /// </summary>
        private string GetInputName()
        {
            string n = string.Empty;
            if (!string.IsNullOrEmpty(_nameInputField.text))
            {
                n = _nameInputField.text;
            }
            return n;
        }
        /// <summary>
        /// Every path that opens or closes a dropdown lands here. Other dropdowns are deactivated
        /// (or idled when the key is empty), the last selected field is saved, and all controls are
        /// reloaded from stored settings. Saving before reloading keeps an edit from being
        /// overwritten by the old value.
        /// </summary>
        private void DisableOtherDropdowns(string dropdownToKeep)
        {
            if (_dropDowns != null)
            {
                foreach (var item in _dropDowns.Keys)
                {
                    if (!string.IsNullOrEmpty(dropdownToKeep))
                    {
                        if (item != dropdownToKeep)
                        {
                            _dropDowns[item].DeActivate();
                        }
                    }
                    else
                    {
                        _dropDowns[item].SetMainAnimTrigger("DrawerIdle");
                    }
                }

                SaveInputData();
            }
            // Runs even when _dropDowns is null, so the controls are always refreshed.
            InitDataFromAPI();
        }


        /// <summary>
        /// The family list is requested only for a profile that is not the account master.
        /// Otherwise the button's visibility and _getFamilyPayload stay as they were.
        /// </summary>
        private void CheckDeleteProfileButtonConditions()
        {
            if (UserDataManager.instance.CurrentMasterUserSettings != null
                && UserDataManager.instance.CurrentMasterUserSettings.memberID != UserDataManager.instance.GetAccountMasterID())
            {
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(
                    GET_FAMILY_ENDPOINT, null, OnFamilyDataLoaded, null, null, (int)RequestTypes.RAPID_RESPONSE);
            }
        }

        private void OnFamilyDataLoaded(CYDAVIKWebServicesResponse<GetFamilyPayload> response)
        {
            Debug.LogError("Member count: " + response.m_payload.m_member_info.Count);
            // Kept for SwitchCurrentUser after a deletion.
            _getFamilyPayload = response.m_payload;
            // The button is shown only when the family has more than two members, counting the
            // master, so a deletion never leaves the account without a child profile. Otherwise it
            // is hidden, also when the page was shown before for a larger family.
            if (_deleteProfileButton != null)
            {
                _deleteProfileButton.gameObject.SetActive(response.m_payload.m_member_info.Count > 2);
            }
        }

        /// <summary>
        /// The page name and page id both end with SelectedIsParentAsString.
        /// </summary>
        private void SendPageviewAnalytics()
        {
            var viewEvent = new ViewAnalyticsEvent(
                "native member::native parents::native settings::native general - edit info - " + UserDataManager.instance.SelectedIsParentAsString,
                "native member::native parents",
                "native member::native parents::native settings::native general - edit info - " +
                UserDataManager.instance.SelectedIsParentAsString);
            AnalyticsReceiver.instance.LogEvent(viewEvent);
        }
        
        /// <summary>
        /// Acts only while the page is showing: it closes the dropdowns and logs pending changes,
        /// but does not send the signal again.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                // send analytics as exit not necessarily activated by button press
                OnBackPressed(false, true);
            }
        }
    }
}
