/*
 * Drives a parent settings page that shows clothing and holiday decoration toggles, the selected
 * member's avatar, and buttons that lead to other settings pages. Start builds a map from child
 * GameObject names to click handlers, shows or hides whole panels by market and account type, and
 * starts a toggle reset. SetupPointerEventHandler wires each mapped child and caches the toggle
 * components, and the reset coroutine waits until all five toggles are cached before reading their
 * states from the cached user settings. A toggle click goes through HandleToggleClicked, which
 * flips the toggle and sends one settings request per affected member through UpdateApi. The
 * success callback clears the dirty flags and copies the server's values back into the cached
 * settings. For accounts that are not all-users, a family info request finds the current master
 * member and loads that member's avatar sprite into the profile image.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Two kinds of account shape the page: for an all-users account each toggle stands for every
    /// member's setting and can show Middle when members differ, while otherwise it reflects only
    /// CurrentMasterUserSettings.
    /// </summary>
    public class ParentSettingsGeneralPage : GroupedPage
    {
        #region Class members...

        // Keys...
        private const string _assetsKey = "ParentsHome";

        // Toggle Names...
        private const string _boysToggleName = "BoysClothingButton";
        /// <summary>
        /// These toggle names, together with the boys one above, must equal the child GameObject
        /// names exactly, because they are the keys of _childActions and _toggleButtons. They must
        /// stay const because HandleToggleClicked uses them as switch case labels.
        /// </summary>
        private const string _girlsToggleName = "GirlsClothingButton";
        private const string _HalloweenToggleName = "HalloweenButton";
        private const string _ThanksgivingToggleName = "ThanksgivingButton";
        private const string _WinterHolidaysToggleName = "WinterHolidaysButton";

        // Buttons...
        private const string _learningPathLevelButton = "LearningPathLevelButton";

        // Endpoint...
        private const string _getFamilyEndpoint = "user_get_family_info";

        // Panel names...
        private const string _profileIconPath = "Viewport/Content/UserProfile/Container/GroupedPageButton/UserProfileButton/UserAvatarMask/UserAvatarIcon";
		/// <summary>
		/// ResetTogglesCoroutine looks this button up once and adds a click listener that only logs
		/// an analytics event.
		/// </summary>
		private const string _learnMoreClothingPath = "Viewport/Content/ClothingOptions/LearnMore/ShortText_withLearnMore";

		/// <summary>
		/// DisableUnusedPanel hides all five of these panels, then turns back on the ones that suit
		/// the market and account type.
		/// </summary>
		private const string _UserProfilePath = "Viewport/Content/UserProfile";
        private const string _ClothingOptions = "Viewport/Content/ClothingOptions";
        private const string _LearningPathLevel = "Viewport/Content/LearningPathLevel";
        private const string _Decorations = "Viewport/Content/Decorations";
        private const string _Teacher = "Viewport/Content/Teacher";

        /// <summary>
        /// SetupLearnMore looks up the decorations all-users path and activates the three _CN
        /// variants if they exist under this page.
        /// </summary>
        private const string _LearnMore_UserProfile_IndividualUsers_COM = "Viewport/Content/UserProfile/LearnMore_IndividualUsers_COM";
        private const string _LearnMore_UserProfile_CN = "Viewport/Content/UserProfile/LearnMore_CN";
        private const string _LearnMore_UserProfile_Parent_COM = "Viewport/Content/UserProfile/LearnMore_Parent_COM";
        private const string _LearnMore_LearningPathLevel_COM = "Viewport/Content/LearningPathLevel/LearnMore_COM";
        private const string _LearnMore_LearningPathLevel_CN = "Viewport/Content/LearningPathLevel/LearnMore_CN";
        private const string _LearnMore_LearningPathLevel_Parent_COM = "Viewport/Content/LearningPathLevel/LearnMore_Parent_COM";
        private const string _LearnMore_Teacher_IndividualUsers_COM = "Viewport/Content/Teacher/LearnMore_IndividualUsers_COM";
        private const string _LearnMore_Teacher_Parent_COM = "Viewport/Content/Teacher/LearnMore_Parent_COM";
        private const string _LearnMore_ClothingOptions_IndividualUsers_COM = "Viewport/Content/ClothingOptions/LearnMore_IndividualUsers_COM";
        private const string _LearnMore_ClothingOptions_CN = "Viewport/Content/ClothingOptions/LearnMore_CN";
        private const string _LearnMore_ClothingOptions_Parent_COM = "Viewport/Content/ClothingOptions/LearnMore_Parent_COM";
        private const string _LearnMore_Decorations_AllUsers_COM = "Viewport/Content/Decorations/LearnMore_AllUsers_COM";

			
        // Image for user profile image...
        private Image _profileImage;

        // API payload response...
        private GetFamilyPayload _getFamilyPayload;

        /// <summary>
        /// Starts as an empty map, not null. OnReceivedData replaces it with the asset map stored
        /// under _assetsKey.
        /// </summary>
        private Dictionary<string, string> _audioAssets = new Dictionary<string, string>();
        // Keys are Buttons in this page, values are actions to take when button is pressed.
        private Dictionary<string, Action> _childActions;

        // Hold reference to the button that opens learn more text
		private Button _clothingLearnMoreBtn;

        // Store references to the toggle buttons for faster speed.
        private Dictionary<string, ToggleButtonAnimatorController> _toggleButtons;
        
        /// <summary>
        /// Maps a full avatar URL to the Images that should receive the sprite loaded from it, and
        /// GetAssetCallback looks entries up by the request URL. Entries are never removed, so each
        /// matching family response appends _profileImage again and the list can hold the same
        /// Image several times.
        /// </summary>
        private readonly Dictionary<string, List<Image>> _imagePath = new Dictionary<string, List<Image>>();

        #endregion

        #region Parent group page overrides...

        /// <summary>
        /// Start and OnEnable also reach ResetTogglesCoroutine through InitDataFromAPI, so several
        /// copies can run at once. Each copy waits for the toggles and then reads the settings that
        /// are current at that moment.
        /// </summary>
        public override void InitPage()
        {
            StartCoroutine(ResetTogglesCoroutine());
        }
        
        /// <summary>
        /// Does two jobs. For accounts that are not all-users it caches the avatar Image and the
        /// clothing learn-more button, and it requests family info so the avatar can load. For
        /// every account it then waits for the toggles and sets their shown states from the cached
        /// settings without marking them dirty.
        /// </summary>
        IEnumerator ResetTogglesCoroutine()
        {
			//if all users, we don't have a profile image to show
            if (!UserDataManager.instance.IsAllUsersAccount())
            {
                // Try to find the user's profile icon image if needed...
                if (_profileImage == null)
                {
                    // Transform.Find returns null when the path does not exist. In that case
                    // _profileImage stays null and the lookup is retried on the next run.
                    Transform profileIcon = this.transform.Find(_profileIconPath);

                    if (profileIcon != null)
                    {
                        _profileImage = profileIcon.GetComponent<Image>();
                    }
                }

                // try to find the clothing options learn more button...
                if (_clothingLearnMoreBtn == null)
                {
                    Transform yourSectionButton = this.transform.Find(_learnMoreClothingPath);
                    if (yourSectionButton != null)
                    {
                        // The listener is added only when the button is first cached, so later
                        // runs of this coroutine do not stack duplicate listeners.
                        _clothingLearnMoreBtn = yourSectionButton.GetComponent<Button>();
                        if (_clothingLearnMoreBtn != null)
                        {
                            _clothingLearnMoreBtn.onClick.AddListener(OnLearnMoreClothingClicked);
                        }
                    }
                }

                // Call to get avatar info...
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(_getFamilyEndpoint, null, OnSuccessAddChildren);
			}

            // Don't touch the toggles until their components are set up...
            while (BoysToggle == null ||
                GirlsToggle == null ||
                HalloweenToggle == null ||
                ThanksgivingToggle == null ||
                WinterHolidaysToggle == null ||
                _toggleButtons == null)
            {
                // Waits one frame at a time. The loop exits only after SetupPointerEventHandler
                // has registered every one of the five toggle names, because each property returns
                // null until its name is in _toggleButtons.
                yield return null;
            }

            // Init the toggles from the current settings...
            if (BoysToggle.gameObject.activeInHierarchy)
            {
                // The false here is the same argument that SetToggleStateToApi passes as
                // updateDirty, so the loaded state is not treated as a change and UpdateApi will
                // not send it. Toggles whose GameObject is inactive in the hierarchy are left
                // untouched.
                BoysToggle.SetToggleState(GetBoysToggleState(), false);
            }
            if (GirlsToggle.gameObject.activeInHierarchy)
            {
                GirlsToggle.SetToggleState(GetGirlsToggleState(), false);
            }
            if (HalloweenToggle.gameObject.activeInHierarchy)
            {
                HalloweenToggle.SetToggleState(GetHalloweenToggleState(), false);
            }
            if (ThanksgivingToggle.gameObject.activeInHierarchy)
            {
                ThanksgivingToggle.SetToggleState(GetThanksgivingToggleState(), false);
            }
            if (WinterHolidaysToggle.gameObject.activeInHierarchy)
            {
                WinterHolidaysToggle.SetToggleState(GetWinterHolidaysToggleState(), false);
            }
            // Only when both clothing toggles are visible does this step decide whether they
            // should start out dirty.
            if (BoysToggle.gameObject.activeInHierarchy && GirlsToggle.gameObject.activeInHierarchy)
            {
                ToggleButtonAnimatorController.ToggleStateValues boysState = GetBoysToggleState();
                ToggleButtonAnimatorController.ToggleStateValues girlsState = GetGirlsToggleState();

                // Off and Off means no clothing is allowed, so both toggles are marked dirty and
                // the next UpdateApi sends them. For example, an all-users account where every
                // member has both flags false gives Off and Off. A Middle state is not Off, so a
                // mixed group takes the else branch.
                if (boysState == ToggleButtonAnimatorController.ToggleStateValues.Off && girlsState == ToggleButtonAnimatorController.ToggleStateValues.Off)
                {
                    // both clothing toggles are off
                    // set them and mark them dirty
                    SetToggleStateToApi(BoysToggle, boysState, true);
                    SetToggleStateToApi(GirlsToggle, girlsState, true);
                }
                else
                {
                    // current master user has toggles on
                    SetToggleStateToApi(BoysToggle, boysState, false);
                    // At least one toggle is On or Middle, so the states are reapplied but not
                    // marked dirty.
                    SetToggleStateToApi(GirlsToggle, girlsState, false);
                }
            }
        }

        #endregion

        #region MonoBehaviour...

        /// <summary>
        /// Creates the two maps that SetupPointerEventHandler and GetToggle read. Three entries
        /// navigate (TeacherButton, UserProfileButton and the learning path button) and five are
        /// toggles, which matches the capacity of 5.
        /// </summary>
        protected override void Start()
        {
            // Create the U.I. components cache with 5 entries.
            _toggleButtons = new Dictionary<string, ToggleButtonAnimatorController>(5);

            // Setup the button-action map...
            _childActions = new Dictionary<string, Action>
            {
                // Panel controlling buttons...
                { "TeacherButton", OnTeacherClicked },
                { "UserProfileButton", OnUserProfileClicked },
                
                // Clothing option buttons...
                { _girlsToggleName, OnGirlsClothingClicked },
                { _boysToggleName, OnBoysClothingClicked },
                
                // Learning Path Level button...
                { _learningPathLevelButton, OnLearningPathLevelClicked },
                
                // Decoration buttons...
                { _HalloweenToggleName, OnHalloweenClicked },
                { _ThanksgivingToggleName, OnThanksgivingClicked },
                { _WinterHolidaysToggleName, OnWinterHolidaysClicked }
            };
            
            // OnEnable also calls this. Unity runs OnEnable before Start, so the first activation
            // starts two toggle resets.
            InitDataFromAPI();

            // Turn off unused panels...
            DisableUnusedPanel();

            // Runs after DisableUnusedPanel, so the learn-more items it activates sit inside
            // panels whose visibility has already been decided.
            SetupLearnMore();
        }

        /// <summary>
        /// Worked cases: US or JP with an all-users account shows only Decorations. US with another
        /// account shows UserProfile, ClothingOptions, LearningPathLevel and Teacher. Any other
        /// market, or JP without all-users, shows the first three of those but not Teacher.
        /// </summary>
        public void DisableUnusedPanel()
        {
            Transform UserProfile = base.transform.Find(_UserProfilePath);
            Transform ClothingOptions = base.transform.Find(_ClothingOptions);
            Transform LearningPathlevel = base.transform.Find(_LearningPathLevel);
            Transform Decorations = base.transform.Find(_Decorations);
            Transform Teacher = base.transform.Find(_Teacher);

            if (UserProfile != null){ UserProfile.gameObject.SetActive(false);}
            if (ClothingOptions != null) { ClothingOptions.gameObject.SetActive(false); }
            if (LearningPathlevel != null) { LearningPathlevel.gameObject.SetActive(false); }
            if (Decorations != null) { Decorations.gameObject.SetActive(false); }
            if (Teacher != null) { Teacher.gameObject.SetActive(false); }

            if ((AppData.Market == MarketInfo.US || AppData.Market == MarketInfo.JP) && UserDataManager.instance.IsAllUsersAccount())
            {
                Decorations.gameObject.SetActive(true);
            }
            else
            {
                UserProfile.gameObject.SetActive(true);
                ClothingOptions.gameObject.SetActive(true);
                LearningPathlevel.gameObject.SetActive(true);
                if(AppData.Market == MarketInfo.US)
                {
                    Teacher.gameObject.SetActive(true);
                }
            }

            // Scroll back to the top...
            ScrollRect scrollRect = base.gameObject.GetComponent<ScrollRect>();
            if (scrollRect != null)
            {
                // In a ScrollRect, a vertical normalized position of 1 is the top edge, so the
                // page always reopens scrolled to the top.
                scrollRect.verticalNormalizedPosition = 1f;
            }
        }

        public override void SetContentCamera(Camera cam)
        {
            // The true argument includes inactive children, so learn-more items in hidden panels
            // also get the camera and are ready if those panels are shown later.
            MediumRowCells_VerticalPanel_LearnMore[] learnMore = gameObject.transform.GetComponentsInChildren<MediumRowCells_VerticalPanel_LearnMore>(true);
            foreach (var item in learnMore)
            {
                item.SetContentCamera(cam);
            }
        }

        /// <summary>
        /// The purpose of this method is to hookup any UI on the scene to the PointerEventHandler MonoBehavior
        /// attached to the UI.  We need to do this in a generic way and can be overridden if subclasses need
        /// additional functionality.
        /// Here, we simply look up the instance and create a mapping between a specific className on a UI
        /// object with an action that will be called when that UI object is selected.
        /// </summary>
        /// <param name="child">The gameObject that the pointerEventHandler is attached to.</param>
        /// <param name="pointerEventHandler">The PointerEventHander class</param>
        /// <remarks>
        /// This is a generic way to hook up these objects instead of having to write a bunch of code
        /// in this class to attach the individual actions to the child UI objects since every child's
        /// controlling code knows when its encountering input, but doesn't know what to do after that.
        /// </remarks>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Called once for each child that carries a PointerEventHandler. A child whose name is
            // not in _childActions is logged and otherwise ignored.
            Debug.Log("SetupPointerEventHandler " + child.name);

            Action actionToPerform;

            if (_childActions.TryGetValue(child.name, out actionToPerform))
            {
                // The mapped action is added to the handler's tap event, so a tap on the child
                // runs the page method chosen in Start.
                pointerEventHandler.OnTapAction += actionToPerform;

                ToggleButtonAnimatorController toggleButton = child.GetComponent<ToggleButtonAnimatorController>();

                if (toggleButton != null)
                {
                    // Dictionary.Add throws if the same name is added twice, so each toggle name
                    // may be registered only once. Only mapped children that have a
                    // ToggleButtonAnimatorController end up in this cache, and navigation buttons
                    // are not cached.
                    _toggleButtons.Add(child.name, toggleButton);
                }
            }
        }
        
        #endregion

        #region IDashboardPage overrides...
        private void PreloadAudioButtons()
        {
            // Calls ShowProgressIndicator with false once the asset list has been handled, whether
            // or not it arrived.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            // _audioAssets starts as an empty map, so this error appears only if the asset lookup
            // stored a null map.
            if (_audioAssets == null) Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
        }

        // Callback for LoadAssets on the AssetManager
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            // With no payload the previous _audioAssets is kept and an error is logged.
            // PreloadAudioButtons still runs afterwards in both branches.
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                _audioAssets = payload.m_assets[_assetsKey];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: ParentsHome");
            }
            // preload the audio buttons
            PreloadAudioButtons();
        }
        #endregion

        /// <summary>
        /// User clicked on the profile " >" button.
        /// </summary>
        private void OnUserProfileClicked()
        {
            // The analytics label ends with the value of SelectedIsParentAsString, so events from
            // parent and non-parent selections can be told apart.
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native general:native edit info:" + UserDataManager.instance.SelectedIsParentAsString);
            // Opens the profile page with LoadPageSC, whereas the teacher and learning path
            // buttons use NavigationEventRequestedSC.
            Transmitter.instance.Send(new LoadPageSC("SettingsUserProfile"));
        }

        private void OnTeacherClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native teacher :native edit info:" + UserDataManager.instance.SelectedIsParentAsString);
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentTeacherSelecting"));
         }

        /// <summary>
        /// Ask the WebServices wrapper to send a request for the children
        /// data.
        /// </summary>
        private void InitDataFromAPI()
        {
            // Only starts a coroutine. The toggle reset it leads to runs later, across frames, not
            // before this method returns.
            StartCoroutine(InitValuesFromAPICoroutine());
        }

        private void SetupLearnMore()
        {
            // The first result is replaced right away. Only the three _CN lookups below activate
            // anything, and each is skipped when its path does not exist.
            Transform hmm = base.transform.Find(_LearnMore_Decorations_AllUsers_COM);
            hmm = base.transform.Find(_LearnMore_ClothingOptions_CN);
            if (hmm != null) { hmm.gameObject.SetActive(true); }

            hmm = base.transform.Find(_LearnMore_LearningPathLevel_CN);
            if (hmm != null) { hmm.gameObject.SetActive(true); }

            hmm = base.transform.Find(_LearnMore_UserProfile_CN);
            if (hmm != null) { hmm.gameObject.SetActive(true); }
        }

        // By doing the setup work on OnEnable, we make sure this page is kept up-to-date with the database.
        protected override void OnEnable()
        {
            // Because this runs on every enable, reopening the page rereads the cached settings
            // into the toggles and requests family info again for accounts that are not all-users.
            InitDataFromAPI();
            base.OnEnable(); // This must be last.
        }

		private void OnLearnMoreClothingClicked() {
            // Logs the click only. The button's own onClick handling and the learn-more component
            // take care of any display.
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native general:native clothing options:native learn more:" + UserDataManager.instance.SelectedIsParentAsString);
		}


		/// <summary>
		/// Obtain data from API and initialize all the widgets on this page...
		/// </summary>
		/// <returns>IEnumerator</returns>
		IEnumerator InitValuesFromAPICoroutine()
        {
            //wait while data is gathered
            StartCoroutine(ResetTogglesCoroutine());
            // Yields one frame after starting the reset. The started coroutine keeps running on
            // its own and is not awaited here.
            yield return null;
        }

        /// <summary>
        /// Order of checks: an all-users account uses the combined value across members. Otherwise
        /// the current master user's clothingBoy flag gives On or Off, and Off is used when there
        /// are no current master settings.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetBoysToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleState;

            if (UserDataManager.instance.IsAllUsersAccount())
			{
                toggleState = GetBoysToggleStateAllUsers();
            }
            else if (UserDataManager.instance != null && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                toggleState = UserDataManager.instance.CurrentMasterUserSettings.clothingBoy ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            }
            else
            {
                toggleState = ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            return toggleState;
        }

        /// <summary>
        /// Compares every member's clothingBoy flag with the first member's flag. For example,
        /// [true, true, true] gives On and [false] gives Off. [true, false, true] returns Middle as
        /// soon as the second entry differs. A null or empty list gives Off.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetBoysToggleStateAllUsers()
        {
            List<UserSettings> userSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (userSettings == null || userSettings.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool testBool = userSettings[0].clothingBoy;
            for (int i = 1; i < userSettings.Count; i++)
            {
                if (userSettings[i].clothingBoy != testBool)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return testBool ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        /// <summary>
        /// Follows the same rules as GetBoysToggleState but reads clothingGirl.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetGirlsToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleState;

            if (UserDataManager.instance.IsAllUsersAccount())
			{
                toggleState = GetGirlsToggleStateAllUsers();
            }
            else if (UserDataManager.instance != null && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                toggleState = UserDataManager.instance.CurrentMasterUserSettings.clothingGirl ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            }
            else
            {
                toggleState = ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            return toggleState;
        }

        /// <summary>
        /// Same comparison as the boys version, over clothingGirl. It returns Middle at the first
        /// member that differs from the first member.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetGirlsToggleStateAllUsers()
        {
            List<UserSettings> userSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (userSettings == null || userSettings.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool testBool = userSettings[0].clothingGirl;
            for (int i = 1; i < userSettings.Count; i++)
            {
                if (userSettings[i].clothingGirl != testBool)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return testBool ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        /// <summary>
        /// Unlike the clothing getters, this has no Off fallback, so for accounts that are not
        /// all-users CurrentMasterUserSettings must be set before it is called.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetHalloweenToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleState;

            if (UserDataManager.instance.IsAllUsersAccount())
			{
                toggleState = GetHalloweenToggleStateAllUsers();
            }
            else
            {
                toggleState = UserDataManager.instance.CurrentMasterUserSettings.decorationsHalloween ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            return toggleState;
        }

        /// <summary>
        /// Gives On when every member has decorationsHalloween true, Off when all have it false or
        /// the list is null or empty, and Middle when members differ.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetHalloweenToggleStateAllUsers()
        {
            List<UserSettings> userSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (userSettings == null || userSettings.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool testBool = userSettings[0].decorationsHalloween;
            for (int i = 1; i < userSettings.Count; i++)
            {
                if (userSettings[i].decorationsHalloween != testBool)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return testBool ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        /// <summary>
        /// Same precondition as the Halloween getter: CurrentMasterUserSettings must be set for
        /// accounts that are not all-users.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetThanksgivingToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleState;

            if (UserDataManager.instance.IsAllUsersAccount())
			{
                toggleState = GetThanksgivingToggleStateAllUsers();
            }
            else
            {
                toggleState = UserDataManager.instance.CurrentMasterUserSettings.decorationsThanksgiving ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            return toggleState;
        }

        /// <summary>
        /// For example, members with decorationsThanksgiving [false, false] give Off, while [false,
        /// true] give Middle.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetThanksgivingToggleStateAllUsers()
        {
            List<UserSettings> userSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (userSettings == null || userSettings.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool testBool = userSettings[0].decorationsThanksgiving;
            for (int i = 1; i < userSettings.Count; i++)
            {
                if (userSettings[i].decorationsThanksgiving != testBool)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return testBool ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        /// <summary>
        /// Same precondition as the other decoration getters, reading decorationsWinterHolidays.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetWinterHolidaysToggleState()
        {
            ToggleButtonAnimatorController.ToggleStateValues toggleState;

            if (UserDataManager.instance.IsAllUsersAccount())
			{
                toggleState = GetWinterHolidaysToggleStateAllUsers();
            }
            else
            {
                toggleState = UserDataManager.instance.CurrentMasterUserSettings.decorationsWinterHolidays ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            return toggleState;
        }

        /// <summary>
        /// Combines decorationsWinterHolidays across members using the same first-member comparison
        /// as the other combined getters.
        /// </summary>
        private static ToggleButtonAnimatorController.ToggleStateValues GetWinterHolidaysToggleStateAllUsers()
        {
            List<UserSettings> userSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;
            if (userSettings == null || userSettings.Count < 1)
            {
                return ToggleButtonAnimatorController.ToggleStateValues.Off;
            }

            bool testBool = userSettings[0].decorationsWinterHolidays;
            for (int i = 1; i < userSettings.Count; i++)
            {
                if (userSettings[i].decorationsWinterHolidays != testBool)
                {
                    return ToggleButtonAnimatorController.ToggleStateValues.Middle;
                }
            }

            return testBool ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        /// <summary>
        /// Only sets the state on the toggle and sends no request. Passing updateDirty as true
        /// makes UpdateApi send the value the next time it runs. A null toggle is skipped.
        /// </summary>
        private void SetToggleStateToApi(ToggleButtonAnimatorController toggle, ToggleButtonAnimatorController.ToggleStateValues toggleState, bool updateDirty)
        {
            if (toggle != null)
            {
                toggle.SetToggleState(toggleState, updateDirty);
            }
        }

        /// <summary>
        /// Invoked when we receive a successful response back from the get_family API
        /// entry point...
        /// </summary>
        /// <param name="response">Our response payload</param>
        private void OnSuccessAddChildren(CYDAVIKWebServicesResponse<GetFamilyPayload> response)
        {
            // The payload is stored before the account check, so _getFamilyPayload is filled even
            // for all-users accounts, which load no avatar.
            _getFamilyPayload = response.m_payload;
            if (UserDataManager.instance.IsAllUsersAccount()) return;
            
            //Memeber loop
            foreach (var item in _getFamilyPayload.m_member_info)
            {
                //Check if it's null or empty first and then check for master account
                if (item != null && UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.memberID == item.m_id)
                {
                    // The URL is the CDN root, a slash, and the member's avatar path. For example,
                    // root "R" and avatar "a/b.png" give "R/a/b.png", which also serves as the
                    // _imagePath key.
                    string requestURL = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + "/" + item.m_avatar;

                    // Add this Image to the list with the corresponding URL...
                    if (_imagePath.ContainsKey(requestURL))
                    {
                        _imagePath[requestURL].Add(_profileImage);
                    }
                    else
                    {
                        _imagePath.Add(requestURL, new List<Image> { _profileImage });
                    }

                    // Build the asset request to be fulfilled...
                    LoadWebAssetRequest<Sprite> request = new LoadWebAssetRequest<Sprite>
                    {
                        m_url = requestURL,
                        m_callback = GetAssetCallback
                    };

                    // The request is not sent right away. SetupImageCoroutine holds it until
                    // _profileImage exists.
                    StartCoroutine(SetupImageCoroutine(request));
                }
            }

        }

        /// <summary>
        /// If the profile icon path is never found, _profileImage stays null and this loop keeps
        /// yielding, so GetAsset is not called.
        /// </summary>
        private IEnumerator SetupImageCoroutine(LoadWebAssetRequest<Sprite> loadRequest)
        {
            // need to wait for profile image image to load
            while (_profileImage == null)
            {
                yield return null;
            }

            WebServicesWrapper.instance.GetAsset(loadRequest);
        }

        private void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse)
        {
            if (isSucess)
            {
                // Check our cache to see if there are any Sprite images that need to be assigned with
                // this loaded texture...
                List<Image> imageList;
                // The lookup uses the URL carried back on the request, so every Image queued under
                // that URL receives the sprite, including repeated entries.
                if (_imagePath.TryGetValue(loadRequestResponse.m_url, out imageList))
                {
                    foreach (var image in imageList)
                    {
                        image.sprite = loadedSprite;
                    }
                }
            }
            else
            {
                // A failed load leaves the current sprite in place and only logs a message.
                Debug.Log("Avatar not found");
            }
        }

        #region Button action methods...

        /// <summary>
        /// User clicked on the clothing option for girls
        /// </summary>
        private void OnGirlsClothingClicked()
        {
            // The clothing handlers pass their own name so HandleToggleClicked can keep at least
            // one of the two on.
            HandleToggleClicked(_girlsToggleName);
        }

        /// <summary>
        /// User clicked on the clothing option for boys
        /// </summary>
        private void OnBoysClothingClicked()
        {
            HandleToggleClicked(_boysToggleName);
        }

        /// <summary>
        /// User clicked on their Learning Path Level button...
        /// </summary>
        private void OnLearningPathLevelClicked()
        {
            // Sends analytics first, then asks for navigation. This button is not a toggle, so it
            // is never added to _toggleButtons.
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native general:native learning path level:native edit:" + UserDataManager.instance.SelectedIsParentAsString);
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentLearningPathLanding"));
        }
        
        /// <summary>
        /// User clicked on the Halloween toggle...
        /// </summary>
        private void OnHalloweenClicked()
        {
            HandleToggleClicked(_HalloweenToggleName);
        }

        /// <summary>
        /// User clicked on the Thanksgiving toggle...
        /// </summary>
        private void OnThanksgivingClicked()
        {
            HandleToggleClicked(_ThanksgivingToggleName);
        }

        /// <summary>
        /// User clicked on the Winter Holidays toggle...
        /// </summary>
        private void OnWinterHolidaysClicked()
        {
            HandleToggleClicked(_WinterHolidaysToggleName);
        }

        #endregion
        /// <summary>
        /// Each of these properties does a dictionary lookup on every access and returns null until
        /// SetupPointerEventHandler has cached the toggle.
        /// </summary>
        private ToggleButtonAnimatorController BoysToggle => GetToggle(_boysToggleName);
        private ToggleButtonAnimatorController GirlsToggle => GetToggle(_girlsToggleName);
        private ToggleButtonAnimatorController HalloweenToggle => GetToggle(_HalloweenToggleName);
        private ToggleButtonAnimatorController ThanksgivingToggle => GetToggle(_ThanksgivingToggleName);
        private ToggleButtonAnimatorController WinterHolidaysToggle => GetToggle(_WinterHolidaysToggleName);

        /// <summary>
        /// Returns null while _toggleButtons has not been created or the name has not been
        /// registered. ResetTogglesCoroutine polls for exactly that condition.
        /// </summary>
        private ToggleButtonAnimatorController GetToggle(string name)
        {
            ToggleButtonAnimatorController val = null;
            if (_toggleButtons != null && _toggleButtons.ContainsKey(name))
            {
                if (!_toggleButtons.TryGetValue(name, out val))
                {
                    Debug.LogError("Toggle " + name + " not found in ParentSettingsGeneralPage");
                }
            }

            return val;
        }

        private void HandleToggleClicked(string toggleName)
        {
            // Flips the clicked toggle, then saves. A click on boys with Boys On and Girls Off
            // leaves both Off, so Girls is forced On and marked dirty, and both clothing values
            // are then sent. The decoration cases log one analytics event per click here, while
            // clothing analytics are logged in UpdateApi.
            switch (toggleName)
            {
                case _boysToggleName:
                    BoysToggle.OnClicked();
                    // If both boys and girls are both off, turn on the other one
                    if (GirlsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off &&
                        BoysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off)
                    {
                        GirlsToggle.SetToggleState(ToggleButtonAnimatorController.ToggleStateValues.On, true);
                    }
                    break;
                case _girlsToggleName:
                    GirlsToggle.OnClicked();
                    // If both boys and girls are both off, turn on the other one
                    if (GirlsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off &&
                        BoysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off)
                    {
                        BoysToggle.SetToggleState(ToggleButtonAnimatorController.ToggleStateValues.On, true);
                        
                    }
                    break;
                case _HalloweenToggleName:
                    HalloweenToggle.OnClicked();
                    var halloweenIsOn = HalloweenToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:decorations Halloween:" + (halloweenIsOn ? "on" : "off")));
                    break;
                case _ThanksgivingToggleName:
                    ThanksgivingToggle.OnClicked();
                    var thanksgivingIsOn = ThanksgivingToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:decorations Thanksgiving:" + (thanksgivingIsOn ? "on" : "off")));
                    break;
                case _WinterHolidaysToggleName:
                    WinterHolidaysToggle.OnClicked();
                    var winterHolidaysIsOn = WinterHolidaysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:decorations Winter Holidays:" + (winterHolidaysIsOn ? "on" : "off")));
                    break;
            }


            // For accounts that are not all-users that have current master settings, one request
            // is made. Otherwise each member in the cached settings list gets its own UpdateApi
            // call and its own request, so three members mean three requests.
            if (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                // only update the current master user's settings
                UpdateApi(UserDataManager.instance.CurrentMasterUserSettings);
            }
            else
            {
                // update each user's setting
                foreach (UserSettings userSetting in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
                {
                    UpdateApi(userSetting);
                }
            }
        }

        /// <summary>
        /// Only toggles that are both dirty and visible are written. They go into the
        /// cached setting passed in and into the request's optional fields; untouched fields stay
        /// unset in the request. Analytics runs once per member, so saving for three children logs
        /// three events for each changed toggle.
        /// </summary>
        private void UpdateApi(UserSettings userSetting)
        {
            // Each call builds a one-element list. The required part carries only memberID, and
            // the optional part is filled below field by field.
            List<SetUserSettingsInput.UserSettings> userSettingsList = new List<SetUserSettingsInput.UserSettings>();
            var req = new SetUserSettingsInput.Required(userSetting.memberID);
            var opt = new SetUserSettingsInput.Optional();

            // update the girl is clothing toggle state if changed and active
            if (GirlsToggle.IsDirty && GirlsToggle.gameObject.activeInHierarchy)
            {
                // Any state other than On, including Middle, is written as false.
                var girlIsClothingOn = GirlsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                userSetting.clothingGirl = girlIsClothingOn;
                opt.clothingGirl = girlIsClothingOn;
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:clothing girl:" + (girlIsClothingOn ? "on" : "off")));
            }
            // update the boy ui clothing toggle state if changed and active
            if (BoysToggle.IsDirty && BoysToggle.gameObject.activeInHierarchy)
            {
                var boyIsClothingOn = BoysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                userSetting.clothingBoy = boyIsClothingOn;
                opt.clothingBoy = boyIsClothingOn;
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:clothing boy:" + (boyIsClothingOn ? "on" : "off")));
            }
            // update the decoration toggle states if changed and active
            if (HalloweenToggle.IsDirty && HalloweenToggle.gameObject.activeInHierarchy)
            {
                // No analytics here, because HandleToggleClicked already logged the decoration
                // change once per click.
                var halloweenIsOn = HalloweenToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                userSetting.decorationsHalloween = halloweenIsOn;
                opt.decorationsHalloween = halloweenIsOn;
            }
            if (ThanksgivingToggle.IsDirty && ThanksgivingToggle.gameObject.activeInHierarchy)
            {
                var thanksgivingIsOn = ThanksgivingToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                userSetting.decorationsThanksgiving = thanksgivingIsOn;
                opt.decorationsThanksgiving = thanksgivingIsOn;
            }
            if (WinterHolidaysToggle.IsDirty && WinterHolidaysToggle.gameObject.activeInHierarchy)
            {
                var winterHolidaysIsOn = WinterHolidaysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
                userSetting.decorationsWinterHolidays = winterHolidaysIsOn;
                opt.decorationsWinterHolidays = winterHolidaysIsOn;
            }

            // The required and optional parts are combined into one entry, which is then wrapped
            // as the request input.
            SetUserSettingsInput.UserSettings newUserSetting = new SetUserSettingsInput.UserSettings(req, opt);
            userSettingsList.Add(newUserSetting);

            SetUserSettingsInput input = new SetUserSettingsInput(userSettingsList);

            // The result comes back through the two callbacks below. This method does not wait for
            // it.
            UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError);
        }

        /// <summary>
        /// Clears the dirty flags on all five toggles first, so a later click sends only what
        /// changes after this point. It then copies the returned values into the cached settings.
        /// </summary>
        private void OnSetUserSettingsSuccess(SetUserSettings payload)
        {
            GirlsToggle.ResetDirty();
            BoysToggle.ResetDirty();
            HalloweenToggle.ResetDirty();
            ThanksgivingToggle.ResetDirty();
            WinterHolidaysToggle.ResetDirty();

            if (payload != null)
            {
                foreach (SetUserSettingsUserSettings userSetting in payload.userSettings)
                {
                    // Members are matched by memberID. A returned member that is not in the cached
                    // list is skipped.
                    UserSettings userSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings.Find(x => x.memberID == userSetting.memberID);
                    // update the cached userSetting
                    if (userSettings != null)
                    {
                        // Only values whose toggle is visible are copied, which matches UpdateApi
                        // sending only visible toggles.
                        if(BoysToggle.gameObject.activeInHierarchy) userSettings.clothingBoy = userSetting.clothingBoy;
                        if (GirlsToggle.gameObject.activeInHierarchy) userSettings.clothingGirl = userSetting.clothingGirl;
                        if (HalloweenToggle.gameObject.activeInHierarchy) userSettings.decorationsHalloween = userSetting.decorationsHalloween;
                        if (ThanksgivingToggle.gameObject.activeInHierarchy) userSettings.decorationsThanksgiving = userSetting.decorationsThanksgiving;
                        if (WinterHolidaysToggle.gameObject.activeInHierarchy) userSettings.decorationsWinterHolidays = userSetting.decorationsWinterHolidays;
                    }
                }
            }

            // A null payload still clears the dirty flags above and is logged here.
            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
        }

        private void OnSetUserSettingsError(IEndpointError error)
        {
            // Only logs. The dirty flags stay set, so the next toggle click sends those fields
            // again.
            Debug.Log("OnSetUserSettingsError | error contents: " + error);
        }

    }

}
