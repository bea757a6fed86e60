/*
 * Runs the app's persistent navigation bar as a singleton page: it listens for Transmitter
 * messages, chooses which nav buttons show for the current account, connection and screen shape,
 * and turns taps into navigation requests, popups or offline content. Awake finds buttons by child
 * name, maps names to tap actions and calls Regenerate. Regenerate is the central refresh: it
 * applies account state, then aspect-ratio trimming, then the option panel and language icon
 * updates, then the search blacklist, so later steps override earlier ones. ManageShellAlpha shows
 * or hides the whole bar separately through a CanvasGroup. The handlers share offline,
 * pending-reload and regeneration-lock flags that Regenerate reads.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

using TMPro;

using CYDAVIK.Core.V1.Utils;

using CYDAVIK.Core.Utils.V2;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Scenes;

using CYDAVIK.Pages.V1;


using CYDAVIK.WebServices.V1;

using CYDAVIK.Analytics.V1;

using CYDAVIK.UI.V1;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Models.UserDataPayload;

using CYDAVIK.DalneTia.Models.Homepage;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.DalneTia.Models.Parent;

using CYDAVIK.Core.ConnectivityManager;

using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.DalneTia.Shell
{
	public class Shell : BasePageWithParameters
	{
		/// <summary>
		/// Navigation target for the avatar button; it is also checked against the scene blacklist
		/// before sending.
		/// </summary>
		private const string ABOUT_ME_LINK = "AboutMe";

		/// <summary>
		/// Hierarchy path from this object to the panel holding the nav buttons; used to find
		/// button containers, the language icon and the layout group.
		/// </summary>
		private const string NAVIGATION_BUTTONS_PREFAB_LINK = "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel";

		//This constant refers to how many characters we will allow our avatar name change to use
		//Avatar name is on the navbar which is 160 px wide
		private const int MAX_AVATAR_NAME_LENGTH = 14;

		//minimum accepted avatar image size (in pixels)
		private const int MIN_AVATAR_SIZE = 8;

		// Guard checks for page location strings
		private const string TEACHER_LANDING_LOCATION = "TeacherLanding";
		/// <summary>
		/// Where the home button sends teacher master accounts and users whose go-to location is
		/// TEACHER_LANDING_LOCATION.
		/// </summary>
		private const string STUDENT_HOMEPAGE_LOCATION = "StudentHomepageMain";

		/// <summary>
		/// Navigation target for the search button, and the page name CheckBlacklist tests.
		/// </summary>
		private const string SEARCH_LINK = "Search";

		/// <summary>
		/// Set in Awake to true for any market other than US; it decides whether the language
		/// button or the change-user and new-session buttons are shown.
		/// </summary>
		public bool m_isInternational = false;

		public bool m_cameFromShellBackButton
		{
			get;
			set;
		}

		public bool m_isPhone = true;

		private bool m_isActive = true;

		/// <summary>
		/// Singleton reference set by the first Shell to wake; later copies destroy themselves in
		/// Awake.
		/// </summary>
		public static Shell instance
		{
			get;
			private set;
		}
		public float m_navBarWidth;
		/// <summary>
		/// Wide phones use a fixed 160 units; other devices read the nav bar's RectTransform width,
		/// so this value is in canvas units, not screen pixels.
		/// </summary>
		public float navBarWidth
		{
			get
			{
				return QualityManager.IsWidePhone ? 160f : m_navBar.GetComponent<RectTransform>().rect.width;
			}
			private set
			{
			}
		}

		//Dynamic resolution handling - NavBar Width in pixels
		public float m_navBarRealScreenWidth;

		/// <summary>
		/// Converts the nav bar width to screen pixels by the canvas scale factor, e.g. 160 units
		/// at scale 1.5 give 240 pixels.
		/// </summary>
		public float navBarRealScreenWidth
		{
			get
			{
				Debug.Log("Shell: Nav bar width: " + navBarWidth);
				Debug.Log("Shell: Canvas scaler: " + transform.GetComponent<Canvas>().scaleFactor);
				return navBarWidth * transform.GetComponent<Canvas>().scaleFactor;
			}
			private set
			{
			}
		}

		/// <summary>
		/// Mirrors whether ManageShellAlpha last showed (true) or hid (false) the bar; it starts
		/// true until Awake hides the bar.
		/// </summary>
		public bool isActive
		{
			get
			{
				return m_isActive;
			}
		}

		//------------------------------------------------------------------------------------------------

		protected override void Awake()
		{
			//Set audio assests key
			m_audioAssetsKey = "shell_audio";

			awakeComplete = false;

			// Listeners are added before the duplicate check, so a duplicate Shell also registers,
			// and its OnDestroy removes them again.
			Transmitter.instance.AddListener<ChangeShellPanelSC>(HandleSC);
			Transmitter.instance.AddListener<CYDAVIK.AppSession.V1.LoginSuccessSC>(HandleSC);
			Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
			Transmitter.instance.AddListener<CYDAVIK.AppSession.V1.LogoutSC>(HandleSC);
			Transmitter.instance.AddListener<LoadOfflineContentWebview>(HandleSC);
			Transmitter.instance.AddListener<ConnectionChangeStatusSC>(HandleSC);
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<CYDAVIK.Core.Rotations.V1.RotationsUpdatedSC>(HandleSC);

			if (instance != null)
			{
				//added line below to avoid the crash on active element when destroyed. ( called from AppSession.StartOnBoot() )
				awakeComplete = true;
				Destroy(gameObject);
				return;
			}
			m_isInternational = MarketAndLanguage.GetMarketLocation() != MarketLocation.US;

			base.Awake();

			// Keeps the bar alive across scene loads, so the same instance receives messages for
			// the whole session.
			DontDestroyOnLoad(gameObject);

			instance = this;

			m_navBar = transform.Find("NavBar").gameObject;

			m_cameFromShellBackButton = false;

			// Tap actions keyed by button GameObject name; SetupPointerEventHandler looks them up,
			// and ShellStateParentDemo can replace the avatar entry.
			m_childActions = new Dictionary<string, System.Action>
			{
				{"AvatarButton", OnAboutMePressed},
				{"HomeButton", OnHomePressed},
				{"ChangeUserButton", OnChangeUserPressed},
				{"LanguageButton", OnLanguagePressed},
				{"BackButton", OnBackPressed},
				{"NewSessionButton", OnStartNewSessionPressed},
				{"SearchButton", OnSearchPressed},
				{"OptionsButton", OnOptionPressed}
			};

			m_options = transform.Find("options").gameObject;

			// The option panel component is added at runtime to the "options" child; Regenerate
			// and several handlers call into it, so it must exist before Regenerate below.
			m_shellOptionPanel = m_options.gameObject.AddComponent<ShellOptionPanel>();

			// SetupButtons must run before the avatar lookups below, which read children of
			// m_avatarButton and so need the avatar button to exist.
			SetupButtons();

			m_avatarNameText = m_avatarButton.transform.Find("AvatarNameText").GetComponent<Text>();
			m_ticketText = m_avatarButton.transform.Find("TicketsText").GetComponent<TextMeshProUGUI>();
			m_avatarDefaultImage = m_avatarButton.transform.Find("DefaultAvatar").GetComponent<Image>();
			m_avatarCustomImageParent = m_avatarButton.transform.Find("UserAvatarMask");
			m_avatarCustomImage = m_avatarCustomImageParent.Find("UserAvatar").GetComponent<Image>();

			Regenerate();

			// These widths are computed after Regenerate, which therefore reported a width of 0;
			// the call below sends the real width.
			m_navBarWidth = QualityManager.IsWidePhone ? 160f : m_navBar.GetComponent<RectTransform>().rect.width;
			m_navBarRealScreenWidth = m_navBarWidth * transform.GetComponent<Canvas>().scaleFactor;

			LoadingIndicatorHandler.instance.UpdateShellWidth(Mathf.RoundToInt(m_navBarRealScreenWidth));

			print("CHANGE USER BUTTON EXISTS. Active?: " + m_changeUserButton.transform.parent.gameObject.activeSelf);
			// The bar starts hidden; a ChangeShellPanelSC or an offline webview message makes it
			// visible.
			ManageShellAlpha(false);

			// From here on, missing account type or current user data logs warnings instead of
			// staying silent.
			awakeComplete = true;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			Transmitter.instance.RemoveListener<ChangeShellPanelSC>(HandleSC);
			Transmitter.instance.RemoveListener<CYDAVIK.AppSession.V1.LoginSuccessSC>(HandleSC);
			Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
			Transmitter.instance.RemoveListener<CYDAVIK.AppSession.V1.LogoutSC>(HandleSC);
			Transmitter.instance.RemoveListener<LoadOfflineContentWebview>(HandleSC);
			Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(HandleSC);
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<CYDAVIK.Core.Rotations.V1.RotationsUpdatedSC>(HandleSC);
		}

		/// <summary>
		/// Shows or hides the whole bar on request, except in the entry scene, where it is left
		/// untouched.
		/// </summary>
		public void HandleSC(ChangeShellPanelSC command)
		{
			if (SceneManager.GetActiveScene().name == "ApplicationEntryPoint")
			{
				return;
			}

			// Forces the bar hidden when no user is logged in (unless an offline webview is open)
			// or when a parent-section scene is active; e.g. no user with m_offlineWebview true in
			// a normal scene follows command.isActive.
			if (UserDataManager.instance.GetCurrentUser() == null && !m_offlineWebview ||
				ELASceneChecker.IsSceneAParentSectionScene(SceneManager.GetActiveScene().name))
			{
				ManageShellAlpha(false);
			}
			else
			{
				ManageShellAlpha(command.isActive);
			}
		}

		public void HandleSC(CYDAVIK.AppSession.V1.LoginSuccessSC command)
		{
			Regenerate();
		}	

		public void HandleSC(CYDAVIK.AppSession.V1.LogoutSC command)
		{
			ManageShellAlpha(false);
		}

		/// <summary>
		/// After user data changes, the bar is rebuilt and parent notifications are requested; the
		/// badge updates asynchronously in OnBuildParentSuccess or OnBuildParentError.
		/// </summary>
		public void HandleSC(UserDataUpdatedSC command)
		{
			Regenerate();
			Homepage.BuildParent(OnBuildParentSuccess, OnBuildParentError);
			m_shellOptionPanel.UpdateNotification();
		}

		/// <summary>
		/// Sets the notification badge on the options button from the parent payload. On phones it
		/// shows only the my-account count, elsewhere the overall total; e.g. a total of 5 with
		/// my-account 0 hides the badge on a phone but shows 5 on a tablet. A null payload, null
		/// notifications or a total of 0 hide it.
		/// </summary>
		private void OnBuildParentSuccess(BuildParent payload)
		{
			if (m_optionsButton == null) return;

			if (payload != null && payload.notifications != null && payload.notifications.totalNotifications > 0)
			{
				Transform rubyTransform = m_optionsButton.transform.Find("ParentNotificationRuby");
				if (rubyTransform != null)
				{
					var notificationRuby = rubyTransform.GetComponent<ShellNotificationRuby>();
					if (notificationRuby != null)
					{
						if (CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType() == HandheldType.PHONE)
						{
							if (payload.notifications.myAccount.totalNotifications > 0)
							{
								notificationRuby.SetBody(true);
								notificationRuby.SetText(payload.notifications.myAccount.totalNotifications.ToString());
							}
							else
							{
								notificationRuby.SetBody(false);
							}
						}
						else
						{
							notificationRuby.SetBody(true);
							notificationRuby.SetText(payload.notifications.totalNotifications.ToString());
						}
					}
				}
			}
			else
			{
				Transform rubyTransform = m_optionsButton.transform.Find("ParentNotificationRuby");
				if (rubyTransform != null)
				{
					var notificationRuby = rubyTransform.GetComponent<ShellNotificationRuby>();
					if (notificationRuby != null)
					{
						notificationRuby.SetBody(false);
					}
				}
			}
		}

		/// <summary>
		/// A failed request hides the badge rather than leaving an earlier count on screen.
		/// </summary>
		private void OnBuildParentError(IEndpointError error) 
		{
			if (m_optionsButton == null) return;

			Transform rubyTransform = m_optionsButton.transform.Find("ParentNotificationRuby");
			if (rubyTransform != null)
			{
				var notificationRuby = rubyTransform.GetComponent<ShellNotificationRuby>();
				if (notificationRuby != null)
				{
					notificationRuby.SetBody(false);
				}
			}
		}

		/// <summary>
		/// Re-reads connectivity on any change and rebuilds, so SetShellState picks the offline or
		/// the online layout.
		/// </summary>
		public void HandleSC(ConnectionChangeStatusSC command)
		{
			m_isOffline = !ConnectivityManager.Instance.IsNetworkConnected();
			Regenerate();
		}

		/// <summary>
		/// Opening offline content forces offline mode and shows the bar even without a logged-in
		/// user, through m_offlineWebview.
		/// </summary>
		public void HandleSC(LoadOfflineContentWebview command)
		{
			m_isOffline = true;
			m_offlineWebview = true;
			ManageShellAlpha(true);
			Regenerate();
		}

		public void HandleSC(CYDAVIK.Core.Rotations.V1.RotationsUpdatedSC command)
		{
			Regenerate();
		}

		public void EnableNavigationBar()
		{
			m_navBar.SetActive(true);
		}

		public void DisableNavigationBar()
		{
			m_navBar.SetActive(false);
		}

		/// <summary>
		/// Rebuilds the bar's button layout. Order matters: SetShellState sets visibility from
		/// account state, FitResolution may then hide the language, change-user and new-session
		/// buttons, and CheckBlacklist last may hide search. Does nothing while m_doNotRegenerate
		/// is true.
		/// </summary>
		public void Regenerate()
		{
			Debug.Log("<color=#ffff00ff>Shell - Regenerate()</color>");

			if(m_doNotRegenerate == true)
			{
				return;
			}

			Debug.Log("Shell - Regenerate() start");

			SetShellState();
			FitResolution();

			Debug.Log("Shell - Telling Option to Regenerate");
			if(m_shellOptionPanel != null)
			{
				m_shellOptionPanel.Regenerate();
			}

			Debug.Log("Shell - Telling UpdateShellWidth");
			LoadingIndicatorHandler.instance.UpdateShellWidth(Mathf.RoundToInt(m_navBarRealScreenWidth));

			Debug.Log("Shell - Setting Toggle Language Icon");
			// The language icon loads in a coroutine, so it may change after Regenerate returns.
			StartCoroutine(SwitchLanguageImage());

			CheckBlacklist();

			Debug.Log("Shell - Regenerate() finish");
		}

		/// <summary>
		/// Collects all Buttons under the shell, inactive ones included, and keeps those whose
		/// names match the expected set; if two share a name, the later one found wins. A missing
		/// button leaves its field and container null, which the Set*ButtonActive helpers skip.
		/// </summary>
		private void SetupButtons()
		{
			var buttonNameDict = new Dictionary<string, Button>
			{
				{ "AvatarButton", null },
				{ "HomeButton", null },
				{ "ChangeUserButton", null },
				{ "LanguageButton", null },
				{ "SearchButton", null },
				{ "BackButton", null },
				{ "NewSessionButton", null },
				{ "OptionsButton", null }
			};

			var buttons = transform.GetComponentsInChildren<Button>(true);
			foreach (var button in buttons)
			{
				if (buttonNameDict.ContainsKey(button.name))
				{
					buttonNameDict[button.name] = button;
				}
			}

			m_avatarButton = buttonNameDict["AvatarButton"];
			m_homeButton = buttonNameDict["HomeButton"];
			m_changeUserButton = buttonNameDict["ChangeUserButton"];
			m_languageButton = buttonNameDict["LanguageButton"];
			m_searchButton = buttonNameDict["SearchButton"];
			m_backButton = buttonNameDict["BackButton"];
			m_newSessionButton = buttonNameDict["NewSessionButton"];
			m_optionsButton = buttonNameDict["OptionsButton"];

			// Containers differ by hierarchy: avatar and home use the grandparent; search, back
			// and options use the direct parent; the rest are looked up under the navigation
			// panel.
			m_avatarButtonContainer = m_avatarButton != null ? m_avatarButton.transform.parent.parent.gameObject : null;
			m_homeButtonContainer = m_homeButton != null ? m_homeButton.transform.parent.parent.gameObject : null;
			m_changeUserButtonContainer = m_changeUserButton != null ? GetButtonContainer("ChangeUserButton") : null;
			m_languageButtonContainer = m_languageButton != null ? GetButtonContainer("LanguageButton") : null;
			m_searchButtonContainer = m_searchButton != null ? m_searchButton.transform.parent.gameObject : null;
			m_backButtonContainer = m_backButton != null ? m_backButton.transform.parent.gameObject : null;
			m_newSessionButtonContainer = m_newSessionButton != null ? GetButtonContainer("NewSessionButton") : null;
			m_optionsButtonContainer = m_optionsButton != null ? m_optionsButton.transform.parent.gameObject : null;
		}

		/// <summary>
		/// Finds the named button within two levels below the navigation panel and returns its
		/// parent GameObject, the object toggled to show or hide that button.
		/// </summary>
		private GameObject GetButtonContainer(string childName)
		{
			var parent = transform.Find(NAVIGATION_BUTTONS_PREFAB_LINK);
			var child = parent.FindInTwoLevelChild(childName);
			return child.parent != null ? child.parent.gameObject : null;
		}

		/// <summary>
		/// Taps inside the option panel are handed to it; other children get the action stored
		/// under their name. The delegate is subscribed by value, so replacing an entry in
		/// m_childActions later does not change a handler already wired.
		/// </summary>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			if (child.transform.IsChildOf(m_shellOptionPanel.transform))
			{
				m_shellOptionPanel.SetupPointerEventHandlerFromShell(child, pointerEventHandler);
			}
			else
			{
				if (m_childActions.TryGetValue(child.name, out var action))
				{
					pointerEventHandler.OnTapAction += action;
				}
			}
		}

		/// <summary>
		/// On the listed aspect ratios, tightens nav spacing to 10 and hides the language,
		/// change-user and new-session buttons. Skipped for parent demos without full access,
		/// offline mode and library accounts.
		/// </summary>
		private void FitResolution()
		{
			if (UserDataManager.instance != null &&
			    ((UserDataManager.instance.GetMasterAccountType() == "parent_demo" && !IsFullAccess()) ||
				m_isOffline || UserDataManager.instance.GetUserAccountType() == AccountType.LIBRARY))
			{
				return;
			}

			CanvasScaleInfo.Ratio ratio = CanvasScaleInfo.GetAspectRatio();

			if (ratio == CanvasScaleInfo.Ratio.LT_16_9 || ratio == CanvasScaleInfo.Ratio.GT_16_9 || ratio == CanvasScaleInfo.Ratio.GT_19_9)
			{
				var navPanel = transform.Find(NAVIGATION_BUTTONS_PREFAB_LINK);

				if (navPanel != null)
				{
					var verticalLayout = navPanel.GetComponent<VerticalLayoutGroup>();
					if (verticalLayout != null)
					{
						verticalLayout.spacing = 10;
					}
					SetLanguageButtonActive(false);
					SetChangeUserButtonActive(false);
					SetNewSessionButtonActive(false);
				}
			}
		}

		/// <summary>
		/// Offline is checked first, so it wins over any account type; a parent_demo master account
		/// wins over the user account type; unknown types fall back to the basic layout.
		/// </summary>
		private void SetShellState()
		{
			Debug.Log("Shell - SetShellState()");
			// check offline content first for getting how to handle the shell
			if (m_isOffline)
			{
				ShellStateOffline();
				return;
			}

			if (UserDataManager.instance == null)
			{
				UnityEngine.Debug.LogWarning("UserDataManager.instance == null - we need this data to adjust shell buttons");
				return;
			}

			UpdateUserInformation();

			// Reaching the online path clears the offline-webview flag, so a later
			// ChangeShellPanelSC with no user hides the bar again.
			m_offlineWebview = false;

			if (UserDataManager.instance.GetMasterAccountType() == "parent_demo")
			{
				Debug.Log("Shell - UserDataManager.instance.GetMasterAccountType() == \"parent_demo\"");
				ShellStateParentDemo();
				return;
			} 

			Debug.Log("Shell - UserDataManager.instance.GetUserAccountType() = " + UserDataManager.instance.GetUserAccountType());
			switch (UserDataManager.instance.GetUserAccountType())
			{
				case AccountType.TEACHER:
				case AccountType.PARENT:
				case AccountType.STUDENT:
				case AccountType.CHILD:
					ShellStateBasic();
					return;

				case AccountType.LIBRARY:
					ShellStateLibrary();
					return;

				case AccountType.PARENT_DEMO:
					ShellStateParentDemo();
					return;

				default:
					// During Awake user data may not be loaded yet, so the warning is suppressed
					// then.
					if (awakeComplete)
					{
						Debug.LogWarning("API did not return account type");
					}
					ShellStateBasic();
					return;
			}
		}

		/// <summary>
		/// Returns the current user's first name limited by Truncate to 14 characters, or an empty
		/// string when there is no user or no first name.
		/// </summary>
		private string GetAvatarName()
		{
			AccountData accountData = UserDataManager.instance.GetCurrentUser();
			if (accountData != null)
			{
				if (accountData.m_firstname != null)
				{
					return accountData.m_firstname.Truncate(MAX_AVATAR_NAME_LENGTH);
				}
				else
				{
					Debug.Log("Could not find current user first name");
					return string.Empty;
				}
			}
			else
			{
				Debug.Log("Could not find current user");
				return string.Empty;
			}
		}

		public void SetShellToOfflineMode()
		{
			ManageShellAlpha(false);
		}

		/// <summary>
		/// Fills the avatar name, the ticket count (the user's m_points) and the avatar image. With
		/// no avatar path the default image shows; otherwise the sprite is fetched from the CDN
		/// root URL plus that path and applied in GetAssetCallback.
		/// </summary>
		public void UpdateUserInformation()
		{
			if(UserDataManager.instance.GetCurrentUser() == null)
			{
				if (awakeComplete)
				{
					UnityEngine.Debug.LogWarning("UserDataManager.instance.GetCurrentUser () == null - we need this data to update shell buttons");
				}

				return;
			}

			UnityEngine.Debug.Log(GetType().ToString() + " class.\n" + "UserDataManager.instance.GetCurrentUser ().m_username = " + UserDataManager.instance.GetCurrentUser().m_firstname);

			if (m_avatarNameText != null)
			{
				m_avatarNameText.text = GetAvatarName();
			}
			else
			{
				UnityEngine.Debug.LogWarning("Avatar text box not found");
			}

			if (m_ticketText != null)
			{
				m_ticketText.text = UserDataManager.instance.GetCurrentUser().m_points.ToString();
			}
			else
			{
				UnityEngine.Debug.LogWarning("tickets text box not found");
			}

			if(string.IsNullOrEmpty(UserDataManager.instance.GetCurrentUser ().m_avatar))
			{
				m_avatarDefaultImage.gameObject.SetActive(true);
				m_avatarCustomImageParent.gameObject.SetActive(false);
			}
			else
			{
				LoadWebAssetRequest<Sprite> loadRequest = new LoadWebAssetRequest<Sprite>();
				loadRequest.m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + UserDataManager.instance.GetCurrentUser ().m_avatar;
				loadRequest.m_callback = GetAssetCallback;

				WebServicesWrapper.instance.GetAsset(loadRequest);
			}
		}

		//called when a new avatar is loaded -- I didn't use the default GetAssetCallback because I needed to set the sprite on the "UserAvatar" object
		private void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse)
		{
			// A failed load leaves whichever image was shown before. On success the sprite is kept
			// when either side exceeds 8 pixels, e.g. 16x4 is kept while 8x8 sets it to null; the
			// custom image replaces the default in both cases.
			if(isSucess)
			{
				//make sure image is valid size (not 0 pixels)
				if(loadedSprite.texture.width > MIN_AVATAR_SIZE || loadedSprite.texture.height > MIN_AVATAR_SIZE)
				{
					m_avatarCustomImage.sprite = loadedSprite;
				}	
				else
				{
					m_avatarCustomImage.sprite = null;
				}

				//make sure we enable the mask first
				m_avatarCustomImageParent.gameObject.SetActive(true);
				m_avatarDefaultImage.gameObject.SetActive(false);
			}
			else
			{
				UnityEngine.Debug.Log("Avatar not found");
			}
		}

		/// <summary>
		/// Hides or shows the bar through the CanvasGroup, so the GameObject stays active while it
		/// is invisible and cannot be tapped. Reports width 0 to the loading indicator when hidden
		/// and the real width when shown, and tells the webview the new state when that controller
		/// exists.
		/// </summary>
		private void ManageShellAlpha(bool p_active)
		{
			CanvasGroup cg = GetComponent<CanvasGroup>();

			if (p_active)
			{
				LoadingIndicatorHandler.instance.UpdateShellWidth(Mathf.RoundToInt(m_navBarRealScreenWidth));

				cg.alpha = 1;
				cg.interactable = true;
				cg.blocksRaycasts = true;
				m_isActive = true;
			}
			else
			{
				LoadingIndicatorHandler.instance.UpdateShellWidth(0);

				cg.alpha = 0;
				cg.interactable = false;
				cg.blocksRaycasts = false;
				m_isActive = false;
			}

			if (UnityWebviewController.instance != null)
			{
				UnityWebviewController.instance.IsShellOn(m_isActive);
			}
			else
			{
				UnityEngine.Debug.LogWarning("need to set the shel active, but the UnityWebviewController is not connected yet...");
			}
		}

		/// <summary>
		/// Full layout for ordinary accounts. International markets get only the language button;
		/// in the US, a library master account gets new-session and any other account gets
		/// change-user.
		/// </summary>
		private void ShellStateBasic()
		{
			bool isLibraryMasterAccount = UserDataManager.instance.GetMasterAccountType() == "library";

			SetAvatarButtonActive(true);
			SetSearchButtonActive(true);
			SetHomeButtonActive(true);
			SetBackButtonActive(true);
			SetOptionsButtonActive(true);
			SetChangeUserButtonActive(!m_isInternational && !isLibraryMasterAccount);
			SetNewSessionButtonActive(!m_isInternational && isLibraryMasterAccount);
			SetLanguageButtonActive(m_isInternational);
		}

		/// <summary>
		/// Library accounts show only the language button, and only in international markets.
		/// </summary>
		private void ShellStateLibrary()
		{
			SetAvatarButtonActive(false);
			SetSearchButtonActive(false);
			SetHomeButtonActive(false);
			SetBackButtonActive(false);
			SetOptionsButtonActive(false);
			SetChangeUserButtonActive(false);
			SetNewSessionButtonActive(false);
			SetLanguageButtonActive(m_isInternational);
		}

		/// <summary>
		/// Offline keeps home and back, both of which load offline content while m_isOffline is
		/// set.
		/// </summary>
		private void ShellStateOffline()
		{
			SetAvatarButtonActive(false);
			SetSearchButtonActive(false);
			SetHomeButtonActive(true);
			SetBackButtonActive(true);
			SetOptionsButtonActive(false);
			SetChangeUserButtonActive(false);
			SetNewSessionButtonActive(false);
			SetLanguageButtonActive(m_isInternational);
		}

		/// <summary>
		/// Redirects the avatar tap to OnHomePressed in m_childActions, which affects only handlers
		/// wired after this call. Search and options need full access. E.g. an international demo
		/// with full access shows neither change-user nor new-session, while without full access it
		/// shows one of them by the library flag.
		/// </summary>
		private void ShellStateParentDemo()
		{
			if (m_childActions.ContainsKey("AvatarButton"))
			{
				m_childActions["AvatarButton"] = OnHomePressed;
			}

			bool isLibraryMasterAccount = UserDataManager.instance.GetMasterAccountType() == "library";
			bool isFullAccess = IsFullAccess();

			SetAvatarButtonActive(true);
			SetSearchButtonActive(isFullAccess);
			SetHomeButtonActive(true);
			SetBackButtonActive(true);
			SetOptionsButtonActive(isFullAccess);
			SetChangeUserButtonActive((!m_isInternational || !isFullAccess) && !isLibraryMasterAccount);
			SetNewSessionButtonActive((!m_isInternational || !isFullAccess) && isLibraryMasterAccount);
			SetLanguageButtonActive(m_isInternational);
		}

		/// <summary>
		/// Expired accounts get the subscription popup instead. Parent demos without full access go
		/// to their go-to location; all others go to AboutMe unless it is blacklisted.
		/// </summary>
		public void OnAboutMePressed()
		{
			if (IsDeactivatedAccount()) return;

			if(UserDataManager.instance.GetMasterAccountType () == "parent_demo" && !IsFullAccess())
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation(), null));
			}
			else
			{
				if (SceneChecker.instance.IsBlacklisted(ABOUT_ME_LINK))
				{
					return;
				}

				Transmitter.instance.Send(new NavigationEventRequestedSC(ABOUT_ME_LINK, null));
			}
		}

		/// <summary>
		/// Teacher accounts get a logout confirmation; everyone else, including when
		/// UserDataManager is missing, gets the change-user popup.
		/// </summary>
		public void OnChangeUserPressed()
		{
			if(UserDataManager.instance != null && UserDataManager.instance.isTeacherAccount)
			{
				WindowsManager.instance.OpenTeacherLogoutConfirmation();
			}
			else
			{
				WindowsManager.instance.OpenChangeUserPopup();
			}
		}

		public void OnStartNewSessionPressed()
		{
			Transmitter.instance.Send(new ShowMessageSC("Popup_StartNewSessionConfirmation", typeof(StartNewSessionConfirmationWindow)));
		}

		/// <summary>
		/// Three routes: offline loads offline content; a stored session without a token returns
		/// online; otherwise the bar is rebuilt and the user is sent to their go-to location.
		/// </summary>
		public void OnHomePressed()
		{
			//If offline, need to load answer base offline content
			if (m_isOffline)
			{
				AppSessionManager.instance.LoadOfflineContentWithRotation();
				return;
			}

			// if the user is going back from deactivated and not logged in, we need to return them to the online state
			else if (AppSessionManager.instance.HasSessionDataInPlayerPrefs() && string.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
			{
				ReturnToOnline();
				return;
			}

			Regenerate();

			var userGoTo = UserDataManager.instance.GetUserGoToLocation();

			// Teacher master accounts and the teacher landing location both redirect to the
			// student homepage.
			if (userGoTo == TEACHER_LANDING_LOCATION 
				|| UserDataManager.instance.GetMasterAccountType().Equals("teacher"))
			{
				Debug.Log("Shell: This is a teacher master account, or the current go-to is the teacher-landing. Sending to Student Homepage instead from shell home button.");
				Transmitter.instance.Send(new NavigationEventRequestedSC(STUDENT_HOMEPAGE_LOCATION));
			} else
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC(userGoTo));
			}
		}

		/// <summary>
		/// If web resources are not loaded yet, starts loading them, shows the progress indicator
		/// and sets m_waitNextResourceEnumarate; HandleSC(ResourceEnumerateSC) then rebuilds and
		/// restores the session. Otherwise it does both at once.
		/// </summary>
		private void ReturnToOnline()
		{
			// Marketing resources are initialized whenever they are missing, separately from the
			// web services check below.
			if (MarketingServicesWrapper.instance != null && MarketingServicesWrapper.instance.resourcePayload == null)
			{
				MarketingServicesWrapper.instance.Initialize();
			}

			// if the resource payload is null, load resources before going back online
			if (WebServicesWrapper.instance.resourcePayload == null)
			{
				LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
				WebServicesWrapper.instance.Initialize();
				m_waitNextResourceEnumarate = true;
			}
		
			else
			{
				Regenerate();
				Transmitter.instance.Send(new CYDAVIK.AppSession.V1.RestoreSessionSC());
			}
		}

		/// <summary>
		/// Offline, back reloads offline content like home does; online, it sends
		/// NativeBackButtonPressedSC for back navigation elsewhere.
		/// </summary>
		public void OnBackPressed()
		{
			if (m_isOffline)
			{
				AppSessionManager.instance.LoadOfflineContentWithRotation();
				return;
			}

			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		/// <summary>
		/// When toggling is not allowed and the current language is en_US, a popup opens instead of
		/// switching; in every other case, including missing settings, the language toggles.
		/// Missing settings on the CN market are logged as an error, but the language still
		/// toggles.
		/// </summary>
		public void OnLanguagePressed()
		{
			UserSettings userSettings = UserDataManager.instance.CurrentMasterUserSettings;

			if (userSettings == null && MarketAndLanguage.GetMarketInfoString() == "CN")
			{
				Debug.LogError("CurrentMasterUserSettings is null!");
			}

			if (userSettings != null && !userSettings.allowLangToggle)
			{
				AnalyticsReceiver.instance.LogClickEvent("native shell:native language toggle disabled");

				if (TranslationManager.instance.currentLanguage == Language.en_US)
				{
					AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@languageTogglePop", null, null, null, false));
					WindowsManager.instance.OpenLanguageTogglePopup();
				}
				else
				{
					AnalyticsReceiver.instance.LogClickEvent("native shell:native language toggle enabled");
					StartCoroutine(ToggleTranslation());
				}
			}
			else
			{
				AnalyticsReceiver.instance.LogClickEvent("native shell:native language toggle enabled");
				StartCoroutine(ToggleTranslation());
			}
		}

		/// <summary>
		/// Toggles at once; the yield only ends the coroutine one frame later.
		/// </summary>
		private IEnumerator ToggleTranslation()
		{
			TranslationManager.instance.ToggleLanguage();
			yield return null;
		}

		public void OnSearchPressed()
		{
			if (IsDeactivatedAccount()) return;

			Transmitter.instance.Send(new NavigationEventRequestedSC(SEARCH_LINK, null));
		}

		/// <summary>
		/// Toggles the panel, taking the options GameObject's active state as the current state.
		/// </summary>
		public void OnOptionPressed()
		{
			m_shellOptionPanel.SetActiveWithEffect(!m_options.activeSelf);
		}

		/// <summary>
		/// More than a check: an expired account also opens the subscription popup and closes the
		/// options panel, so callers just return on true.
		/// </summary>
		public bool IsDeactivatedAccount()
		{
			if (UserDataManager.instance.IsExpiredAccount())
			{
				OnSubscriptionExpired();
				return true;
			}

			return false;
		}

		public void OnSubscriptionExpired()
		{
			WindowsManager.instance.OpenSubscriptionExpired();
			m_shellOptionPanel.SetActiveWithEffect(false);
		}

		private void SetAvatarButtonActive(bool active)
		{
			if (m_avatarButtonContainer != null)
			{
				m_avatarButtonContainer.SetActive(active);
			}
		}

		private void SetSearchButtonActive(bool active)
		{
			if (m_searchButtonContainer != null)
			{
				m_searchButtonContainer.SetActive(active);
			}
		}

		private void SetHomeButtonActive(bool active)
		{
			if (m_homeButtonContainer != null)
			{
				m_homeButtonContainer.SetActive(active);
			}
		}

		private void SetBackButtonActive(bool active)
		{
			if (m_backButtonContainer != null)
			{
				m_backButtonContainer.SetActive(active);
			}
		}

		private void SetOptionsButtonActive(bool active)
		{
			if (m_optionsButtonContainer != null)
			{
				m_optionsButtonContainer.SetActive(active);
			}
		}

		private void SetChangeUserButtonActive(bool active)
		{
			if (m_changeUserButtonContainer != null)
			{
				m_changeUserButtonContainer.SetActive(active);
			}
		}

		private void SetLanguageButtonActive(bool active)
		{
			if (m_languageButtonContainer != null)
			{
				m_languageButtonContainer.SetActive(active);
			}
		}

		private void SetNewSessionButtonActive(bool active)
		{
			if (m_newSessionButtonContainer != null)
			{
				m_newSessionButtonContainer.SetActive(active);
			}
		}

		/// <summary>
		/// Only outside the US, loads the localized icon
		/// locales/&lt;language&gt;/Shell/language_navbar_siteframe.png from the app's assets
		/// through a jar URL and builds a centred sprite from it. Stops quietly when the button or
		/// the texture is missing.
		/// </summary>
		private IEnumerator SwitchLanguageImage()
		{

			if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US) // Not US
			{
				if (m_languageButton == null)
				{
					yield break;
				}

				Transform navButtonsPanel = transform.Find(NAVIGATION_BUTTONS_PREFAB_LINK);
				Transform languageTransform = navButtonsPanel.FindInTwoLevelChild("LanguageButton");

				Transform shellLanguageIcon = languageTransform.Find("Icon");
				Image shellLanguageIconImg = shellLanguageIcon.GetComponent<Image>();

				string device_path = "jar:file://" + Application.dataPath + "!/assets/";
				string filePath = Path.Combine(device_path, "locales");

				filePath = Path.Combine(filePath, MarketAndLanguage.GetLocalizationLanguageString());

				filePath = Path.Combine(filePath, "Shell/language_navbar_siteframe.png");

				UnityEngine.Texture2D texture = null;
				if (filePath.Contains("://"))
				{
					WWW www = new WWW(filePath);
					yield return www;
					texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
				}

				if (texture == null)
				{
					yield break;
				}

				if (shellLanguageIconImg != null && shellLanguageIconImg.sprite != null)
				{
					// The previous sprite is destroyed before it is replaced, so repeated
					// Regenerate calls do not leave old sprites behind.
					Destroy(shellLanguageIconImg.sprite);
				}

				texture.wrapMode = TextureWrapMode.Clamp;
				shellLanguageIconImg.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				shellLanguageIconImg.gameObject.SetActive(true);
			}
		}

		//This method returns true if parent demo user is in use and the fullAccess boolean is set to true
		private bool IsFullAccess()
		{
			if (UserDataManager.instance == null)
			{
				return false;
			}

			bool fullAccess = false;

			// Access comes from MWSDataCache.m_goto_permissions keyed by the user's go-to
			// location; a location absent from it counts as no full access.
			string userGoTo = UserDataManager.instance.GetUserGoToLocation();

			if(MWSDataCache.m_goto_permissions.ContainsKey(userGoTo))
			{
				fullAccess = MWSDataCache.m_goto_permissions[userGoTo];
			}

			return fullAccess;
		}

		/// <summary>
		/// Audio assets refresh on every resource enumeration. The rebuild and session restore run
		/// only once for each ReturnToOnline that was waiting for resources, and they also lift
		/// m_doNotRegenerate.
		/// </summary>
		public void HandleSC(ResourceEnumerateSC command)
		{
			GetAudioAssets();

			if (!m_waitNextResourceEnumarate)
			{
				return;
			}

			m_waitNextResourceEnumarate = false;
			m_doNotRegenerate = false;
			Regenerate();
			Transmitter.instance.Send(new CYDAVIK.AppSession.V1.RestoreSessionSC());
		}

		/// <summary>
		/// Runs last in Regenerate, so a blacklisted search page hides the search button even after
		/// a state method showed it.
		/// </summary>
		private void CheckBlacklist()
		{
			if (m_childActions.ContainsKey("SearchButton") && SceneChecker.instance.IsBlacklisted(SEARCH_LINK))
			{
				SetSearchButtonActive(false);
			}
		}

		/// <summary>
		/// Set from connectivity changes and offline webview messages; it selects the offline
		/// layout and makes home and back load offline content.
		/// </summary>
		private bool m_isOffline = false;
		/// <summary>
		/// Keeps the bar visible without a logged-in user while offline content is open; cleared
		/// once SetShellState reaches the online path.
		/// </summary>
		private bool m_offlineWebview = false;
		private bool m_waitNextResourceEnumarate = false;

		/// <summary>
		/// While true, Regenerate returns immediately; within this class it is cleared only in
		/// HandleSC(ResourceEnumerateSC).
		/// </summary>
		public bool m_doNotRegenerate = false;

		/// <summary>
		/// Stays false while Awake runs, so warnings about account data that is not loaded yet are
		/// suppressed.
		/// </summary>
		bool awakeComplete = false;

		public Transform m_contentParent;

		public GameObject m_navigationButtons;
		public GameObject m_options;

		//buttons
		private Button m_avatarButton;
		private Button m_homeButton;
		private Button m_changeUserButton;
		private Button m_languageButton;
		private Button m_backButton;
		private Button m_searchButton;
		private Button m_newSessionButton;
		private Button m_optionsButton;

		// buttons and their containing game objects
		private GameObject m_avatarButtonContainer;
		private GameObject m_homeButtonContainer;
		private GameObject m_changeUserButtonContainer;
		private GameObject m_languageButtonContainer;
		private GameObject m_searchButtonContainer;
		private GameObject m_backButtonContainer;
		private GameObject m_newSessionButtonContainer;
		private GameObject m_optionsButtonContainer;

		private Text m_avatarNameText;
		private TextMeshProUGUI m_ticketText;
		private Image m_avatarDefaultImage;
		private Image m_avatarCustomImage;
		private Transform m_avatarCustomImageParent;

		/// <summary>
		/// Found by name in Awake; its width feeds navBarWidth, and EnableNavigationBar and
		/// DisableNavigationBar activate or deactivate it directly instead of changing the
		/// CanvasGroup.
		/// </summary>
		private GameObject m_navBar;

		private ShellOptionPanel m_shellOptionPanel;
		private Dictionary<string, System.Action> m_childActions;

		/// <summary>
		/// Conditional removes calls to this method unless ENABLE_SHELL_LOGGING is defined at
		/// compile time.
		/// </summary>
		[System.Diagnostics.Conditional("ENABLE_SHELL_LOGGING")]
		private void LogFormat(string format, params System.Object[] args)
		{
		}
	}
}
