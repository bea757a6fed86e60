/*
 * Shows the permissions rows of parent settings and keeps their toggles in step with user
 * settings. Start maps child button names to tap handlers, shows only the rows allowed for the
 * market and starts a coroutine that waits until SetupPointerEventHandler has registered both
 * toggles. That coroutine then sets each toggle from the current user's flags, or from all users'
 * flags on an all-users account. A tap flips a toggle and sends one SetUserSettings request per
 * affected member. The success callback then copies the server's values back into the local user
 * settings list.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsPermissionsPage : GroupedPage
    {
		/// <summary>
		/// Key of this page's entry in the GetAssets payload map.
		/// </summary>
		private const string _assetsKey = "ParentsHome";

		/// <summary>
		/// Child GameObject names; SetupPointerEventHandler matches children against these to
		/// attach tap handlers and register toggles.
		/// </summary>
		private const string _languageToggle = "LanguageToggleButton";
		private const string _spendingTickets = "SpendingTicketsButton";
		private const string _timeLimit = "TimeLimitButton";

		/// <summary>
		/// Paths relative to this page's transform, resolved with transform.Find.
		/// </summary>
		private const string _toggleLanguageUSIconPath = "Viewport/Content/LanguageToggle/GroupedPageButton/LanguageToggleButton/UserAvatar";
		private const string _toggleLanguageJPIconPath = "Viewport/Content/LanguageToggle/GroupedPageButton/LanguageToggleButton/UserAvatar_JP";
		private const string _toggleLanguageLearnmorePath = "Viewport/Content/LanguageToggle/LearnMore/ShortText_withLearnMore";

		private const string _spendingTicketsLearnmorePath = "Viewport/Content/SpendingTickets/LearnMore/ShortText_withLearnMore";
		private const string _timeLimitPath = "Viewport/Content/TimeLimit";
		private const string _languageTogglePath = "Viewport/Content/LanguageToggle";
		private const string _spendingTicketsPath = "Viewport/Content/SpendingTickets";

		private const string _LearnMore_SpendingTickets_COM = "Viewport/Content/SpendingTickets/LearnMore_COM";
		private const string _LearnMore_SpendingTickets_CN = "Viewport/Content/SpendingTickets/LearnMore_CN";
		private const string _LearnMore_SpendingTickets_Parent_COM = "Viewport/Content/SpendingTickets/LearnMore_Parent";
		private const string _LearnMore_SpendingTickets_AllUser_COM = "Viewport/Content/SpendingTickets/LearnMore_AllUsers";

		/// <summary>
		/// Confirmation popup prefab for all-users accounts, chosen by device type in
		/// OnSpendingTicketsButton.
		/// </summary>
		private const string CONFIRMATION_POPUP_TABLET_PREFAB_NAME = "Settings_ConfimationAllUsers_Tablet";
		private const string CONFIRMATION_POPUP_PHONE_PREFAB_NAME = "Settings_ConfimationAllUsers_Phone";

		private Button _toggleLanguageLearnMoreBtn;
		private Button _spendingTicketsLearnMoreBtn;

		/// <summary>
		/// Child name to tap handler, built in Start and read by SetupPointerEventHandler.
		/// </summary>
		private Dictionary<string, System.Action> _childActions;
		
		/// <summary>
		/// Filled by SetupPointerEventHandler. GetToggle returns null until a name is registered
		/// here, which the waiting coroutines poll for.
		/// </summary>
		private Dictionary<string, ToggleButtonAnimatorController> _toggleButtons;

		private Dictionary<string, string> _audioAssets = new Dictionary<string, string>();
		
		/// <summary>
		/// Called by ParentSettingsLoader.HandleSC on each page load and by
		/// InitDataFromAPICoroutine; both paths end in a fresh toggle reset.
		/// </summary>
		public override void InitPage()
        {
            StartCoroutine(ResetTogglesCoroutine());
        }

		private IEnumerator ResetTogglesCoroutine()
        {
            // Waits one frame at a time until both toggles are registered, so no toggle is read
            // before it exists.
            while (LanguageToggle == null || SpendingTicketsToggle == null)
			{
				yield return null;
			}
			// Hidden rows are skipped, so their toggles keep whatever state they had.
			if (LanguageToggle.gameObject.activeInHierarchy)
			{
				var languageToggleState =  GetLanguageToggleState();
				LanguageToggle.SetToggleState(languageToggleState, false);
			}
			if (SpendingTicketsToggle.gameObject.activeInHierarchy)
			{
				var spendingToggleState =  GetSpendingToggleState();
				SpendingTicketsToggle.SetToggleState(spendingToggleState, false);
			}
        }

        private ToggleButtonAnimatorController.ToggleStateValues GetLanguageToggleState()
        {
	        ToggleButtonAnimatorController.ToggleStateValues toggleState;
	        // An all-users account reflects every user, while a single account uses only the
	        // current master user's flag.
	        if (UserDataManager.instance.IsAllUsersAccount())
	        {
		        toggleState = GetLanguageToggleStateAllUsers();
	        }
	        else
	        {
		        toggleState = UserDataManager.instance.CurrentMasterUserSettings.allowLangToggle
			        ? ToggleButtonAnimatorController.ToggleStateValues.On
			        : ToggleButtonAnimatorController.ToggleStateValues.Off;
	        }

	        return toggleState;
        }

        /// <summary>
        /// Combines the language flag of all users. A null or empty list gives Off, matching values
        /// give that value, and any disagreement gives Middle. For example, [true, true, false]
        /// gives Middle and [true, true] gives On.
        /// </summary>
        private ToggleButtonAnimatorController.ToggleStateValues GetLanguageToggleStateAllUsers()
        {
	        List<UserSettings> userSettings =
		        UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;

	        if (userSettings == null || userSettings.Count < 1)
	        {
		        return ToggleButtonAnimatorController.ToggleStateValues.Off;
	        }

	        bool firstValue = userSettings[0].allowLangToggle;
	        // Starts at 1 because entry 0 supplies the value compared against.
	        for(int i = 1; i < userSettings.Count; i++)
	        {
		        if(userSettings[i].allowLangToggle != firstValue)
		        {
			        return ToggleButtonAnimatorController.ToggleStateValues.Middle;
		        }
	        }
	        
	        return firstValue ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        private ToggleButtonAnimatorController.ToggleStateValues GetSpendingToggleState()
        {
	        ToggleButtonAnimatorController.ToggleStateValues toggleState;
	        if (UserDataManager.instance.IsAllUsersAccount())
	        {
		        toggleState = GetSpendingToggleStateAllUsers();
	        }
	        else
	        {
		        toggleState = UserDataManager.instance.CurrentMasterUserSettings.allowSpendTickets
			        ? ToggleButtonAnimatorController.ToggleStateValues.On
			        : ToggleButtonAnimatorController.ToggleStateValues.Off;
	        }
	        return toggleState;
        }

        /// <summary>
        /// Same rule as GetLanguageToggleStateAllUsers, applied to allowSpendTickets; for example,
        /// [false, false] gives Off.
        /// </summary>
        private ToggleButtonAnimatorController.ToggleStateValues GetSpendingToggleStateAllUsers()
        {
	        List<UserSettings> userSettings =
		        UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings;

	        if (userSettings == null || userSettings.Count < 1)
	        {
		        return ToggleButtonAnimatorController.ToggleStateValues.Off;
	        }

	        bool firstValue = userSettings[0].allowSpendTickets;
	        for (int i = 1; i < userSettings.Count; i++)
	        {
		        if (userSettings[i].allowSpendTickets != firstValue)
		        {
			        return ToggleButtonAnimatorController.ToggleStateValues.Middle;
		        }
	        }

	        return firstValue ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
        }

        protected override void Start()
		{
			Debug.Log("registering usersettings buttons");
			// Both dictionaries are created before anything else, because SetupPointerEventHandler
			// reads them and the coroutines wait on _toggleButtons being non-null.
			_toggleButtons = new Dictionary<string, ToggleButtonAnimatorController>(2);
			_childActions = new Dictionary<string, System.Action>
			{
				{ _languageToggle, OnLanguageToggleButton },
				{ _spendingTickets, OnSpendingTicketsButton },
				{ _timeLimit, OnTimeLimitButton }
			};
			
			InitDataFromAPI();
			DisableUnusedPanel();
			SetupLearnMore();

			base.Start();
		}

        /// <summary>
        /// Hides all three rows, then shows them again by market. US shows only spending tickets.
        /// JP shows spending tickets, plus the language toggle only when a single, non-parent
        /// user's settings are loaded. Every other market shows all three rows.
        /// </summary>
        public void DisableUnusedPanel()
        {
	        Transform timeLimitTransform = transform.Find(_timeLimitPath);
	        Transform spendingTicketsTransform = transform.Find(_spendingTicketsPath);
	        Transform languageToggleTransform = transform.Find(_languageTogglePath);

	        if (timeLimitTransform != null)
	        {
		        timeLimitTransform.gameObject.SetActive(false);
	        }

	        if (spendingTicketsTransform != null)
	        {
		        spendingTicketsTransform.gameObject.SetActive(false);
	        }

	        if (languageToggleTransform != null)
	        {
		        languageToggleTransform.gameObject.SetActive(false);
	        }

			if (AppData.Market == MarketInfo.US)
			{
				spendingTicketsTransform.gameObject.SetActive(true);
			}
			else if (AppData.Market == MarketInfo.JP)
			{
				if (!UserDataManager.instance.IsAllUsersAccount()
				    && UserDataManager.instance.CurrentMasterUserSettings != null
				    && !UserDataManager.instance.CurrentMasterUserSettings.isParent)
				{
					languageToggleTransform.gameObject.SetActive(true);
				}
				spendingTicketsTransform.gameObject.SetActive(true);
			}
			else
			{
				timeLimitTransform.gameObject.SetActive(true);
				languageToggleTransform.gameObject.SetActive(true);
				spendingTicketsTransform.gameObject.SetActive(true);
			}
		}

        /// <summary>
        /// Shows the CN learn-more object under spending tickets when it exists in the hierarchy.
        /// </summary>
        void SetupLearnMore()
        {
	        Transform spendingTicketsTransform = transform.Find(_LearnMore_SpendingTickets_COM);

	        spendingTicketsTransform = transform.Find(_LearnMore_SpendingTickets_CN);
	        if (spendingTicketsTransform != null)
	        {
		        spendingTicketsTransform.gameObject.SetActive(true);
	        }
        }
        
        /// <summary>
        /// Runs from both OnEnable and Start. The null checks in SetupObjectReferences keep each
        /// learn-more listener from being added twice.
        /// </summary>
        private void InitDataFromAPI()
		{
			SetupObjectReferences();
			StartCoroutine(InitDataFromAPICoroutine());
		}

		private void SetupObjectReferences()
		{
			if (_toggleLanguageLearnMoreBtn == null)
			{
				Transform learnMoreTextTransform = transform.Find(_toggleLanguageLearnmorePath);
				if (learnMoreTextTransform != null)
				{
					_toggleLanguageLearnMoreBtn = learnMoreTextTransform.GetComponent<Button>();
					if (_toggleLanguageLearnMoreBtn != null)
					{
						_toggleLanguageLearnMoreBtn.onClick.AddListener(OnToggleLanguageLearnMore);
					}
				}
			}
			if (_spendingTicketsLearnMoreBtn == null)
			{
				Transform learnMoreTextTransform = transform.Find(_spendingTicketsLearnmorePath);
				if (learnMoreTextTransform != null)
				{
					_spendingTicketsLearnMoreBtn = learnMoreTextTransform.GetComponent<Button>();
					if (_spendingTicketsLearnMoreBtn != null)
					{
						_spendingTicketsLearnMoreBtn.onClick.AddListener(OnSpendingTicketsLearnMore);
					}
				}
			}
		}

		private void OnToggleLanguageLearnMore()
		{
			AnalyticsReceiver.instance.LogClickEvent($"native parents:native settings:native permissions:native enable language toggle:native learn more:{CYDAVIK.DalneTia.UserData.UserDataManager.instance.SelectedIsParentAsString}");
		}
		
		private void OnSpendingTicketsLearnMore()
		{
			AnalyticsReceiver.instance.LogClickEvent($"native parents:native settings:native permissions:native spending tickets:native learn more:{UserDataManager.instance.SelectedIsParentAsString}");
		}

		/// <summary>
		/// In Unity, OnEnable runs before Start on first activation, so _toggleButtons may still be
		/// null here; the coroutine started below waits for it.
		/// </summary>
		protected override void OnEnable()
		{	
			InitDataFromAPI();
			base.OnEnable();
		}

		private IEnumerator InitDataFromAPICoroutine()
		{
			// Polls every frame until both toggles are registered, the user data manager exists
			// and settings are available: either an all-users account or a loaded current master
			// user.
			while (LanguageToggle == null || SpendingTicketsToggle == null || _toggleButtons == null ||
			       UserDataManager.instance == null ||
			       (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings == null))
			{
				yield return null;
			}

			if (UserDataManager.instance.IsAllUsersAccount() || UserDataManager.instance.CurrentMasterUserSettings != null)
			{
				InitPage();
			}
		}

		public override void SetContentCamera(Camera cam)
		{
			// Passing true also reaches learn-more cells on inactive rows, such as rows hidden by
			// DisableUnusedPanel.
			MediumRowCells_VerticalPanel_LearnMore[] arr = transform.GetComponentsInChildren<MediumRowCells_VerticalPanel_LearnMore>(true);
			foreach (var item in arr)
			{
				item.SetContentCamera(cam);
			}
		}

		/// <summary>
		/// Only children whose names are in _childActions get a tap handler. Those that also have a
		/// ToggleButtonAnimatorController are registered under their name, while the time limit
		/// button only gets its handler. Dictionary.Add throws if the same name is registered
		/// twice.
		/// </summary>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			Debug.Log("SetupPointerEventHandler " + child.name);

			if (_childActions.TryGetValue(child.name, out var value))
			{
				pointerEventHandler.OnTapAction += value;

				ToggleButtonAnimatorController toggle = child.GetComponent<ToggleButtonAnimatorController>();
				if (toggle != null)
				{
					_toggleButtons.Add(child.name, toggle);
				}
			}
		}

		/// <summary>
		/// Hides the progress indicator and only logs when no asset map was stored.
		/// </summary>
		private void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

			if (_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
			}
		}
		
		/// <summary>
		/// Keeps the asset map under _assetsKey when a payload arrives; otherwise the previous map
		/// stays and an error is logged.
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

		private void OnBackPressed()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		public void ToggleLanguage()
		{
			TranslationManager.instance.ToggleLanguage_parent_dashboard();
		}
		
		/// <summary>
		/// Flips the visual state first, so that UpdateAPI sees the toggle as dirty with its new
		/// state. A single user gets one request; an all-users account gets one request per user in
		/// the list.
		/// </summary>
		private void OnLanguageToggleButton()
		{
			LanguageToggle.OnClicked();
			if (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings != null)
			{
				UpdateAPI(UserDataManager.instance.CurrentMasterUserSettings);
			}
			else
			{
				foreach (var userSetting in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
				{
					UpdateAPI(userSetting);
				}
			}
		}

		/// <summary>
		/// On an all-users account the change affects every user, so the toggle flips only after
		/// the confirmation popup calls back. A single user's toggle flips at once.
		/// </summary>
		private void OnSpendingTicketsButton()
		{
			if (UserDataManager.instance.IsAllUsersAccount())
			{
				if (QualityManager.GetDeviceType() == HandheldType.TABLET)
				{
					BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_TABLET_PREFAB_NAME, OnSpendingTicketsConfirmationPopupInstantiated, null, this);
				}
				else
				{
					BundleStorage.instance.GetInstantiatedGameObject(CONFIRMATION_POPUP_PHONE_PREFAB_NAME, OnSpendingTicketsConfirmationPopupInstantiated, null, this);
				}
			}
			else
			{
				OnSpendingTicketsButtonConfirmed();
			}
		}

		/// <summary>
		/// If the instantiated object has no ParentSettingAllUserConfirmationPopup, no callback is
		/// wired and the toggle stays unchanged.
		/// </summary>
		private void OnSpendingTicketsConfirmationPopupInstantiated(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			ParentSettingAllUserConfirmationPopup confirmationPopup = obj.GetComponent<ParentSettingAllUserConfirmationPopup>();
			if (confirmationPopup != null)
			{
				confirmationPopup.ConfirmButtonCallback = OnSpendingTicketsButtonConfirmed;
			}
		}

		private void OnSpendingTicketsButtonConfirmed()
		{
			SpendingTicketsToggle.OnClicked();
			if (!UserDataManager.instance.IsAllUsersAccount() && UserDataManager.instance.CurrentMasterUserSettings != null)
			{
				UpdateAPI(UserDataManager.instance.CurrentMasterUserSettings);
			}
			else
			{
				foreach (var userSetting in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
				{
					UpdateAPI(userSetting);
				}
			}
		}

		/// <summary>
		/// ParentSettingsLoader.HandleSC shows this page when a page of that name is registered.
		/// </summary>
		private void OnTimeLimitButton()
		{
			Transmitter.instance.Send(new LoadPageSC("SettingsTimeLimit")); 
		}

		/// <summary>
		/// Builds a request for one member that sets only the fields whose toggle is dirty and
		/// visible. The same value is written into the local settings right away, and an analytics
		/// event is logged for each. Dirty flags are not cleared here; OnSetUserSettingsSuccess
		/// clears them.
		/// </summary>
		private void UpdateAPI(UserSettings userSetting)
		{
			var required = new SetUserSettingsInput.Required(userSetting.memberID);
			var optional = new SetUserSettingsInput.Optional();

			if (LanguageToggle.IsDirty && LanguageToggle.gameObject.activeInHierarchy)
			{
				var toggle = LanguageToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
				if (userSetting != null)
				{
					userSetting.allowLangToggle = toggle;
				}
				optional.allowLangToggle = toggle;
				AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent($"@familySettings:enable language toggle:{(toggle ? "on" : "off")}"));
			}

			if (SpendingTicketsToggle.IsDirty && SpendingTicketsToggle.gameObject.activeInHierarchy)
			{
				var toggle = SpendingTicketsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On;
				if (userSetting != null)
				{
					userSetting.allowSpendTickets = toggle;
				}
				optional.allowSpendTickets = toggle;
				AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent($"@familySettings:allow spending tickets:{(toggle ? "on" : "off")}"));
			}

			// The list always holds exactly one entry, so an all-users change produces one request
			// per member.
			var setUserSettings = new SetUserSettingsInput.UserSettings(required, optional);
			var setUserSettingsList = new List<SetUserSettingsInput.UserSettings> { setUserSettings };
			var input = new SetUserSettingsInput(setUserSettingsList);

			UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError);
		}

		/// <summary>
		/// Clears both dirty flags, then copies each returned member's values into the local entry
		/// with the same memberID. Returned members missing locally are skipped, and each flag is
		/// copied only while its toggle row is visible.
		/// </summary>
		private void OnSetUserSettingsSuccess(SetUserSettings payload)
		{
			LanguageToggle.ResetDirty();
			SpendingTicketsToggle.ResetDirty();
			if (payload != null)
			{
				foreach (var userSetting in payload.userSettings)
				{
					UserSettings localUserSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings
						.Find(x => x.memberID == userSetting.memberID);
					if (localUserSettings != null)
					{
						if (LanguageToggle.gameObject.activeInHierarchy)
						{
							localUserSettings.allowLangToggle = userSetting.allowLangToggle;
						}
						if (SpendingTicketsToggle.gameObject.activeInHierarchy)
						{
							localUserSettings.allowSpendTickets = userSetting.allowSpendTickets;
						}
					}
				}
			}
			Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
		}

		/// <summary>
		/// Only logs. Local values already written by UpdateAPI stay in place, and the dirty flags
		/// stay set.
		/// </summary>
		private void OnSetUserSettingsError(IEndpointError error)
		{
			Debug.Log("OnSetUserSettingsError | error contents: " + error);
		}

		private ToggleButtonAnimatorController SpendingTicketsToggle => GetToggle(_spendingTickets);
		private ToggleButtonAnimatorController LanguageToggle => GetToggle(_languageToggle);

		/// <summary>
		/// Returns null while _toggleButtons is missing or the name is not yet registered; callers
		/// such as the waiting coroutines rely on this null.
		/// </summary>
		private ToggleButtonAnimatorController GetToggle(string toggleName)
		{
			ToggleButtonAnimatorController toggle = null;
			if (_toggleButtons != null && _toggleButtons.ContainsKey(toggleName))
			{
				if (!_toggleButtons.TryGetValue(toggleName, out toggle))
				{
					Debug.LogError("Could not find toggle " + toggleName + " ToggleButtonAnimatorController in ParentSettingsAudioPage");
				}
			}

			return toggle;
		}
	}
}
