/*
 * Drives the shell's options menu panel. It finds its buttons under a fixed child path, decides
 * which ones are visible from the account type, market, language, screen aspect ratio and a scene
 * blacklist, and routes each tap to navigation, password popups, language switching or an
 * image-quality cookie. Regenerate is the entry point: it runs Init lazily, then applies the
 * account rules, then the aspect-ratio overrides, then the blacklist, so later steps win over
 * earlier ones. A full-screen blocker created in Awake sits behind the panel and closes it when
 * tapped, and SetActiveWithEffect shows or hides the two together. Notification badges come from
 * an asynchronous parent homepage request started by UpdateNotification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Homepage;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace CYDAVIK.DalneTia.Shell
{
    /// <summary>
    /// Options menu page. Most tap handlers hide the panel and its blocker before doing their
    /// action.
    /// </summary>
    public class ShellOptionPanel : BasePageWithParameters
    {
        /// <summary>
        /// Set by Init only once UserDataManager exists, and null until then.
        /// </summary>
        public static ShellOptionPanel instance { get; private set; }
        public bool isActivated { get; set; }
        /// <summary>
        /// Scene names. Most of them serve three roles: the navigation target, the "already on this
        /// scene" check against SceneLoader, and the key tested in CheckBlacklist.
        /// </summary>
        private const string PARENT_HOME_LINK = "ParentHomepage";
        private const string PARENT_DASH_LINK = "ParentDashHome";
        private const string TIME_LIMIT_LINK = "ParentTimeLimitPage";
        private const string TEACHER_LINK = "TeacherHomepage";
        private const string PRINTABLES_LINK = "Printables";
        private const string SETTINGS_LINK = "Settings";
        /// <summary>
        /// Path, relative to this panel, of the object whose direct children are the buttons looked
        /// up by name.
        /// </summary>
        private const string COMMON_BUTTONS_LINK = "NavbarOptionsVertical/ShellButtonHandler";
        private const string ASSESSMENTS_LINK = "AssessmentsMain";
        /// <summary>
        /// Master account type string that makes assessments visible even without assessment
        /// access.
        /// </summary>
        private const string LCHO_ACCOUNT_TYPE = "ACCOUNT_TYPE_LIBRARY_HOME_CHECKOUT";

        private GameObject m_commonButtons;
        private UnityEngine.UI.Button m_teacherButton;
        private UnityEngine.UI.Button m_parentDashboardButton;
        private UnityEngine.UI.Button m_parentHomepageButton;
        private UnityEngine.UI.Button m_timeLimitButton;

        //US
        private UnityEngine.UI.Button m_languageButton;
        private UnityEngine.UI.Button m_USlanguageButton;
        private UnityEngine.UI.Image m_shellLanguageIconImg;

        private UnityEngine.UI.Button m_assessmentsButton;
        private UnityEngine.UI.Button m_printablesButton;
        private UnityEngine.UI.Button m_changeUserButton;
        /// <summary>
        /// Maps button GameObject names to tap handlers for SetupPointerEventHandlerFromShell. The
        /// keys match the child names looked up in SubscribeButtons.
        /// </summary>
        private Dictionary<string, Action> m_childActions;
        private UnityEngine.UI.Button m_privacyButton;
        private UnityEngine.UI.Button m_imageSettingsButton;
        private UnityEngine.UI.Button m_settingsButton;
        /// <summary>
        /// Full-screen button created in Awake that sits behind the panel; tapping it closes the
        /// panel.
        /// </summary>
        private UnityEngine.UI.Button m_blocker;
        private UnityEngine.UI.Button m_newSessionButton;


        protected override void Awake()
        {
            base.Awake();
            // The blocker is placed relative to this panel's parent, so the parent must already be
            // set when Awake runs.
            CreateBlockerForOptionPanel();
        }

        /// <summary>
        /// Builds the name-to-handler map, then registers this object as instance and caches the
        /// button references, but only when UserDataManager exists. Regenerate calls it whenever
        /// the language or image settings button reference is still null, so it can run more than
        /// once and rebuilds the map each time.
        /// </summary>
        private void Init()
        {
            m_childActions = new Dictionary<string, Action>()
            {
                {"TeacherButton", OnOptionTeacher},
                {"TimeLimitButton", OnOptionTimeLimit},
                {"ParentDashboardButton", OnOptionParentDashboard},
                {"ParentHomepageButton", OnOptionParentHomepage},
                {"AssessmentsButton", OnOptionAssessments},
                {"LanguageButton", OnLanguagePressed},
                {"LanguageButton_US", OnUSLanguagePressed},
                {"ChangeUserButton_Phone", OnChangeUserPressed},
                {"NewSessionButton_Option", OnStartNewSessionPressed},
                {"SettingsButton", OnSettingsPressed},
                {"ImageSettingsButton_INTL", OnImageSettingsPressed},
                {"PrivacyButton", OnPrivacyPressed},
                {"PrintablesButton", OnPrintablesPressed},
            };
            // Without a UserDataManager the map is built, but instance and the button fields stay
            // unset, so every Set...Active helper does nothing.
            if (UserDataManager.instance == null)
                return;

            instance = this;
            // Transform.Find with a slash-separated path walks down the hierarchy one level per
            // segment.
            m_commonButtons = transform.Find(COMMON_BUTTONS_LINK).gameObject;
            if (m_commonButtons != null)
                SubscribeButtons(m_commonButtons);
        }

        /// <summary>
        /// Constant true, so every national build uses the parent dashboard rather than the parent
        /// homepage.
        /// </summary>
        private static bool isParentDashboardActiveOnCom
        {
            get { return true; }
        }

        /// <summary>
        /// Chooses between the parent dashboard and the parent homepage. Because &amp;&amp; binds
        /// tighter than ||, this is true for any national build, and for an international build
        /// only when the localization language is zh_CN, ja_JP or zh_TW. For example, an
        /// international build in French gets false, so the homepage button is shown instead of the
        /// dashboard.
        /// </summary>
        private static bool isParentDashboardActive
        {
            get
            {
                //National == 0, International == 1
                bool isIntl = Shell.instance.m_isInternational;
                
                bool isChina = isIntl && MarketAndLanguage.GetLocalizationLanguage() == Language.zh_CN;
                bool isJapan = isIntl && MarketAndLanguage.GetLocalizationLanguage() == Language.ja_JP;
                bool isTaiwan = isIntl && MarketAndLanguage.GetLocalizationLanguage() == Language.zh_TW;

                return !isIntl && isParentDashboardActiveOnCom || isChina || isJapan || isTaiwan;
            }
        }

        /// <summary>
        /// Caches each button found under the panel. A name that is not found leaves its field
        /// null, and the matching Set...Active helper then skips it. The same names key
        /// m_childActions.
        /// </summary>
        private void SubscribeButtons(GameObject panel)
        {
            m_teacherButton = SubscribeButton(panel, "TeacherButton", OnOptionTeacher);
            m_parentDashboardButton = SubscribeButton(panel, "ParentDashboardButton", OnOptionParentDashboard);
            m_parentHomepageButton = SubscribeButton(panel, "ParentHomepageButton", OnOptionParentHomepage);
            m_assessmentsButton = SubscribeButton(panel, "AssessmentsButton", OnOptionAssessments);
            m_languageButton = SubscribeButton(panel, "LanguageButton", OnLanguagePressed);
            m_USlanguageButton = SubscribeButton(panel, "LanguageButton_US", OnUSLanguagePressed);
            m_changeUserButton = SubscribeButton(panel, "ChangeUserButton_Phone", OnChangeUserPressed);
            m_settingsButton = SubscribeButton(panel, "SettingsButton", OnSettingsPressed);
            m_imageSettingsButton = SubscribeButton(panel, "ImageSettingsButton_INTL", OnImageSettingsPressed);
            m_privacyButton = SubscribeButton(panel, "PrivacyButton", OnPrivacyPressed);
            m_newSessionButton = SubscribeButton(panel, "NewSessionButton_Option", OnStartNewSessionPressed);
            m_timeLimitButton = SubscribeButton(panel, "TimeLimitButton", OnOptionTimeLimit);
            m_printablesButton = SubscribeButton(panel, "PrintablesButton", OnPrintablesPressed);
        }

        /// <summary>
        /// Returns the Button component on the direct child named buttonName, or logs a warning and
        /// returns null when there is no such child. A plain name in Transform.Find searches direct
        /// children only.
        /// </summary>
        private UnityEngine.UI.Button SubscribeButton(GameObject panel, string buttonName, UnityEngine.Events.UnityAction onClick)
        {
            Transform buttonObj = panel.transform.Find(buttonName);
            if (buttonObj == null)
            {
                Debug.LogWarning("Can not find button " + buttonName + " in " + panel.name);
                return null;
            }

            UnityEngine.UI.Button button = buttonObj.gameObject.GetComponent<UnityEngine.UI.Button>();
            return button;
        }

        /// <summary>
        /// Attaches the handler registered for the child's name to the tap action. Names not in the
        /// map attach nothing, and so does any call made before Init has built the map. Each call
        /// adds another subscription, so calling twice for the same child runs its action twice per
        /// tap.
        /// </summary>
        public void SetupPointerEventHandlerFromShell(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            if (m_childActions != null && m_childActions.TryGetValue(child.name, out action))
                pointerEventHandler.OnTapAction += action;
        }

        /// <summary>
        /// Runs after the account rules in Regenerate. For the three listed aspect ratios it
        /// re-enables the language button for the current market and turns on either new session or
        /// change user, overriding any hidden state set earlier. Other ratios leave the account
        /// rules as they are.
        /// </summary>
        private void FitResolution()
        {
            CanvasScaleInfo.Ratio aspectRatio = CanvasScaleInfo.GetAspectRatio();
            if (aspectRatio == CanvasScaleInfo.Ratio.LT_16_9 || aspectRatio == CanvasScaleInfo.Ratio.GT_16_9 || aspectRatio == CanvasScaleInfo.Ratio.GT_19_9)
            {
                if (Shell.instance.m_isInternational)
                    SetInternationalLanguageButtonActive(true);
                else
                    SetUSLanguageButtonActive(true);

                // The enum name lowercased, compared against the master account type string.
                if (UserDataManager.instance.GetMasterAccountType() == AccountType.PARENT_DEMO.ToString().ToLower())
                    SetNewSessionOrChangeUserButtonActive();
                else
                {
                    switch (UserDataManager.instance.GetUserAccountType())
                    {
                        // Library user accounts get neither new session nor change user from this
                        // step.
                        case AccountType.LIBRARY:
                            break;
                        case AccountType.CHILD:
                        case AccountType.PARENT:
                        case AccountType.TEACHER:
                        case AccountType.PARENT_DEMO:
                        case AccountType.STUDENT:
                            SetNewSessionOrChangeUserButtonActive();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Public refresh of every button's visibility. It needs UserDataManager and only logs when
        /// it is missing.
        /// </summary>
        public void Regenerate()
        {
            if (UserDataManager.instance == null)
            {
                Debug.LogError("UserDataManager.instance == null - we need this data to adjust shell buttons");
                return;
            }

            // Either reference still being null means the buttons have not been cached yet, for
            // example because UserDataManager was missing during an earlier Init.
            if (m_languageButton == null || m_imageSettingsButton == null)
                Init();

            // The "speedsetting" cookie is read only when the webview and its primary domain
            // exist. Otherwise the value stays null and the Standard state is shown.
            string imageSpeedValue = null;
            if (UnityWebviewController.instance != null &&
                UnityWebviewController.instance.m_Webview != null &&
                UnityWebviewController.m_primaryDomain != null)
            {
                imageSpeedValue = UnityWebviewController.instance.m_Webview.GetCookie(UnityWebviewController.m_primaryDomain, "speedsetting");
            }

            // Only the exact value "high" selects the High child; any other value, a missing
            // cookie included, shows Standard.
            if (imageSpeedValue != null && imageSpeedValue == "high")
            {
                SetImageSettingsButtonChildActive("Standard", false);
                SetImageSettingsButtonChildActive("High", true);
            }
            else
            {
                SetImageSettingsButtonChildActive("Standard", true);
                SetImageSettingsButtonChildActive("High", false);
            }

            // Order matters. FitResolution may re-show buttons the account rules hid, and
            // CheckBlacklist runs last, so a blacklisted scene hides its button whatever the
            // earlier steps decided.
            ManageButtonsBasedOnAccounts();
            FitResolution();
            CheckBlacklist();
        }

        /// <summary>
        /// Starts an asynchronous request. The badges are updated in OnBuildParentSuccess or
        /// cleared in OnBuildParentError.
        /// </summary>
        public void UpdateNotification()
        {
            Homepage.BuildParent(OnBuildParentSuccess, OnBuildParentError);
        }

        /// <summary>
        /// Sets the notification badges under the assessments and parent dashboard buttons from the
        /// payload counts. The assessments badge is shown only on non-phone devices with a count
        /// above zero, while the dashboard badge only needs a count above zero. For example, a
        /// myAccount count of 3 shows the dashboard badge with the text "3", whereas 0 or a null
        /// payload hides it.
        /// </summary>
        private void OnBuildParentSuccess(CYDAVIK.DalneTia.Models.Homepage.BuildParent payload)
        {
            if (payload != null 
                && payload.notifications != null
                && QualityManager.GetDeviceType() != HandheldType.PHONE
                && payload.notifications.assessments.totalNotifications > 0)
            {
                // The badge is an optional child named "ParentNotificationRuby". If the child or
                // its component is missing, the badge is left as it is.
                Transform btnAssessment = m_assessmentsButton.transform.Find("ParentNotificationRuby");
                if (btnAssessment != null)
                {
                    ShellNotificationRuby notification = btnAssessment.GetComponent<ShellNotificationRuby>();
                    if (notification != null)
                    {
                        notification.SetBody(true);
                        notification.SetText(payload.notifications.assessments.totalNotifications.ToString());
                    }
                }
            }
            else
            {
                Transform btnAssessment = m_assessmentsButton.transform.Find("ParentNotificationRuby");
                if (btnAssessment != null)
                {
                    ShellNotificationRuby notification = btnAssessment.GetComponent<ShellNotificationRuby>();
                    if (notification != null)
                        notification.SetBody(false);
                }
            }

            if (payload != null 
                && payload.notifications != null
                && payload.notifications.myAccount.totalNotifications > 0)
            {
                Transform btnNotification = m_parentDashboardButton.transform.Find("ParentNotificationRuby");
                if (btnNotification != null)
                {
                    ShellNotificationRuby notification = btnNotification.GetComponent<ShellNotificationRuby>();
                    if (notification != null)
                    {
                        notification.SetBody(true);
                        notification.SetText(payload.notifications.myAccount.totalNotifications.ToString());
                    }
                }
            }
            else
            {
                Transform btnNotification = m_parentDashboardButton.transform.Find("ParentNotificationRuby");
                if (btnNotification != null)
                {
                    ShellNotificationRuby notification = btnNotification.GetComponent<ShellNotificationRuby>();
                    if (notification != null)
                        notification.SetBody(false);
                }
            }
        }

        /// <summary>
        /// When the request fails, both badges are hidden so that no earlier count stays on screen.
        /// </summary>
        private void OnBuildParentError(IEndpointError error)
        {
            Transform btnAssessment = m_assessmentsButton.transform.Find("ParentNotificationRuby");
            if (btnAssessment != null)
            {
                ShellNotificationRuby notification = btnAssessment.GetComponent<ShellNotificationRuby>();
                if (notification != null)
                    notification.SetBody(false);
            }
            
            btnAssessment = m_parentDashboardButton.transform.Find("ParentNotificationRuby");
            if (btnAssessment != null)
            {
                ShellNotificationRuby notification = btnAssessment.GetComponent<ShellNotificationRuby>();
                if (notification != null)
                    notification.SetBody(false);
            }
        }

        /// <summary>
        /// Coroutine that prepares the language button for the market. Outside the US it loads a
        /// localized icon PNG into the Icon image of the international language button. In the US
        /// it hides that button and shows the US language button instead.
        /// </summary>
        IEnumerator SwitchLanguageImage()
        {
            if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
            {
                m_shellLanguageIconImg = m_languageButton.transform.
                    Find("Icon").GetComponent<Image>();

                if (m_shellLanguageIconImg != null)
                {
                    string device_path = "jar:file://" + Application.dataPath + "!/assets/";
                    string filePath = System.IO.Path.Combine(device_path, "locales");
                    filePath =System.IO.Path.Combine(filePath, MarketAndLanguage.GetLocalizationLanguageString());
                    filePath = System.IO.Path.Combine(filePath, "Shell/language_options_siteframe.png");

                    Texture2D texture = null;
                    if (filePath.Contains("://"))
                    {
                        // WWW loads asynchronously; yielding it resumes the coroutine once the
                        // request finishes.
                        WWW www = new WWW(filePath);
                        yield return www;

                        texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
                    }

                    if (texture != null)
                    {
                        // Destroys the previously created sprite before replacing it. The new
                        // sprite spans the whole texture with a centered pivot.
                        if (m_shellLanguageIconImg != null && m_shellLanguageIconImg.sprite != null)
                            Destroy(m_shellLanguageIconImg.sprite);

                        texture.wrapMode = TextureWrapMode.Clamp;
                        m_shellLanguageIconImg.sprite = Sprite.Create(texture,
                            new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        m_shellLanguageIconImg.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                m_languageButton.gameObject.SetActive(false);
                m_USlanguageButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Button set shared by parent demo master accounts and parent demo user accounts. Change
        /// user and new session exclude each other and appear only in international builds: a
        /// library master gets new session, and any other master gets change user.
        /// </summary>
        void ParentDemoButtonSettings(bool blibraryMasterAccount)
        {
            bool intl = Shell.instance.m_isInternational;

            //National == 0, International == 1
            bool isChina = intl && MarketAndLanguage.GetLocalizationLanguage() == Language.zh_CN;
            bool isJapan = intl && MarketAndLanguage.GetLocalizationLanguage() == Language.ja_JP;
            bool isTaiwan = intl && MarketAndLanguage.GetLocalizationLanguage() == Language.zh_TW;

            // Assessments need a non-phone device and either assessment access or the library home
            // checkout master type. The callers also require a national build.
            bool showAssessments = QualityManager.GetDeviceType() != HandheldType.PHONE &&
                                   (UserDataManager.instance.HasAsessementAccess()
                                    || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE);
                
            // Teacher and time limit are always hidden here. Settings are hidden for zh_CN and
            // zh_TW, and image settings are shown only for those two.
            SetTeacherButtonActive(false);
            SetParentHomepageButtonActive(!isParentDashboardActive);
            SetParentDashboardButtonActive(isParentDashboardActive);
            SetSettingsButtonActive(!isChina && !isTaiwan);
            SetTimeLimitButtonActive(false);
            SetChangeUserButtonActive(intl && !blibraryMasterAccount);
            SetNewSessionButtonActive(intl && blibraryMasterAccount);
            SetInternationalLanguageButtonActive(false);
            SetImageSettingsButtonActive(isChina || isTaiwan);
            SetAssessmentsButtonActive(!intl && showAssessments);
        }

        /// <summary>
        /// Applies the per-account visibility rules. A parent demo master account overrides the
        /// user account type; otherwise the switch on the user type decides. Example: a national
        /// build with a child user and a non-library master shows the dashboard and hides the
        /// homepage. It also hides settings because the dashboard is active, hides both change user
        /// and new session, and shows assessments only if showAssessments is true.
        /// </summary>
        private void ManageButtonsBasedOnAccounts()
        {
            // A library master selects new session rather than change user in the cases below.
            bool blibraryMasterAccount = UserDataManager.instance.GetMasterAccountType() == "library";

            //National == 0, International == 1
            bool intl = Shell.instance.m_isInternational;
            bool isChina = intl && MarketAndLanguage.GetLocalizationLanguage() == Language.zh_CN;
            bool isJapan = intl && MarketAndLanguage.GetLocalizationLanguage() == Language.ja_JP;
            bool isTaiwan = intl && MarketAndLanguage.GetLocalizationLanguage() == Language.zh_TW;

            bool showAssessments = QualityManager.GetDeviceType() != HandheldType.PHONE &&
                                   (UserDataManager.instance.HasAsessementAccess()
                                    || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE);

            // Printables start visible for every account; only CheckBlacklist can hide them later.
            SetPrintablesButtonActive(true);
            if (UserDataManager.instance.GetMasterAccountType() == AccountType.PARENT_DEMO.ToString().ToLower())
            {
                ParentDemoButtonSettings(blibraryMasterAccount);
            }
            else
            {
                switch (UserDataManager.instance.GetUserAccountType())
                {
                    case AccountType.CHILD:
                        SetTeacherButtonActive(false);
                        SetParentHomepageButtonActive(!isParentDashboardActive && !blibraryMasterAccount);
                        SetParentDashboardButtonActive(isParentDashboardActive && !blibraryMasterAccount);
                        // Settings follow the dashboard flag: with the dashboard active, the
                        // settings button is hidden for child users.
                        SetSettingsButtonActive(!isParentDashboardActive); //this will only hide on setup menu now
                        SetTimeLimitButtonActive(false);
                        SetChangeUserButtonActive(intl && !blibraryMasterAccount);
                        SetNewSessionButtonActive(intl && blibraryMasterAccount);
                        SetInternationalLanguageButtonActive(false); //Always hide from kid claim by request
                        SetImageSettingsButtonActive(isChina || isTaiwan);
                        SetAssessmentsButtonActive(!intl && showAssessments);
                        break;

                    // For library users, only user switching, language, image settings and
                    // assessments are set here. The teacher, parent, settings and time limit
                    // buttons keep whatever state they already had.
                    case AccountType.LIBRARY:
                        SetChangeUserButtonActive(false);
                        SetNewSessionButtonActive(false);
                        SetInternationalLanguageButtonActive(false);
                        SetImageSettingsButtonActive(false);
                        SetAssessmentsButtonActive(!intl && showAssessments);
                        break;

                    case AccountType.PARENT:
                        SetTeacherButtonActive(false);
                        SetParentHomepageButtonActive(!isParentDashboardActive);
                        SetParentDashboardButtonActive(isParentDashboardActive);
                        SetSettingsButtonActive(!isChina && !isTaiwan);
                        SetTimeLimitButtonActive(false);
                        SetChangeUserButtonActive(intl && !blibraryMasterAccount);
                        SetNewSessionButtonActive(intl && blibraryMasterAccount);
                        SetInternationalLanguageButtonActive(false);
                        SetImageSettingsButtonActive(isChina || isTaiwan);
                        SetAssessmentsButtonActive(!intl && showAssessments);
                        break;

                    case AccountType.TEACHER:
                        // The teacher home button is hidden in zh_CN and zh_TW builds.
                        SetTeacherButtonActive(!(isTaiwan || isChina));
                        SetParentHomepageButtonActive(false);
                        SetParentDashboardButtonActive(false);
                        SetSettingsButtonActive(false);
                        SetTimeLimitButtonActive(false);
                        SetChangeUserButtonActive(intl && !blibraryMasterAccount);
                        SetNewSessionButtonActive(intl && blibraryMasterAccount);
                        SetInternationalLanguageButtonActive(false);
                        SetImageSettingsButtonActive(isChina || isTaiwan);
                        SetAssessmentsButtonActive(!intl && showAssessments);
                        break;

                    case AccountType.PARENT_DEMO:
                        ParentDemoButtonSettings(blibraryMasterAccount);
                        break;

                    case AccountType.STUDENT:
                        // Students see the teacher button only under a non-library master and
                        // outside zh_CN and zh_TW.
                        SetTeacherButtonActive(!blibraryMasterAccount && !(isTaiwan || isChina));
                        SetParentHomepageButtonActive(false);
                        SetParentDashboardButtonActive(false);
                        SetSettingsButtonActive(false);
                        SetTimeLimitButtonActive(false);
                        SetChangeUserButtonActive(intl && !blibraryMasterAccount);
                        SetNewSessionButtonActive(intl && blibraryMasterAccount);
                        SetInternationalLanguageButtonActive(false);
                        SetImageSettingsButtonActive(isChina || isTaiwan);
                        SetAssessmentsButtonActive(!intl && showAssessments);
                        break;
                }
            }
        }

        /// <summary>
        /// Each enable restarts the icon coroutine until a sprite has been assigned. It also
        /// refreshes the US language icons once that button is cached.
        /// </summary>
        protected override void OnEnable()
        {
            if (m_shellLanguageIconImg == null || m_shellLanguageIconImg.sprite == null)
                StartCoroutine(SwitchLanguageImage());

            if (m_USlanguageButton != null)
                SwitchActiveLanguageIcons();

            available = true;
        }

        /// <summary>
        /// Creates a full-screen invisible button under the same parent as the panel. Inserting it
        /// at the panel's current sibling index pushes the panel one step later, so the blocker
        /// draws and receives input below the panel but above earlier siblings. Without a parent
        /// nothing is created and m_blocker stays null.
        /// </summary>
        private void CreateBlockerForOptionPanel()
        {
            if (transform.parent == null)
            {
                Debug.LogError("ShellOptionPanel has no parent.");
                return;
            }

            GameObject blockerGo = new GameObject("OptionPanelBlocker");
            RectTransform blockerRectTransform = blockerGo.AddComponent<RectTransform>();
            m_blocker = blockerGo.AddComponent<UnityEngine.UI.Button>();
            // Tapping anywhere outside the panel closes the panel and the blocker together.
            m_blocker.onClick.AddListener(() => SetActiveWithEffect(false));
            // Add image component, it is needed to receive event.
            // this component will not be visiable.
            m_blocker.transition = UnityEngine.UI.Selectable.Transition.None;
            m_blocker.targetGraphic = blockerGo.AddComponent<Image>();

            // The blocker should be below the panel.
            // Set parent and sibling index.
            int curSiblingIndex = transform.GetSiblingIndex();
            blockerGo.transform.SetParent(transform.parent);
            blockerGo.transform.SetSiblingIndex(curSiblingIndex);

            // Set rect
            blockerRectTransform.localScale = Vector2.one;
            // Anchors stretched from 0 to 1 with a zero size delta make the blocker fill its
            // parent exactly.
            blockerRectTransform.anchorMin = Vector2.zero;
            blockerRectTransform.anchorMax = Vector2.one;
            blockerRectTransform.pivot = new Vector2(0.5f, 0.5f);
            blockerRectTransform.sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// Shows or hides the panel and its blocker together. When there is no blocker, only the
        /// panel changes.
        /// </summary>
        public void SetActiveWithEffect(bool isActive)
        {
            gameObject.SetActive(isActive);
            if(m_blocker != null)
                m_blocker.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Adds and enables a TeacherHomepageController on the parent if it has none, then opens
        /// the teacher password popup with a TeacherHomepageSC message.
        /// </summary>
        public void OnOptionTeacher()
        {
            SetActiveWithEffect(false);
            if (!gameObject.transform.parent.gameObject.GetComponent<TeacherLanding.TeacherHomepageController>())
            {
                TeacherLanding.TeacherHomepageController comp = gameObject.transform.parent.gameObject.AddComponent<TeacherLanding.TeacherHomepageController>();
                comp.enabled = true;
            }
            WindowsManager.instance.OpenPasswordPopup(new TeacherHomepageSC(), RequiredPasswordType.TEACHER, true);
        }

        /// <summary>
        /// Guard order shared by the parent handlers: close the panel, stop for deactivated
        /// accounts, stop if the target scene is already loaded, then open a parents password popup
        /// that carries the navigation request.
        /// </summary>
        public void OnOptionParent()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount()) return;
            if (SceneLoader.instance.currentSceneName.Equals(PARENT_HOME_LINK)) return;
            WindowsManager.instance.OpenPasswordPopup(new NavigationEventRequestedSC(PARENT_HOME_LINK), RequiredPasswordType.PARENTS);
        }

        /// <summary>
        /// Assessments navigate directly, with no password and no deactivation check.
        /// </summary>
        public void OnOptionAssessments()
        {
            SetActiveWithEffect(false);
            if (SceneLoader.instance.currentSceneName.Equals(ASSESSMENTS_LINK)) return;
            Transmitter.instance.Send(new NavigationEventRequestedSC(ASSESSMENTS_LINK));
        }

        /// <summary>
        /// Fetches all master user settings first. The password popup opens only in
        /// OnTimerInfoPulled, so a failed fetch just logs and navigates nowhere.
        /// </summary>
        public void OnOptionTimeLimit()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            if (SceneLoader.instance.currentSceneName.Equals(TIME_LIMIT_LINK))
                return;

            AnalyticsReceiver.instance.LogClickEvent("native shell:native time limit:native student home");

            UserDataManager.instance.MasterUserData.GetAllUserSettings(OnTimerInfoPulled, OnTimerInfoError, false);
        }

        /// <summary>
        /// The payload is not read; success alone opens the popup.
        /// </summary>
        private void OnTimerInfoPulled(GetUserSettings payload)
        {
            WindowsManager.instance.OpenPasswordPopup(new NavigationEventRequestedSC(TIME_LIMIT_LINK), RequiredPasswordType.PARENTS);
        }

        private void OnTimerInfoError(IEndpointError error)
        {
            Debug.LogError("GetAllUserSettings encountered an error: " + error.ToString());
        }

        public void OnOptionParentDashboard()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            if (SceneLoader.instance.currentSceneName.Equals(PARENT_DASH_LINK))
                return;

            AnalyticsReceiver.instance.LogClickEvent("native shell:native parent:native student home");
            WindowsManager.instance.OpenPasswordPopup(new NavigationEventRequestedSC(PARENT_DASH_LINK), RequiredPasswordType.PARENTS);
        }

        public void OnOptionParentHomepage()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            if (SceneLoader.instance.currentSceneName.Equals(PARENT_HOME_LINK))
                return;

            AnalyticsReceiver.instance.LogClickEvent("native shell:native parent:native student home");
            WindowsManager.instance.OpenPasswordPopup(new NavigationEventRequestedSC(PARENT_HOME_LINK), RequiredPasswordType.PARENTS);
        }

        /// <summary>
        /// Toggles the "speedsetting" cookie. A value of "high" is removed, which Regenerate then
        /// reads as Standard; any other value is replaced by "high" on the primary domain. The
        /// Standard and High children are switched to match right away.
        /// </summary>
        public void OnImageSettingsPressed()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            string imageSpeedValue = UnityWebviewController.instance.m_Webview.GetCookie(
                UnityWebviewController.m_primaryDomain, "speedsetting");

            if (imageSpeedValue != null && imageSpeedValue == "high")
            {
                UnityWebviewController.instance.m_Webview.CleanCookie("speedsetting");
                SetImageSettingsButtonChildActive("Standard", true);
                SetImageSettingsButtonChildActive("High", false);
            }
            else
            {
                UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain, "speedsetting", "high",
                    UnityWebviewController.m_primaryDomain);
                SetImageSettingsButtonChildActive("Standard", false);
                SetImageSettingsButtonChildActive("High", true);
            }
        }

        public void OnSettingsPressed()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            // Settings use their own password type instead of the parents password.
            WindowsManager.instance.OpenPasswordPopup(new NavigationEventRequestedSC(SETTINGS_LINK), RequiredPasswordType.SETTINGS, true);
        }

        /// <summary>
        /// Teacher accounts get a logout confirmation instead of the change-user popup. Either way,
        /// the panel closes after the popup is opened.
        /// </summary>
        public void OnChangeUserPressed()
        {
            if (UserDataManager.instance != null && UserDataManager.instance.isTeacherAccount)
            {
                WindowsManager.instance.OpenTeacherLogoutConfirmation();
                SetActiveWithEffect(false);
                return;
            }

            WindowsManager.instance.OpenChangeUserPopup();
            SetActiveWithEffect(false);
        }

        /// <summary>
        /// Switches the language unless the master settings forbid it. When it is forbidden and the
        /// current language is en_US, only a popup is shown and nothing changes. When it is
        /// forbidden but another language is active, it still switches, which lets the user return.
        /// Null settings are logged and treated as allowed.
        /// </summary>
        public void OnLanguagePressed()
        {
            UserSettings masterUserSettings = UserDataManager.instance.CurrentMasterUserSettings;
            if (masterUserSettings == null)
            {
                Debug.LogError("CurrentMasterUserSettings is null!");
            }

            if (masterUserSettings != null && !masterUserSettings.allowLangToggle)
            {
                AnalyticsReceiver.instance.LogClickEvent("native shell:native language toggle disabled");

                if (TranslationManager.instance.currentLanguage == Language.en_US)
                {
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@languageTogglePop"));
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
        /// StartCoroutine runs ToggleTranslation up to its first yield at once, so the language has
        /// already changed when the icons are swapped. On the popup path the icons are recomputed
        /// for the unchanged language.
        /// </summary>
        public void OnUSLanguagePressed()
        {
            OnLanguagePressed();
            SwitchActiveLanguageIcons();
        }

        /// <summary>
        /// The US language button has one child per language, named after the enum value's string.
        /// In en_US the child named after localizedLanguage is shown and the one for
        /// defaultLanguage is hidden; in any other language it is the reverse.
        /// </summary>
        public void SwitchActiveLanguageIcons()
        {
            if (TranslationManager.instance.currentLanguage == Language.en_US)
            {
                m_USlanguageButton.transform.
                    Find(TranslationManager.instance.defaultLanguage.ToString()).gameObject.SetActive(false);
                m_USlanguageButton.transform.
                    Find(TranslationManager.instance.localizedLanguage.ToString()).gameObject.SetActive(true);
            }
            else
            {
                m_USlanguageButton.transform.
                    Find(TranslationManager.instance.localizedLanguage.ToString()).gameObject.SetActive(false);
                m_USlanguageButton.transform.
                    Find(TranslationManager.instance.defaultLanguage.ToString()).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Switches the language and broadcasts TranslationToggledSC to listeners. It then waits
        /// one frame before closing the panel.
        /// </summary>
        private IEnumerator ToggleTranslation()
        {
            TranslationManager.instance.ToggleLanguage();
            Transmitter.instance.Send(new TranslationToggledSC());
            yield return null;
            SetActiveWithEffect(false);
            yield return null;
        }

        public void OnPrintablesPressed()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            Transmitter.instance.Send(new NavigationEventRequestedSC(PRINTABLES_LINK));
        }

        public void OnResolutionPressed()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            // Sends a plain message named "OnResolutionPressed" rather than a navigation request.
            Transmitter.instance.Send(new ShowMessageSC("OnResolutionPressed"));
        }

        public void OnPrivacyPressed()
        {
            SetActiveWithEffect(false);
            if (Shell.instance.IsDeactivatedAccount())
                return;
            // The privacy page opens without a password.
            Transmitter.instance.Send(new NavigationEventRequestedSC("PrivacyPolicy"));
        }

        /// <summary>
        /// Requests the new session confirmation popup, typed as StartNewSessionConfirmationWindow,
        /// then closes the panel. It makes no deactivation check.
        /// </summary>
        public void OnStartNewSessionPressed()
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_StartNewSessionConfirmation", typeof(StartNewSessionConfirmationWindow)));
            SetActiveWithEffect(false);
        }

        /// <summary>
        /// Each Set...Active helper skips a button whose reference is null, so buttons that were
        /// never cached are ignored without error.
        /// </summary>
        private void SetTeacherButtonActive(bool active)
        {
            if (m_teacherButton != null) 
                m_teacherButton.gameObject.SetActive(active);
        }

        private void SetParentDashboardButtonActive(bool active)
        {
            if (m_parentDashboardButton != null)
                m_parentDashboardButton.gameObject.SetActive(active);
        }

        private void SetParentHomepageButtonActive(bool active)
        {
            if (m_parentHomepageButton != null)
                m_parentHomepageButton.gameObject.SetActive(active);
        }

        private void SetTimeLimitButtonActive(bool active)
        {
            if (m_timeLimitButton != null)
                m_timeLimitButton.gameObject.SetActive(active);
        }

        private void SetInternationalLanguageButtonActive(bool active)
        {
            if (m_languageButton != null)
                m_languageButton.gameObject.SetActive(active);
        }

        private void SetUSLanguageButtonActive(bool active)
        {
            if (m_USlanguageButton != null)
                m_USlanguageButton.gameObject.SetActive(active);
        }

        private void SetAssessmentsButtonActive(bool active)
        {
            if (m_assessmentsButton != null)
                m_assessmentsButton.gameObject.SetActive(active);
        }

        private void SetChangeUserButtonActive(bool active)
        {
            if (m_changeUserButton != null)
                m_changeUserButton.gameObject.SetActive(active);
        }

        private void SetImageSettingsButtonActive(bool active)
        {
            if (m_imageSettingsButton != null)
                m_imageSettingsButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Toggles a named child of the image settings button; a missing button or child is
        /// ignored.
        /// </summary>
        private void SetImageSettingsButtonChildActive(string childName, bool active)
        {
            Transform childObj = m_imageSettingsButton != null ? m_imageSettingsButton.transform.Find(childName) : null;
            if (childObj != null)
                childObj.gameObject.SetActive(active);
        }

        private void SetSettingsButtonActive(bool active)
        {
            if (m_settingsButton != null)
                m_settingsButton.gameObject.SetActive(active);
        }

        private void SetNewSessionButtonActive(bool active)
        {
            if (m_newSessionButton != null)
                m_newSessionButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Turns only one of the two buttons on; the other keeps its current state.
        /// </summary>
        private void SetNewSessionOrChangeUserButtonActive()
        {
            if (UserDataManager.instance.GetMasterAccountType() == "library")
                SetNewSessionButtonActive(true);
            else
                SetChangeUserButtonActive(true);
        }

        private void SetPrintablesButtonActive(bool active)
        {
            if (m_printablesButton != null)
                m_printablesButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Hides the button of every blacklisted target scene. It runs last in Regenerate, so it
        /// overrides every earlier enable.
        /// </summary>
        private void CheckBlacklist()
        {
            if (SceneChecker.instance.IsBlacklisted(TEACHER_LINK))
                SetTeacherButtonActive(false);

            if (SceneChecker.instance.IsBlacklisted(PARENT_DASH_LINK))
                SetParentDashboardButtonActive(false);

            if (SceneChecker.instance.IsBlacklisted(PARENT_HOME_LINK))
                SetParentHomepageButtonActive(false);

            if (SceneChecker.instance.IsBlacklisted(ASSESSMENTS_LINK))
                SetAssessmentsButtonActive(false);

            if (SceneChecker.instance.IsBlacklisted(SETTINGS_LINK))
                SetSettingsButtonActive(false);

            if (SceneChecker.instance.IsBlacklisted(TIME_LIMIT_LINK))
                SetTimeLimitButtonActive(false);

            if (SceneChecker.instance.IsBlacklisted(PRINTABLES_LINK))
                SetPrintablesButtonActive(false);
        }

        [Conditional("ENABLE_SHELL_OPTION_PANEL_LOGGING")]
        private void LogFormat(string format, params object[] args)
        {
        }

    }
}
