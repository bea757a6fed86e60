/*
 * Drives the parent-dashboard audio settings screen. It has two tri-state toggles, one for
 * background music and one for ticket machine sound effects, and they apply to either the current
 * child or every child of an all-users account. Start maps the two button names to tap handlers,
 * and SetupPointerEventHandler records each toggle controller under its name. The init coroutines
 * poll each frame until both toggles and the user data exist, then set each toggle from the stored
 * settings. A tap flips the toggle, after a confirmation popup for all-users accounts, and
 * UpdateAPI sends the changed flags per child; the success callback clears dirty flags and copies
 * returned values into the cached settings.
 */
using UnityEngine;
using System.Collections;
using CYDAVIK.UI.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsAudioPage : GroupedPage
    {
        /// <summary>
        /// Key into the GetAssets payload's asset map; OnReceivedData indexes the map with it
        /// directly, so a payload without this entry throws KeyNotFoundException.
        /// </summary>
        const string _assetsKey = "ParentsHome";
        /// <summary>
        /// Child names of the two toggle buttons: SetupPointerEventHandler matches GameObject names
        /// against these exact strings, and MusicToggle and TicketMachineSoundToggle look their
        /// controllers up by them.
        /// </summary>
        const string _bgMusic = "BackgroundMusicButton";
        const string _tmSound = "TicketMachineSoundEffectsButton";
        /// <summary>
        /// Paths, relative to this page's transform, of the description labels that InitText
        /// rewrites; both lie under the LearnMore_CN panels that SetupLearnMore activates.
        /// </summary>
        const string _bgMusicTextName = "Viewport/Content/BackgroundMusic/LearnMore_CN/ShortText_withoutLearnMore/Text";
        const string _tmSoundTextName = "Viewport/Content/TicketMachineSoundEffects/LearnMore_CN/ShortText_withoutLearnMore/Text";

        /// <summary>
        /// Maps a button child name to its tap handler; built in Start and read by
        /// SetupPointerEventHandler.
        /// </summary>
        private Dictionary<string, System.Action> _childActions;
        /// <summary>
        /// Toggle controllers keyed by child name and filled by SetupPointerEventHandler; it stays
        /// null until Start runs, which makes GetToggle return null and keeps both coroutines
        /// waiting.
        /// </summary>
        private Dictionary<string, ToggleButtonAnimatorController> _toggleButtons;
        /// <summary>
        /// Asset map for the page, replaced by OnReceivedData; it starts empty rather than null.
        /// </summary>
        private Dictionary<string, string> _audioAssets = new Dictionary<string, string>();

        const string _LearnMore_BackgroundMusic_COM = "Viewport/Content/BackgroundMusic/LearnMore_COM";
        const string _LearnMore_BackgroundMusic_CN = "Viewport/Content/BackgroundMusic/LearnMore_CN";
        const string _LearnMore_BackgroundMusic_Parent_COM = "Viewport/Content/BackgroundMusic/LearnMore_Parent";
        const string _LearnMore_BackgroundMusic_AllUser_COM = "Viewport/Content/BackgroundMusic/LearnMore_AllUsers";

        const string _LearnMore_TicketMachineSoundEffects_COM = "Viewport/Content/TicketMachineSoundEffects/LearnMore_COM";
        const string _LearnMore_TicketMachineSoundEffects_CN = "Viewport/Content/TicketMachineSoundEffects/LearnMore_CN";
        const string _LearnMore_TicketMachineSoundEffects_Parent_COM = "Viewport/Content/TicketMachineSoundEffects/LearnMore_Parent";
        const string _LearnMore_TicketMachineSoundEffects_AllUser_COM = "Viewport/Content/TicketMachineSoundEffects/LearnMore_AllUsers";

        /// <summary>
        /// Confirmation popup prefabs for all-users changes, picked by device type: the tablet one
        /// for tablets, the phone one for any other type.
        /// </summary>
        const string CONFIRMATION_POPUP_TABLET_PREFAB_NAME = "Settings_ConfimationAllUsers_Tablet";
        const string CONFIRMATION_POPUP_PHONE_PREFAB_NAME = "Settings_ConfimationAllUsers_Phone";

        public override void InitPage()
        {
            // Runs as a coroutine because the toggles may not be registered yet when InitPage is
            // called.
            StartCoroutine(ResetTogglesCoroutine());
        }

        /// <summary>
        /// Chooses the audience phrase from the account type, so an all-users account gets
        /// sentences ending "for all users", then writes both sentences into their labels.
        /// </summary>
        private void InitText()
        {
            string userText = UserDataManager.instance.IsAllUsersAccount() ? "all users" : "this child";
            string bgMusicText = string.Format("Play background music for activities and areas of ABCmouse for {0}.", userText);
            SetChildText(_bgMusicTextName, bgMusicText);

            string tmSoundText = string.Format("Play sound effects for the Ticket Machine for {0}.", userText);
            SetChildText(_tmSoundTextName, tmSoundText);
        }

        /// <summary>
        /// Finds the child by path, sets its TextMeshPro text, then refreshes its translation
        /// component, so the refresh works from the new sentence; a missing child or component logs
        /// an error and skips the remaining steps, which can leave the text set but untranslated.
        /// </summary>
        private void SetChildText(string childName, string text)
        {
            var child = transform.Find(childName);
            if (child == null)
            {
                Debug.LogErrorFormat("Could not find child '{0}'.", childName);
                return;
            }

            var childText = child.GetComponent<TMPro.TextMeshProUGUI>();
            if (childText == null)
            {
                Debug.LogErrorFormat("Missing TextMeshProUGUI component in child '{0}'.", childName);
                return;
            }

            childText.text = text;

            var textToTranslate = child.GetComponent<TextToTranslate_ParentDashboard>();
            if (textToTranslate == null)
            {
                Debug.LogErrorFormat("Missing TextToTranslate_ParentDashboard component in child '{0}'.", childName);
                return;
            }

            textToTranslate.RefreshDumpKeyAndTranslate();
        }

        /// <summary>
        /// Shows the learn-more panels for both rows, skipping any that is not found without an
        /// error, and then fills their labels; InitText runs last because its label paths sit
        /// inside those panels.
        /// </summary>
        private void SetupLearnMore()
        {
            var bgMusicLearnMoreChild = transform.Find(_LearnMore_BackgroundMusic_COM);
            bgMusicLearnMoreChild = transform.Find(_LearnMore_BackgroundMusic_CN);
            if (bgMusicLearnMoreChild != null)
            {
                bgMusicLearnMoreChild.gameObject.SetActive(true);
            }

            var tmSoundEffectsLearnMoreChild = transform.Find(_LearnMore_TicketMachineSoundEffects_CN);
            if (tmSoundEffectsLearnMoreChild != null)
            {
                tmSoundEffectsLearnMoreChild.gameObject.SetActive(true);
            }

            InitText();
        }

        /// <summary>
        /// Waits one frame at a time until both toggles are registered, then sets each toggle that
        /// is active in the hierarchy from stored settings; a hidden toggle keeps whatever state it
        /// had.
        /// </summary>
        private IEnumerator ResetTogglesCoroutine()
        {

            while (MusicToggle == null || TicketMachineSoundToggle == null)
            {
                yield return null;
            }

            if (MusicToggle.gameObject.activeInHierarchy)
            {
                var toggleStateValue = GetMusicToggleState();
                MusicToggle.SetToggleState(toggleStateValue, false);
            }

            if (TicketMachineSoundToggle.gameObject.activeInHierarchy)
            {
                var toggleStateValue = GetTicketToggleState();
                TicketMachineSoundToggle.SetToggleState(toggleStateValue, false);
            }
        }

        /// <summary>
        /// Maps a single child's setting to a toggle state; the stored flag is inverted, so
        /// audioNoBackgroundMusic true means music is off and shows Off.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetMusicToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleStateValue;
            if (UserDataManager.instance.IsAllUsersAccount())
            {
                toggleStateValue = GetMusicToggleStateAllUsers();
            }
            else
            {

                toggleStateValue = (UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic ? ToggleButtonAnimatorController.ToggleStateValues.Off : ToggleButtonAnimatorController.ToggleStateValues.On);
            }

            return toggleStateValue;
        }

        /// <summary>
        /// Reduces all children's flags to one state: Middle when any child differs from the first,
        /// otherwise On or Off from the shared flag. Example: [true, true] gives Off, [false,
        /// false] gives On, [true, false] gives Middle; a null or empty list gives Off.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetMusicToggleStateAllUsers()
        {
            List<UserSettings> allUsers = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (allUsers == null || allUsers.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool toggleState = allUsers[0].audioNoBackgroundMusic;

            for (int i = 1; i < allUsers.Count; i++)
            {
                if (allUsers[i].audioNoBackgroundMusic != toggleState)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return (toggleState ? ToggleButtonAnimatorController.ToggleStateValues.Off : ToggleButtonAnimatorController.ToggleStateValues.On);
        }

        /// <summary>
        /// Unlike the music setting, audioTicketEffects is a positive flag, so true shows On.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetTicketToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleStateValue;
            if (UserDataManager.instance.IsAllUsersAccount())
            {
                toggleStateValue = GetTicketToggleStateAllUsers();
            }
            else
            {

                toggleStateValue = (UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off);
            }

            return toggleStateValue;
        }

        /// <summary>
        /// Same reduction as GetMusicToggleStateAllUsers but without the inversion: [true, true]
        /// gives On, [false, true] gives Middle, and no children gives Off.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetTicketToggleStateAllUsers()
        {
            List<UserSettings> allUsers = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (allUsers == null || allUsers.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool toggleState = allUsers[0].audioTicketEffects;

            for (int i = 1; i < allUsers.Count; i++)
            {
                if (allUsers[i].audioTicketEffects != toggleState)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return (toggleState ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off);
        }

        protected override void Start()
        {
            Debug.Log("registering usersettings buttons");

            // Both dictionaries are built before base.Start, so they exist whenever
            // SetupPointerEventHandler looks up or registers buttons; the capacity of 2 matches
            // the two entries in _childActions.
            _toggleButtons = new Dictionary<string, ToggleButtonAnimatorController>(2);
            _childActions = new Dictionary<string, System.Action>() {
             {_bgMusic, OnBackgroundMusicButton},
             {_tmSound, OnTicketMachineSoundEffectsButton}
            };

            base.Start();

            SetupLearnMore();

            InitDataFromAPI();
        }

        /// <summary>
        /// Re-reads settings on every enable, so the toggles show stored values again whenever the
        /// page is shown; on the first enable Start has not built the dictionaries yet, so the
        /// coroutine just waits.
        /// </summary>
        protected override void OnEnable()
        {
            InitDataFromAPI();
            base.OnEnable();
        }

        private void InitDataFromAPI()
        {
            StartCoroutine(InitDataFromAPICoroutine());
        }

        /// <summary>
        /// Polls each frame until several conditions hold: both toggles are registered, the user
        /// data manager exists, and, for a single-child account, that child's settings are loaded.
        /// All-users accounts don't wait for CurrentMasterUserSettings. Start and OnEnable can both
        /// launch this coroutine, so InitPage may run twice.
        /// </summary>
        private IEnumerator InitDataFromAPICoroutine()
        {
            while (MusicToggle == null || TicketMachineSoundToggle == null || _toggleButtons == null
                || UserDataManager.instance == null || (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings == null))
            {
                yield return null;
            }

            if (UserDataManager.instance.IsAllUsersAccount() || UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                InitPage();
            }
        }

        /// <summary>
        /// Only children whose names appear in _childActions get a tap handler, and such a child
        /// that also has a ToggleButtonAnimatorController is registered under its name;
        /// Dictionary.Add throws ArgumentException if the same name is registered twice.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Debug.Log("SetupPointerEventHandler " + child.name);
            System.Action action;
            if (_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
                ToggleButtonAnimatorController toggleController = child.GetComponent<ToggleButtonAnimatorController>();
                if (toggleController != null)
                {
                    _toggleButtons.Add(child.name, toggleController);
                }
            }
        }

        /// <summary>
        /// Hides the progress indicator whether or not assets arrived.
        /// </summary>
        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// A null payload only logs and keeps the previous map; a payload lacking the entry for
        /// _assetsKey throws from the indexer before PreloadAudioButtons runs.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                _audioAssets = payload.m_assets[_assetsKey];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + _assetsKey);
            }

            PreloadAudioButtons();
        }

        #region Button Callbacks

        /// <summary>
        /// Hands back navigation to the native layer by sending a message through the transmitter.
        /// </summary>
        private void OnBackPressed()
        {
            Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
        }

        public void ToggleLanguage()
        {
            global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        /// <summary>
        /// For an all-users account, a device-specific popup is instantiated and its confirm button
        /// is wired to OnBackgroundMusicButtonConfirmed, so nothing changes until the parent
        /// confirms; a single-child account applies the change immediately.
        /// </summary>
        private void OnBackgroundMusicButton()
        {

            if (UserDataManager.instance.IsAllUsersAccount())
            {
                if (Core.V1.Settings.QualityManager.GetDeviceType() == Core.V1.Settings.HandheldType.TABLET)
                {
                    BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_TABLET_PREFAB_NAME, OnBackgroundMusicConfirmationPopupInstantiated, null, this);
                }
                else
                {
                    BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_PHONE_PREFAB_NAME, OnBackgroundMusicConfirmationPopupInstantiated, null, this);
                }


            }
            else
            {
                OnBackgroundMusicButtonConfirmed();
            }
        }

        /// <summary>
        /// Attaches the confirm callback once the popup exists; a popup without
        /// ParentSettingAllUserConfirmationPopup gets no callback, so confirming it changes
        /// nothing.
        /// </summary>
        private void OnBackgroundMusicConfirmationPopupInstantiated(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            var popupController = obj.GetComponent<ParentSettingAllUserConfirmationPopup>();
            if (popupController != null)
            {
                popupController.ConfirmButtonCallback = OnBackgroundMusicButtonConfirmed;
            }
        }

        /// <summary>
        /// OnClicked runs first so that UpdateAPI, which reads the toggle's ToggleState and
        /// IsDirty, sees the clicked result; then one request goes out for the current child, or
        /// one per child for an all-users account. Type 1 only selects the music analytics event.
        /// </summary>
        private void OnBackgroundMusicButtonConfirmed()
        {
            MusicToggle.OnClicked();

            if (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                UpdateAPI(UserDataManager.instance.CurrentMasterUserSettings, 1);
            }
            else
            {
                foreach (UserSettings child in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
                {
                    UpdateAPI(child, 1);
                }
            }
        }

        /// <summary>
        /// Mirrors OnBackgroundMusicButton for the ticket machine toggle, with the same
        /// confirmation rule for all-users accounts.
        /// </summary>
        private void OnTicketMachineSoundEffectsButton()
        {

            if (UserDataManager.instance.IsAllUsersAccount())
            {
                if (Core.V1.Settings.QualityManager.GetDeviceType() == Core.V1.Settings.HandheldType.TABLET)
                {
                    BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_TABLET_PREFAB_NAME, OnTicketMachineSoundEffectsConfirmationPopupInstantiated, null, this);
                }
                else
                {
                    BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_PHONE_PREFAB_NAME, OnTicketMachineSoundEffectsConfirmationPopupInstantiated, null, this);
                }

            }
            else
            {
                OnTicketMachineSoundEffectsButtonConfirmed();
            }
        }

        private void OnTicketMachineSoundEffectsConfirmationPopupInstantiated(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            var popupController = obj.GetComponent<ParentSettingAllUserConfirmationPopup>();
            if (popupController != null)
            {
                popupController.ConfirmButtonCallback = OnTicketMachineSoundEffectsButtonConfirmed;
            }
        }

        /// <summary>
        /// Type 2 makes UpdateAPI log the ticket machine event; the request itself still carries
        /// whichever toggles are dirty.
        /// </summary>
        private void OnTicketMachineSoundEffectsButtonConfirmed()
        {
            TicketMachineSoundToggle.OnClicked();

            if (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                UpdateAPI(UserDataManager.instance.CurrentMasterUserSettings, 2);
            }
            else
            {
                foreach (UserSettings child in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
                {
                    UpdateAPI(child, 2);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds one SetUserSettings request for a single member. Each toggle contributes only
        /// when it is dirty and active in the hierarchy, so an untouched toggle's field is left
        /// unset in Optional. The cached UserSettings is updated before the request is sent, so its
        /// values change even if the call later fails.
        /// </summary>
        private void UpdateAPI(UserSettings userSetting, int type)
        {
            SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(userSetting.memberID);
            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();


            if (MusicToggle.IsDirty && MusicToggle.gameObject.activeInHierarchy)
            {
                // Converts the toggle to the inverted stored flag: On gives false (music plays),
                // while Off or Middle gives true; the analytics suffix is derived back from it, so
                // On logs "on".
                var musicToggleState = !(MusicToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On);
                if (userSetting != null)
                    userSetting.audioNoBackgroundMusic = musicToggleState;
                optional.audioNoBackgroundMusic = musicToggleState;

                if (type == 1)
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:enable background music:" + (musicToggleState == true ? "off" : "on")));
            }


            if (TicketMachineSoundToggle.IsDirty && TicketMachineSoundToggle.gameObject.activeInHierarchy)
            {
                // Positive flag: only On gives true, so Middle counts as off.
                var soundToggleState = TicketMachineSoundToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                if (userSetting != null)
                    userSetting.audioTicketEffects = soundToggleState;
                optional.audioTicketEffects = soundToggleState;

                if (type == 2)
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:enable ticket machine SFX:" + (soundToggleState == true ? "on" : "off")));
            }


            SetUserSettingsInput.UserSettings userSettingInput = new SetUserSettingsInput.UserSettings(required, optional);

            List<SetUserSettingsInput.UserSettings> userSettings = new List<SetUserSettingsInput.UserSettings>() { userSettingInput };

            SetUserSettingsInput setUserSettingsInput = new SetUserSettingsInput(userSettings);

            // Success and error arrive later through the callbacks below; this method does not
            // wait for them.
            UserDataManager.instance.MasterUserData.SetUserSettings(setUserSettingsInput, OnSetUserSettingsSuccess, OnSetUserSettingsError);
        }

        /// <summary>
        /// Clears both dirty flags, then matches each returned member by memberID against the
        /// cached list and copies its flags for the toggles active in the hierarchy; returned
        /// members missing from the cached list are ignored.
        /// </summary>
        private void OnSetUserSettingsSuccess(SetUserSettings payload)
        {
            MusicToggle.ResetDirty();
            TicketMachineSoundToggle.ResetDirty();

            if (payload != null)
            {
                foreach (SetUserSettingsUserSettings userSetting in payload.userSettings)
                {
                    UserSettings userSettingsSource = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings.Find(x => x.memberID == userSetting.memberID);
                    if (userSettingsSource != null)
                    {
                        if (MusicToggle.gameObject.activeInHierarchy)
                        {
                            // This copies the returned audio flags into the audio fields, which
                            // UpdateAPI already set locally.
                            userSettingsSource.audioNoBackgroundMusic = userSetting.audioNoBackgroundMusic;
                        }

                        if (TicketMachineSoundToggle.gameObject.activeInHierarchy)
                        {
                            userSettingsSource.audioTicketEffects = userSetting.audioTicketEffects;
                        }
                    }
                }
            }

            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
        }

        /// <summary>
        /// Only logs; the cached settings changed in UpdateAPI and the toggles' dirty flags stay as
        /// they are.
        /// </summary>
        private void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log("OnSetUserSettingsError | error contents: " + error);
        }

        /// <summary>
        /// Null until SetupPointerEventHandler has registered the background music button.
        /// </summary>
        private ToggleButtonAnimatorController MusicToggle
        {
            get { return GetToggle(_bgMusic); }
        }

        private ToggleButtonAnimatorController TicketMachineSoundToggle
        {
            get { return GetToggle(_tmSound); }
        }

        /// <summary>
        /// Returns null when the dictionary isn't built yet or the name isn't registered; the
        /// coroutines rely on that null to keep waiting.
        /// </summary>
        private ToggleButtonAnimatorController GetToggle(string toggleName)
        {
            ToggleButtonAnimatorController controller = null;

            if (_toggleButtons != null && _toggleButtons.ContainsKey(toggleName))
            {
                if (!_toggleButtons.TryGetValue(toggleName, out controller))
                {
                    Debug.LogError("Could not find toggle " + toggleName + " ToggleButtonAnimatorController in ParentSettingsAudioPage");
                }
            }

            return controller;
        }

    }
}
