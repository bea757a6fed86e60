using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Settings page for turning the daily time limit on or off and choosing its length.
    /// </summary>
    public class ParentSettingsTimeLimitPage : GroupedPage
    {
        // The path to the time limit Picker.
        private const string TIME_LIMIT_PICKER_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/TimeLimitPicker";
        /// <summary>
        /// These paths must match the prefab hierarchy. A missing object is silently left null by
        /// SetObjectReferences.
        /// </summary>
        private const string TIME_LIMIT_TOGGLE_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/GroupedPageButton/TimeLimitButton/ToggleButton";
        private const string BLOCKER_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/TimeLimitPicker/Blocker";
        private const string HORIZONTAL_LINE_TOP_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/HorizontalLine_divider_top";
        private const string HORIZONTAL_LINE_BOTTOM_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/HorizontalLine_divider_bottom";
        private const string CHILD_NAME_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/GroupedPageButton/TimeLimitButton/TextPanel/ChildName";

        private const string TIME_LIMIT_BUTTON = "TimeLimitButton";

        private TMPro.TextMeshProUGUI m_birthdaySelectionText;

        /// <summary>
        /// The picker used to choose the time limit hours and minutes
        /// </summary>
        private SmallRowCellPicker m_timeLimitPicker;

        /// <summary>
        /// This key is used to load assets like audio from the asset list. This asset list contains all the assets
        /// this group.
        /// </summary>
        private const string ASSETS_KEY = "ParentsHome";

        /// <summary>
        /// The child child actions is a dictionary mapping child names to their component actions.
        /// When a child is found while initializing, their actions will be retreived using their
        /// name as the key.
        /// </summary>
        private Dictionary<string, System.Action> m_childActions;

        /// <summary>
        /// Stores and mutates the time limit on/off button's state
        /// </summary>
        private ToggleButtonAnimatorController m_timeToggleButton;

        private TextToTranslate_ParentDashboard m_translationScript;

        /// <summary>
        /// Shows or hides the blocker for the time limit picker based on toggle state
        /// </summary>
        private GameObject m_blockerGameObject;

        /// <summary>
        /// Shows or hides the top divider for child language based on toggle state
        /// </summary>
        private Image m_topDivider;

        /// <summary>
        /// Shows or hides the bottom divider for child language based on toggle state
        /// </summary>
        private Image m_bottomDivider;

        /// <summary>
        /// This bool is used to tell the API to save the values of the picker. Sets true on user interaction with picker choice, false after 
        /// saving the picker value
        /// </summary>
        private bool m_timeValueDirty;
        /// <summary>
        /// Displays the child's name
        /// </summary>
        private Text m_childNameText;
        /// <summary>
        /// Set once the picker has been initialized from the saved settings
        /// </summary>
        private bool m_hasFinishedInit;

        /// <summary>
        /// Forces the next UpdateAPI to send the picker minutes even when m_timeValueDirty is
        /// false. It is set by HandleSavingTime and cleared once a non-zero value is sent.
        /// </summary>
        private bool m_apiOverride;

        /// <summary>
        /// Coroutine used to handle setting time to 15 minutes when 0 hr 0 min is selected
        /// </summary>
        private Coroutine m_handleZeroCoroutine;
        /// <summary>
        /// Coroutine used to handle checking time limit API during 1st time account opening
        /// </summary>
        private Coroutine m_handleFirstTimeAccountSavingCoroutine;

        /// <summary>
        /// Holds the latest value per changed setting for the time-limit analytics event.
        /// </summary>
        private Dictionary<string, string> m_analyticsKVP = new Dictionary<string, string>();

        /// <summary>
        /// Stores the asset data for audio
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        private ToggleButtonAnimatorController TimeLimitToggle { get { return m_timeToggleButton; } }

        protected override void Awake()
        {
            base.Awake();

            // Set child GameObject events for prefab
            m_childActions = new Dictionary<string, System.Action>()
            {
                { "BackButton", OnBackPressedEvent },
                { TIME_LIMIT_BUTTON, OnTimeLimitTogglePressed },
            };

            // Awake and OnEnable both call this, and each call starts its own initialization
            // coroutine.
            InitDataFromAPI();

            // The picker must exist at TIME_LIMIT_PICKER_PATH by now. SetObjectReferences ran
            // synchronously inside InitDataFromAPI, so a missing picker throws here.
            m_timeLimitPicker.FixLayout();
        }

        /// <summary> Finds the objects to handle time limit updates. </summary>
        private void SetObjectReferences()
        {
            Transform child = null;

            if (m_timeLimitPicker == null)
            {
                child = transform.Find(TIME_LIMIT_PICKER_PATH);
                if (child != null)
                {
                    // Cache reference
                    m_timeLimitPicker = child.GetComponent<SmallRowCellPicker>();

                    // Update the API whenever the picker values change.
                    m_timeLimitPicker.OnValuesChanged += OnTimeLimitUpdated;

                    m_timeLimitPicker.InitColumns();
                }
            }

            if (m_childNameText == null)
            {
                child = transform.Find(CHILD_NAME_PATH);
                if( child != null)
                {
                    //cache reference
                    m_childNameText = child.GetComponent<Text>();
                }
            }

            if (m_blockerGameObject == null)
            {
                child = transform.Find(BLOCKER_PATH);
                if (child != null)
                {
                    // Cache reference
                    m_blockerGameObject = child.gameObject;
                }
            }

            if (m_topDivider == null)
            {
                child = transform.Find(HORIZONTAL_LINE_TOP_PATH);
                if (child != null)
                {
                    // Cache reference
                    m_topDivider = child.GetComponent<Image>();
                }
            }

            if (m_bottomDivider == null)
            {
                child = transform.Find(HORIZONTAL_LINE_BOTTOM_PATH);
                if (child != null)
                {
                    // Cache reference
                    m_bottomDivider = child.GetComponent<Image>();
                }
            }
        }

        private void OnTimeLimitUpdated()
        {
            if (m_hasFinishedInit)
            {
                // The time is dirty only for a usable, non-zero choice. int.TryParse writes 0 on
                // failure, so -1 appears only when the picker reference is missing.
                m_timeValueDirty = SelectedHours != -1 && SelectedMinutes != -1 && !(SelectedHours == 0 && SelectedMinutes == 0);

                if (m_timeValueDirty)
                {
                    UpdateAPI();
                }
                //0 hours and 0 minutes is an invalid choice, so set 15 minutes
                else if(SelectedHours == 0 && SelectedMinutes == 0 && m_handleZeroCoroutine == null)
                {
                    // Clearing m_hasFinishedInit makes OnTimeLimitUpdated ignore the value-change
                    // events raised while the picker is forced to 0 h 15 min. HandleSavingTime
                    // sets it back once the save is reflected.
                    m_hasFinishedInit = false;
                    SetHours(0);
                    SetMinutes(15);
                    m_handleZeroCoroutine = StartCoroutine(HandleSavingTime());
                }
            }
        }

        private IEnumerator HandleSavingTime()
        {

            // Waits until the picker actually reports the forced value before saving it.
            while (SelectedMinutes == 0 && SelectedHours == 0)
            {
                yield return null;
            }

            // m_timeValueDirty is false on this path, so the override is what makes UpdateAPI
            // include siteTimeLimitMinutes.
            m_apiOverride = true;
            UpdateAPI();

            // OnSetUserSettingsSuccess writes the saved minutes into the cached settings, and this
            // loop waits on that cache. While 0 h 0 min remains stored, it keeps waiting.
            while ((SelectedHours != GetHoursAPI && SelectedMinutes != GetMinutesAPI) || (GetHoursAPI == 0 && GetMinutesAPI == 0))
            {
                yield return null;
            }

            m_hasFinishedInit = true;
            m_handleZeroCoroutine = null;
            // Both the zero-correction path and the first-time path run this coroutine, so both
            // handles are cleared here. That allows either path to start again later.
            m_handleFirstTimeAccountSavingCoroutine = null;
        }

        protected override void OnEnable()
        {
            // This is paired with RemoveListener in OnDisable, so the back button is handled only
            // while the page is enabled.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);

            if (IsShowing)
            {
                // The view event is logged only when the page is enabled while already showing.
                ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent($"native member::native parents::native settings::native permissions - daily time limit - {UserDataManager.instance.SelectedIsParentAsString}",
                                                                                "native member::native parents",
                                                                                $"native member::native parents::native settings::native permissions - daily time limit - {UserDataManager.instance.SelectedIsParentAsString}");
                AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
            }

            base.OnEnable();

            InitDataFromAPI();

            m_timeLimitPicker.FixLayout();
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);

            base.OnDisable();
        }

        /// <summary> Used to initialize the time limit picker from the APIs user settings. Called in Awake. Will initialize it after a set amount of frames. </summary>
        private void InitDataFromAPI()
        {
            SetObjectReferences();
            StartCoroutine(SetPickerActiveStateCoroutine());
        }

        /// <summary> Sets the picker active state by setting the source of truth toggle. Initializes the toggle, child name and time limit values. </summary>
        private IEnumerator SetPickerActiveStateCoroutine()
        {

            // m_timeToggleButton is assigned only in SetupPointerEventHandler, which may run after
            // this coroutine starts.
            if (TimeLimitToggle == null)
            {
                // Wait for the toggle reference to be set in SetupPointerEventHandler
                while (TimeLimitToggle == null)
                {
                    yield return null;
                }
            }

            // Set Child Name
            if (m_childNameText != null && UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.firstName != null)
            {
                m_childNameText.text = UserDataManager.instance.CurrentMasterUserSettings.firstName;
            }

            while (m_timeLimitPicker == null)
            {
                yield return null;
            }

            // Initialize the toggle, picker and dividers from the saved active state.
            if (TimeLimitToggle != null)
            {

                bool isActive = UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.siteTimeLimitActive;

                //Show as active or inactive
                ToggleButtonAnimatorController.ToggleStateValues state = isActive ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
                // Left is the "on" position and right is "off". The same mapping is read back in
                // UpdateAPI.
                TimeLimitToggle.SetToggleState(state, false);  // Param 2: drawAnimation - Immediately update the toggle position animation.

                m_timeLimitPicker.SetActiveState(isActive);
                SetDividerActive(isActive);
                // The blocker covers the picker while the limit is off, so its values cannot be
                // edited.
                m_blockerGameObject.SetActive(!isActive);
            }

            // First time account opening sets 8 hr 0 min
            if (m_timeLimitPicker != null && m_handleFirstTimeAccountSavingCoroutine == null)
            {
                // Falls back to 8 hours when there are no saved settings (-1/-1), when 0 hours 0
                // minutes is stored, or when the minutes are off the 15-minute grid. The picker
                // can only show 0, 15, 30 or 45 minutes. For example, 125 stored minutes gives 2 h
                // 5 min, and 5 % 15 != 0, so it resets to 8 h and saves that.
                if (((GetHoursAPI == -1) && (GetMinutesAPI == -1)) || ((GetHoursAPI == 0) && (GetMinutesAPI == 0)) || (GetMinutesAPI % 15 != 0))
                {
                    m_hasFinishedInit = false;
                    SetHours(8);
                    SetMinutes(0);
                    m_handleFirstTimeAccountSavingCoroutine = StartCoroutine(HandleSavingTime());
                }
                else
                {
                    m_hasFinishedInit = false;
                    SetHours(GetHoursAPI);
                    SetMinutes(GetMinutesAPI);
                }
            }

            // Keeps m_hasFinishedInit false until the picker reflects the stored value, so the
            // picker events raised by SetHours/SetMinutes above are not treated as user edits. It
            // also keeps waiting while the stored value is 0 h 0 min, until HandleSavingTime's
            // save lands in the cached settings.
            while ((SelectedHours != GetHoursAPI && SelectedMinutes != GetMinutesAPI) || (GetHoursAPI == 0 && GetMinutesAPI == 0))
            {
                yield return null;
            }

            m_hasFinishedInit = true;
        }

        /// <summary>
        /// Return an int for the amount of Hours from the API
        /// </summary>
        private int GetHoursAPI
        {
            get
            {
                int hours = -1;

                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    // Hours come from total minutes, so 150 stored minutes gives 2.
                    hours = UserDataManager.instance.CurrentMasterUserSettings.siteTimeLimitMinutes / 60;
                }

                return hours;
            }
        }

        /// <summary>
        /// Return an int for the amount of Minutes from the API
        /// </summary>
        private int GetMinutesAPI
        {
            get
            {
                int minutes = -1;

                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    // Minutes are the remainder, so 150 stored minutes gives 30.
                    minutes = UserDataManager.instance.CurrentMasterUserSettings.siteTimeLimitMinutes % 60;
                }

                return minutes;
            }
        }

        /// <summary>
        /// Return an int for the amoutn of Hours in the picker
        /// </summary>
        private int SelectedHours
        {
            get
            {
                int hours = -1;

                if (m_timeLimitPicker != null)
                {
                    // Column two holds hours and column one holds minutes.
                    int.TryParse(m_timeLimitPicker.pickerColumnTwoValue, out hours);
                }

                return hours;
            }
        }

        /// <summary>
        /// Return an int for the amount of Minutes in the picker
        /// </summary>
        private int SelectedMinutes
        {
            get
            {
                int minutes = -1;

                if (m_timeLimitPicker != null)
                {
                    int.TryParse(m_timeLimitPicker.pickerColumnOneValue, out minutes);
                }

                return minutes;
            }
        }

        /// <summary>
        /// Set the Hours from the API in the picker
        /// </summary>
        private void SetHours(int hours)
        {

            // Hours outside 0–23 are ignored and leave the picker unchanged. For example, 1500
            // stored minutes gives 25, and nothing is set.
            if ((hours >= 0) && (hours < 24))
            {
                m_timeLimitPicker.setPickerColumnTwoValue(hours.ToString());
            }
        }

        /// <summary>
        /// Set the Minutes from the API in the picker
        /// </summary>
        private void SetMinutes(int mins)
        {

            // Only the four values the minute column offers are accepted, and any other value is
            // ignored.
            if ((mins == 0) || (mins == 15) || (mins == 30) || (mins == 45))
            {
                m_timeLimitPicker.setPickerColumnOneValue(mins.ToString());
            }
        }

        /// <summary>
        /// Setups child actions for the page's buttons.
        /// </summary>
        /// <param name="child">Child GameObject from the prefab.</param>
        /// <param name="pointerEventHandler">The pointer event handler on the child.</param>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action action;
            // The child name must match a key in m_childActions. TIME_LIMIT_BUTTON is also used to
            // pick out the toggle.
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;

                // Cache the toggle reference from the time limit button.
                if (child.name == TIME_LIMIT_BUTTON)
                {
                    m_timeToggleButton = child.GetComponent<ToggleButtonAnimatorController>();
                }
            }
        }
        
        /// <summary>
        /// What script should do when native back button action is triggered
        /// </summary>
        /// <param name="command"></param>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                // sendNativeBack is false because this handler is already reacting to a
                // NativeBackButtonPressedSC. Sending another would re-enter it.
                OnBackPressed(false, true);

                // Refresh all user settings when no target child is set.
                if (!UserDataManager.instance.TargetChildSet)
                {
                    UserDataManager.instance.MasterUserData.GetAllUserSettings(null, null);
                }
            }
        }

        /// <summary>
        /// Sends pending analytics when the application quits.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (m_analyticsKVP.Keys.Count > 0)
            {
                // Pending changes are logged here as well, because quitting skips the back-button
                // path.
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent($"@familySettings:timeLimitsChanged:{UserDataManager.instance.SelectedIsParentAsString}", m_analyticsKVP));
            }
        }

        /// <summary>
        /// Hides the progress indicator and checks that the audio assets were loaded
        /// </summary>
        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            // m_audioAssets is set to null only when the payload's entry for ParentsHome is null.
            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// After GetAssets update, we'll cache the asset data.
        /// </summary>
        /// <param name="data"></param>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                // The indexer throws if the payload has no ParentsHome entry.
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError($"Could not download assets list from GetAssets, using key: {ASSETS_KEY}");
            }

            PreloadAudioButtons();
        }

        /// <summary> Updates the timelimit API with the given hour/minute. </summary>
        private void UpdateAPI()
        {
            SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(UserDataManager.instance.CurrentMasterUserSettings.memberID);
            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();

            // Only send the toggle state when it has changed and the toggle is visible.
            if (TimeLimitToggle.IsDirty)
            {
                if (TimeLimitToggle.gameObject.activeInHierarchy)
                {
                    // Left is "on", matching the state set in SetPickerActiveStateCoroutine.
                    bool isActive = ((int)TimeLimitToggle.ToggleState) == (int)ToggleButtonAnimatorController.ToggleStateValues.On ? true : false;

                    // Set false if 'right' is the highlighted state.
                    // "left" = On. Set true.
                    // "right" = Off. Set false.
                    optional.siteTimeLimitActive = isActive;

                    // Only the latest value per key is kept. The whole dictionary is logged on
                    // back navigation or quit.
                    if (!m_analyticsKVP.ContainsKey("siteTimeLimitActive"))
                    {
                        m_analyticsKVP.Add("siteTimeLimitActive", isActive.ToString());
                    }
                    else
                    {
                        m_analyticsKVP["siteTimeLimitActive"] = isActive.ToString();
                    }

                    m_timeLimitPicker.SetActiveState(isActive);
                    SetDividerActive(isActive);
                    m_blockerGameObject.SetActive(!isActive);
                    
                    // Clearing the dirty flag stops later time-only saves from resending the
                    // toggle state.
                    TimeLimitToggle.ResetDirty();
                }
            }

            if (m_timeValueDirty || m_apiOverride)
            {
                // Only send an update to the API if we're not setting 0hr 0min
                if (SelectedHours != 0 || SelectedMinutes != 0)
                {
                    // Calculate mins then set in API
                    optional.siteTimeLimitMinutes = (SelectedHours * 60) + SelectedMinutes;
                    
                    if (!m_analyticsKVP.ContainsKey("siteTimeLimitMinutes"))
                    {
                        m_analyticsKVP.Add("siteTimeLimitMinutes", optional.siteTimeLimitMinutes.Value.ToString());
                    }
                    else
                    {
                        m_analyticsKVP["siteTimeLimitMinutes"] = optional.siteTimeLimitMinutes.Value.ToString();
                    }

                    if (m_timeValueDirty)
                    {
                        // Done setting m_timeValueDirty, reset it
                        m_timeValueDirty = false;
                    }

                    if (m_apiOverride)
                    {
                        m_apiOverride = false;
                    }
                }
            }

            var userSettings = new SetUserSettingsInput.UserSettings(required, optional);
            var input = new SetUserSettingsInput(new List<SetUserSettingsInput.UserSettings>() { userSettings });

            // A request is sent on every call, even when neither optional field was filled in.
            UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError);
        }

        private void SetDividerActive(bool value)
        {
            // The bottom divider is colored to match the toggle state. The top divider always uses
            // the inactive color.
            Color activeColor = value ? HexToColor("0b45a9") : HexToColor("e0e0e0");
            m_bottomDivider.color = activeColor;
            m_topDivider.color = HexToColor("e0e0e0");
        }

        public Color HexToColor(string hex)
        {
            // Expects exactly six hex digits with no leading '#', and always produces full
            // opacity.
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

            return new Color32(r, g, b, 255);
        }

        /// <summary>
        /// Successful API call! Yay!
        /// </summary>
        /// <param name="payload"></param>
        private void OnSetUserSettingsSuccess(CYDAVIK.DalneTia.Models.Parent.SetUserSettings payload)
        {
            foreach (SetUserSettingsUserSettings userSettings in payload.userSettings)
            {
                foreach (UserSettings settings in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
                {
                    if (settings.memberID == userSettings.memberID)
                    {
                        // Only the minutes are copied into the cached settings. The loops in
                        // SetPickerActiveStateCoroutine and HandleSavingTime depend on this.
                        settings.siteTimeLimitMinutes = userSettings.siteTimeLimitMinutes;
                    }
                }
            }

            Debug.Log($"OnSetUserSettingsSuccess | Payload contents: {payload.ToString()}");
        }

        /// <summary>
        /// Logs the API error.
        /// </summary>
        /// <param name="error"></param>
        private void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log($"OnSetUserSettingsError | error contents: {error.ToString()}");

            if (m_handleZeroCoroutine != null || m_handleFirstTimeAccountSavingCoroutine != null)
            {
                if (m_handleZeroCoroutine != null)
                {
                    StopCoroutine(m_handleZeroCoroutine);
                    m_handleZeroCoroutine = null;
                }

                if (m_handleFirstTimeAccountSavingCoroutine != null)
                {
                    StopCoroutine(m_handleFirstTimeAccountSavingCoroutine);
                    m_handleFirstTimeAccountSavingCoroutine = null;
                }

                m_hasFinishedInit = true;
            }
        }

        /// <summary>
        /// Called when our back button is pressed.
        /// </summary>
        private void OnBackPressedEvent()
        {
            OnBackPressed();
        }
        
        /// <summary>
        /// Routes back button press to the correct page
        /// </summary>
        private void OnBackPressed(bool sendNativeBack = true, bool sendAnalytics = false)
        {
            if (sendAnalytics && m_analyticsKVP.Keys.Count > 0)
            {
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent($"@familySettings:timeLimitsChanged:{UserDataManager.instance.SelectedIsParentAsString}", m_analyticsKVP));
            }

            if (sendNativeBack)
            {
                Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
            }
        }

        /// <summary>
        /// This event is sent when the user presses the time limit toggle button
        /// </summary>
        private void OnTimeLimitTogglePressed()
        {
            // The toggle state changes first, so UpdateAPI sees it as dirty and sends the new
            // state.
            TimeLimitToggle.OnClicked();
            UpdateAPI();
        }
    }
}
