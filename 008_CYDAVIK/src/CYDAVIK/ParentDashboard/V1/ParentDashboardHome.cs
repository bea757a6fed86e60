/*
 * Drives the parent dashboard home page. Start builds a table from child object names to tap
 * handlers, looks up the language-toggle icons, scroll view and notification badges by hierarchy
 * path, sets the toggle icon for the current dashboard language, and requests parent data whose
 * callback fills the badges. SetupPointerEventHandler reads that table, which is why Start fills
 * it before calling base.Start. Taps open web popups or external links, or send navigation
 * commands. Opening a popup sets a flag, and the next back-button command only clears that flag
 * instead of leaving for the student homepage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Models.Homepage;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;
using SVGImporter;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using TMPro;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.DalneTia.Models.Parent;

namespace CYDAVIK.ParentDashboard.V1
{

    /// <summary>
    /// Holds two parallel arrays in which entry i of pathsToSetAssetReference pairs with entry i of
    /// assets; IsValid is the only check this class makes on that pairing.
    /// </summary>
    public class LocalizedGraphicsReferencer : MonoBehaviour
    {
        // Make sure array lengths are the same. They must map 1:1.
        public string[] pathsToSetAssetReference;
        public Sprite[] assets;

        /// <summary>
        /// Returns false and logs an error for a null instance or for arrays of different lengths;
        /// for example, 3 paths with 2 sprites fails, while 0 paths with 0 sprites passes. Both
        /// arrays are read without a null check, so each must be assigned before this is called.
        /// </summary>
        public static bool IsValid(LocalizedGraphicsReferencer instance)
        {
            if (instance == null)
            {
                Debug.LogError("This is not a valid instance because the instance is null!");
                return false;
            }

            if (instance.pathsToSetAssetReference.Length != instance.assets.Length)
            {
                Debug.LogError("This is not a valid instance! The array lengths must map 1:1 in size! Current size of pathsToSetAssetReference: " + instance.pathsToSetAssetReference.Length + ", current size of assets: " + instance.assets.Length);
                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// Parent dashboard home page; every UI element it touches is found with Transform.Find on
    /// paths relative to this page's own transform.
    /// </summary>
    public class ParentDashboardHome : BasePageWithParameters
    {
        /// <summary>
        /// Key whose entry in the downloaded asset map becomes m_audioAssets.
        /// </summary>
        const string ASSETS_KEY = "ParentsHome";
        /// <summary>
        /// Starts empty and is replaced only when OnReceivedData gets a payload, so a failed
        /// download leaves the previous (initially empty) map in place.
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// SetTranslationToggle shows at most one of these icons at a time; the Set*Icon methods
        /// dereference them, so GenerateGameObjectReferences must run before InitializeTranslation.
        /// </summary>
        private Image chineseToggleIcon;
        private Image taiwaneseToggleIcon;
        private Image englishToggleIcon;
        private Image espanolToggleIcon;
        private Image japaneseToggleIcon;
        
        /// <summary>
        /// Badge objects and their number labels for the account and assessment cards;
        /// OnBuildParentSuccess shows or hides each badge and writes its count.
        /// </summary>
        private Transform m_billing_notification_icon;
        private TextMeshProUGUI m_billing_notification_icon_number;
        private Transform m_assessment_notification_icon;
        private TextMeshProUGUI m_assessment_notification_icon_number;
        private ContentWindowResize m_contentResize;

        /// <summary>
        /// True after a web popup is opened from this page; HandleSC consumes it so that one
        /// back-button command closes the popup path instead of navigating away.
        /// </summary>
        private bool m_isWebviewPopupShown;

        /// <summary>
        /// Assigned in the inspector; every Set*Icon call with true points its targetGraphic at the
        /// visible icon, so button state tinting applies to that icon.
        /// </summary>
        [SerializeField]
        private Button languageToggle;

        /// <summary>
        /// Maps a child GameObject's name to its tap handler; a child whose name is not a key gets
        /// no handler.
        /// </summary>
        private Dictionary<string, Action> m_childActions;

        /// <summary>
        /// Hierarchy paths below this page's transform; renaming or moving objects in the prefab
        /// breaks the matching Find and leaves the element unset.
        /// </summary>
        const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";
        const string CHINESE_TOGGLE_ICON_PATH = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_CN";
        const string TAIWANESE_TOGGLE_ICON_PATH = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_TW";
        const string ENGLISH_TOGGLE_ICON_PATH = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_EN";
        const string ESPANOL_TOGGLE_ICON_PATH = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_ES";
        const string JAPANESE_TOGGLE_ICON_PATH = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_JP";

        const string HOME_ICON_PATH = "Content/UIPanel/ButtonWithParameters/BackButton/Container/Button/Icon";
        const string HOME_ICON_ASSESSMENTS_PATH = "Content/UIPanel/ButtonWithParameters/BackButton/Container/Button/Icon_Assessments";
        const string HOME_PATH = "Content/UIPanel/ButtonWithParameters/BackButton/";
        const string PROGRESSTRACKER_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/ProgressTracker";
        const string ASSESSMENTS_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Assessments";
        const string CURRICULUM_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Curriculum";
        const string SETTING_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Settings";
        const string FEEDBACK_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Feedback";
        const string SCROLL_RECT_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView";
        const string BILLING_NOTIFICATION_ICON_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/MyAccount/NotificationIcon";
        const string BILLING_NOTIFICATION_ICON_TEXT_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/MyAccount/NotificationIcon/Image/number";
        const string ASSESSMENT_NOTIFICATION_ICON_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Assessments/NotificationIcon";
        const string ASSESSMENT_NOTIFICATION_ICON_TEXT_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Assessments/NotificationIcon/Image/number";
        const string FOOTER_SOCIAL_MEDIA_PATH = "Content/UIPanel/Footer/Footer_VerticalLayoutPanel/ButtonWithParameters";

        /// <summary>
        /// External pages opened in the system browser by the matching On* handlers.
        /// </summary>
        const string URL_WEIBO = "http://www.weibo.example/learningapp";
        const string URL_YOUKU = "http://videos.example/i/learningapp";

        const string URL_INSTAGRAM = "https://www.instagram.example/learningapp/?openbrowser=undefined";
        const string URL_YOUTUBE = "https://www.youtube.example/user/learningapp?openbrowser=";
        const string URL_TWITTER = "https://twitter.example/learningapp?openbrowser";
        const string URL_PINTEREST = "https://www.pinterest.example/learningapp/?openbrowser";
        const string URL_FACEBOOK = "https://www.facebook.example/learningapp?openbrowser";
        const string URL_LINE = "https://page.line.example/learningapp";
        const string LCHO_ACCOUNT_TYPE = "ACCOUNT_TYPE_LIBRARY_HOME_CHECKOUT";
        /// <summary>
        /// Bundle asset name of the popup that CheckAssessments instantiates on phones.
        /// </summary>
        const string ASSESSMENT_AVAILABILITY_POPUP_PREFAB_NAME = "AssessmentCenter_Phone";

        /// <summary>
        /// Takes the ParentsHome entry from the downloaded asset map, or logs an error when the
        /// payload is missing; PreloadAudioButtons runs in both cases.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload getAssetsPayload = data.m_payload;
                m_audioAssets = getAssetsPayload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        /// <summary>
        /// Returns true for US, CN, TW and JP and false for every other market value.
        /// </summary>
        public static bool IsParentDashEnabledForMarket(MarketInfo market)
        {
            switch (market)
            {
                case MarketInfo.US:
                case MarketInfo.CN:
                case MarketInfo.TW:
                case MarketInfo.JP:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Setup order matters here: the action table and the icon references must exist before
        /// base.Start and InitializeTranslation use them.
        /// </summary>
        protected override void Start()
        {
            m_isWebviewPopupShown = false;

            // Keys must equal the names of child objects in the prefab, because
            // SetupPointerEventHandler matches on child.name.
            m_childActions = new Dictionary<string, Action>
            {
                { "BackButton", OnBackPressed },
                { "LanguageToggle", ToggleLanguage },
                { "ProgressTracker", OnProgressTracker },
                { "TutorIQ", OnTutorIQ },
                { "WeChat", OnWeChat },
                { "Weibo", OnWeibo },
                { "Videos", OnVideos },
                { "TermsAndConditions", OnTermsAndConditions },
                { "PrivacyPolicy", OnPrivacyPolicy },
                { "Settings", OnSettings },
                { "Assessments", OnAssessments },
                { "Feedback", OnFeedback },
                { "Facebook", OnFacebook },
                { "Pinterest", OnPinterest },
                { "Twitter", OnTwitter },
                { "Youtube", OnYoutube },
                { "Instagram", OnInstagram },
            };

            // Resolves the five toggle icons; InitializeTranslation right after this relies on
            // them being set.
            GenerateGameObjectReferences();

            InitializeTranslation();

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // get content window resize.
            Transform contentWindow = transform.Find(CONTENT_RESIZE_PATH);
            // Both the object and its ContentWindowResize component are optional; when either is
            // absent the height is not recalculated.
            if (contentWindow != null)
            {
                m_contentResize = contentWindow.GetComponent<ContentWindowResize>();
                if (m_contentResize != null)
                {
                    m_contentResize.CalculateHeight();
                }
            }

            Transform scrollRect = transform.Find(SCROLL_RECT_PATH);
            // A verticalNormalizedPosition of 1 places the scroll view at its top, so the page
            // opens showing the first cards.
            if (scrollRect.GetComponent<ScrollRect>() != null)
            {
                scrollRect.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
            }

            // Badge references used later by OnBuildParentSuccess; a label is only fetched when
            // its text object exists.
            m_billing_notification_icon = transform.Find(BILLING_NOTIFICATION_ICON_PATH);
            Transform billing_notification = transform.Find(BILLING_NOTIFICATION_ICON_TEXT_PATH);
            if (billing_notification != null)
            {
                m_billing_notification_icon_number = billing_notification.GetComponent<TextMeshProUGUI>(); ;
            }

            m_assessment_notification_icon = transform.Find(ASSESSMENT_NOTIFICATION_ICON_PATH);
            Transform assessment_notification = transform.Find(ASSESSMENT_NOTIFICATION_ICON_TEXT_PATH);
            if (assessment_notification != null)
            {
                m_assessment_notification_icon_number = assessment_notification.GetComponent<TextMeshProUGUI>();
            }

            // Requests parent data asynchronously; OnBuildParentSuccess or OnBuildParentError runs
            // later and hides the progress indicator.
            Homepage.BuildParent(OnBuildParentSuccess, OnBuildParentError,
                      true, null, null);

            // Runs the base page setup after the action table exists, then hides the footer links
            // on low-memory devices.
            base.Start();
            CheckSocialMediaButton();

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Matches the device name by substring, so any name containing one of the four listed
        /// strings counts as low memory.
        /// </summary>
        private bool IsLowMemDevice()
        {
            String deviceName = QualityManager.GetRealDeviceName();
            if (deviceName.Contains("iPhone4"))
            {
                return true;
            }
            if (deviceName.Contains("iPad Mini WiFi"))
            {
                return true;
            }
            if (deviceName.Contains("iPad Mini Cellular"))
            {
                return true;
            }
            if (deviceName.Contains("iPad2"))
            {
                return true;
            }

           return false;
        }

        /// <summary>
        /// Hides the whole social-media footer on low-memory devices and leaves it unchanged
        /// elsewhere.
        /// </summary>
        private void CheckSocialMediaButton()
        {
            if (IsLowMemDevice())
            {
                Transform SocialMedia = transform.Find(FOOTER_SOCIAL_MEDIA_PATH);
                if (SocialMedia != null)
                {
                    SocialMedia.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the Assessments card when the subscription is a trial; a null payload or a missing
        /// card leaves it unchanged.
        /// </summary>
        private void SetupAssessments(GetSubscriptionInfo payload)
        {
            if (payload != null)
            {
                if (payload.subscriptionInfo.subscriptionTrial)
                {                    
                    if(transform.Find(ASSESSMENTS_PATH) != null)
                    {
                        Transform Assessments = transform.Find(ASSESSMENTS_PATH);
                        Assessments.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Greys out a card by setting its icon and text alpha to 0.2 while keeping their RGB
        /// values; each child is skipped if its path is absent.
        /// </summary>
        private void DisableCard(string objectPath)
        {
            if(transform.Find(objectPath) != null)
            {
                Transform button_card = transform.Find(objectPath);
                Button button_card_button = button_card.GetComponent<Button>();
                if(button_card.Find("IconContainer/Icon") != null)
                {
                    SVGImage icon = button_card.Find("IconContainer/Icon").GetComponent<SVGImage>();
                    Color color = icon.color;
                    color.a = 0.2f;
                    icon.color = color;
                }

                if(button_card.Find("TextContainer/Text") != null)
                {
                    TextMeshProUGUI text = button_card.Find("TextContainer/Text").GetComponent<TextMeshProUGUI>();
                    Color color = text.color;
                    color.a = 0.2f;
                    text.color = color;
                }
            }
        }
        
        /// <summary>
        /// Fills both notification badges from the parent payload; a null payload or null
        /// notifications hides both badges.
        /// </summary>
        private void OnBuildParentSuccess(BuildParent payload)
        {
            if (payload != null && payload.notifications != null && payload.notifications.myAccount.totalNotifications > 0)
            {
                // Counts above 99 are shown as "99+": 150 gives "99+", while 42 gives "42". A
                // count of zero or less hides the badge.
                if (payload.notifications.myAccount.totalNotifications > 99)
                {
                    m_billing_notification_icon_number.text = "99+";
                }
                else
                {
                    m_billing_notification_icon_number.text = payload.notifications.myAccount.totalNotifications.ToString();
                }
                m_billing_notification_icon.gameObject.SetActive(true);
            }
            else
            {
                m_billing_notification_icon.gameObject.SetActive(false);
            }

            // The assessment badge is shown only on devices that are not phones, using the same
            // 99+ cap; on phones it stays hidden whatever the count.
            if (payload != null && payload.notifications != null && QualityManager.GetDeviceType() != HandheldType.PHONE && payload.notifications.assessments.totalNotifications > 0)
            {
                if (payload.notifications.assessments.totalNotifications > 99)
                {
                    m_assessment_notification_icon_number.text = "99+";
                }
                else
                {
                    m_assessment_notification_icon_number.text = payload.notifications.assessments.totalNotifications.ToString();
                }
                m_assessment_notification_icon.gameObject.SetActive(true);
            }
            else
            {
                m_assessment_notification_icon.gameObject.SetActive(false);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, GetType().Name);
        }

        /// <summary>
        /// Logs each response error and hides the progress indicator; both badges keep whatever
        /// state the prefab gave them.
        /// </summary>
        private void OnBuildParentError(CYDAVIK.WebServices.V1.IEndpointError error)
        {
            foreach (var responseError in error.ResponseErrors())
            {
                Debug.LogError("Build Parent Error Message:" + responseError.errorMessage);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, GetType().Name);
        }
             
        
        /// <summary>
        /// Looks up each language icon by path and logs a separate error when the object or its
        /// Image is missing, so a broken path can be told apart from a missing component.
        /// </summary>
        private void GenerateGameObjectReferences()
        {
            Transform tempTransform;
            if ((tempTransform = transform.Find(CHINESE_TOGGLE_ICON_PATH)) != null)
            {
                chineseToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (chineseToggleIcon == null)
                {
                    UnityEngine.Debug.LogError("chineseToggleIcon is NULL!");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Could not locate Chinese toggle icon using path: " + CHINESE_TOGGLE_ICON_PATH);
            }

            if ((tempTransform = transform.Find(TAIWANESE_TOGGLE_ICON_PATH)) != null)
            {
                taiwaneseToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (taiwaneseToggleIcon == null)
                {
                    UnityEngine.Debug.LogError("taiwaneseToggleIcon is NULL!");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Could not locate Taiwanese toggle icon using path: " + TAIWANESE_TOGGLE_ICON_PATH);
            }

            if ((tempTransform = transform.Find(ENGLISH_TOGGLE_ICON_PATH)) != null)
            {
                englishToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (englishToggleIcon == null)
                {
                    UnityEngine.Debug.LogError("englishToggleIcon is NULL!");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Could not locate English toggle icon using path: " + ENGLISH_TOGGLE_ICON_PATH);
            }

            if ((tempTransform = transform.Find(ESPANOL_TOGGLE_ICON_PATH)) != null)
            {
                espanolToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (espanolToggleIcon == null)
                {
                    UnityEngine.Debug.LogError("espanolToggleIcon is NULL!");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Could not locate Espanol toggle icon using path: " + ESPANOL_TOGGLE_ICON_PATH);
            }

            if ((tempTransform = transform.Find(JAPANESE_TOGGLE_ICON_PATH)) != null)
            {
                japaneseToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (japaneseToggleIcon == null)
                {
                    UnityEngine.Debug.LogError("japaneseToggleIcon is NULL!");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Could not locate Japanese toggle icon using path: " + JAPANESE_TOGGLE_ICON_PATH);
            }

            // The toggle button comes from the inspector rather than a path lookup, so it is only
            // checked here.
            if (languageToggle == null)
            {
                UnityEngine.Debug.LogError("languageToggle Button is not hooked up!");
            }
        }

        /// <summary>
        /// Makes the translation manager apply the current dashboard language, then shows the
        /// toggle icon that matches it.
        /// </summary>
        private void InitializeTranslation()
        {
            TranslationManager.instance.SetTranslationToCurrentLanguage_parent_dashboard();
            SetTranslationToggle(TranslationManager.instance.currentLanguage_parent_dashboard);
        }

        /// <summary>
        /// Hides all five icons first, so that only the icon for the language the toggle will
        /// switch to stays visible.
        /// </summary>
        private void SetTranslationToggle(Language language)
        {
            SetEnglishIcon(false);
            SetChineseIcon(false);
            SetTaiwaneseIcon(false);
            SetEspanolIcon(false);
            SetJapaneseIcon(false);

            // In English the icon shows the market's other language; in any supported non-English
            // language it shows English. For example, en_US in the US market shows the Spanish
            // icon, while ja_JP shows the English icon.
            switch (language)
            {
                case Language.en_US:
                    // A market outside these four leaves all icons hidden in English.
                    switch (AppData.Market)
                    {
                        case MarketInfo.TW:
                            SetTaiwaneseIcon(true);
                            break;
                        case MarketInfo.CN:
                            SetChineseIcon(true);
                            break;
                        case MarketInfo.US:
                            SetEspanolIcon(true);
                            break;
                        case MarketInfo.JP:
                            SetJapaneseIcon(true);
                            break;
                    }
                    break;
                case Language.es_US:
                    SetEnglishIcon(true);
                    break;
                case Language.ja_JP:
                    SetEnglishIcon(true);
                    break;
                case Language.zh_CN:
                    SetEnglishIcon(true);
                    break;
                case Language.zh_TW:
                    SetEnglishIcon(true);
                    break;
                default:
                    UnityEngine.Debug.LogError("Encountered unsupported language: " + language);
                    break;

            }
        }

        /// <summary>
        /// Each Set*Icon method shows or hides one icon and, when showing it, makes it the toggle
        /// button's target graphic.
        /// </summary>
        private void SetEnglishIcon(bool enabled)
        {
            englishToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = englishToggleIcon;
            }

        }

        private void SetChineseIcon(bool enabled)
        {
            chineseToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = chineseToggleIcon;
            }
        }

        private void SetTaiwaneseIcon(bool enabled)
        {
            taiwaneseToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = taiwaneseToggleIcon;
            }
        }

        private void SetEspanolIcon(bool enabled)
        {
            espanolToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = espanolToggleIcon;
            }
        }

        private void SetJapaneseIcon(bool enabled)
        {
            japaneseToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = japaneseToggleIcon;
            }
        }

        #region OnClick           

        /// <summary>
        /// Logs the click, marks a popup as shown and loads the progress tracker web popup.
        /// </summary>
        private void OnProgressTracker()
        {
            m_isWebviewPopupShown = true;
            AnalyticsReceiver.instance.LogClickEvent("native parents:native parent dashboard:native progress tracker", null);
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.PROGRESS_TRACKER);
        }

        private void OnPrivacyPolicy()
        {
            m_isWebviewPopupShown = true;
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.PRIVACY_POLICY);
        }

        /// <summary>
        /// Sends the parent to child selection or straight to settings, based on how many child
        /// profiles exist.
        /// </summary>
        private void OnSettings()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native parent dashboard:native settings", null);
            var data = UserDataManager.instance.MasterUserData;
            var childrenInfo = data?.GetChildrenInfoData;
            var hasMultipleProfiles = (childrenInfo?.children != null) ? childrenInfo.children.Count : 0;
            var m_market = AppData.Market;
            // More than one child always goes to child selection; exactly one does so only outside
            // CN. For example, CN with 1 child goes to ParentSettings, US with 1 child goes to
            // ParentSelectChildPage, and 0 children go to ParentSettings anywhere.
            if (hasMultipleProfiles > 1 || ((m_market != MarketInfo.CN) && (hasMultipleProfiles >= 1)))
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("ParentSelectChildPage", null, false));
            }
            else
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("ParentSettings", null, false));
            }
        }

        private void OnTermsAndConditions()
        {
            m_isWebviewPopupShown = true;
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.TERMS_AND_CONDITIONS);
        }

        private void OnTutorIQ()
        {
            m_isWebviewPopupShown = true;
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.TUTOR_IQ);
        }

        /// <summary>
        /// Shows an in-app page instead of opening a browser link, and does not set the popup flag.
        /// </summary>
        private void OnWeChat()
        {
            WeChatPage.instance.Show();
        }
        
        /// <summary>
        /// The link handlers open the system browser and leave m_isWebviewPopupShown unchanged.
        /// </summary>
        private void OnWeibo()
        {
            Application.OpenURL(URL_WEIBO);
        }

        private void OnVideos()
        {
            Application.OpenURL(URL_YOUKU);
        }

        /// <summary>
        /// Sends the same back-button command that HandleSC listens for, so a tap on the back
        /// button is handled like a hardware back press.
        /// </summary>
        private void OnBackPressed()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// The listener is registered only while the page is enabled and removed in OnDisable, so a
        /// disabled page does not react to back presses.
        /// </summary>
        protected override void OnEnable()
        {
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnDisable();
        }

        /// <summary>
        /// Public so it can be registered as the listener for back-button commands.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            // First back press after opening a popup only clears the flag; the following one
            // navigates to StudentHomepageMain.
            if (m_isWebviewPopupShown == true)
            {
                m_isWebviewPopupShown = false;
                return;
            }
            Transmitter.instance.Send(new NavigationEventRequestedSC("StudentHomepageMain", null, false));
        }

        private void OnInstagram()
        {
            Application.OpenURL(URL_INSTAGRAM);
        }

        private void OnYoutube()
        {
            Application.OpenURL(URL_YOUTUBE);
        }

        private void OnTwitter()
        {
            Application.OpenURL(URL_TWITTER);
        }

        private void OnPinterest()
        {
            Application.OpenURL(URL_PINTEREST);
        }

        private void OnFacebook()
        {
            Application.OpenURL(URL_FACEBOOK);
        }

        private void OnLine()
        {
            Application.OpenURL(URL_LINE);
        }

        /// <summary>
        /// Logs the click, then opens the feedback URL from the user data; an empty or null URL is
        /// logged and nothing opens.
        /// </summary>
        private void OnFeedback()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native parent dashboard:native feedback", null);
            var data = UserDataManager.instance.MasterUserData;
            var url = data.FeedbackUrl;
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("Feedback Url not set");
                return;
            }

            Application.OpenURL(url);
        }

        /// <summary>
        /// Refreshes the user data model, then requests subscription info with CheckAssessments as
        /// the success callback and no error callback.
        /// </summary>
        private void OnAssessments()
        {
            UserDataManager.instance.RefreshUserDataModel();
            UserDataManager.instance.MasterUserData.GetSubscriptionInfo(CheckAssessments, null);
        }
        
        /// <summary>
        /// Chooses one of three outcomes: the purchase popup, a phone popup, or navigation to the
        /// assessments page.
        /// </summary>
        private void CheckAssessments(GetSubscriptionInfo payload)
        {
            // Opens the purchase page only when the user lacks access and the payload has no
            // assessment info; with a null payload this branch is skipped and the device check
            // decides.
            if (!UserDataManager.instance.HasAsessementAccess() && payload != null && payload.assessmentInfo == null)
            {
                m_isWebviewPopupShown = true;
                ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.ASSESSMENTS_PURCHASE_URL);
                return;
            }

            // Phones get the availability popup prefab from the bundle storage instead of the
            // assessments page.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                BundleStorage.instance.GetInstantiatedGameObject(ASSESSMENT_AVAILABILITY_POPUP_PREFAB_NAME, OnInstantiatedAssessmentAvailabilityPopup, null,
                this, false, false, AssetSourceType.REGULAR, false);
                return;
               
            }
           // Non-phone devices with access, or with assessment info in the payload, go to the
           // assessments page.
           Transmitter.instance.Send(new NavigationEventRequestedSC("AssessmentsMain", null, false));

        }

        /// <summary>
        /// Callback for the phone popup instantiation; it only logs and ignores isSuccess and the
        /// object.
        /// </summary>
        private void OnInstantiatedAssessmentAvailabilityPopup(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            Debug.Log("ASSESSMENT_AVAILABILITY_POPUP_PREFAB Instantiated");
        }
        #endregion
        #region PointerEventHandler Wiring

        /// <summary>
        /// Adds the tap handler registered for this child's name; += adds to any handler already on
        /// OnTapAction instead of replacing it.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (m_childActions.TryGetValue(child.name, out var act))
            {
                pointerEventHandler.OnTapAction += act;
            }
        }


        #endregion

        /// <summary>
        /// Hides the progress indicator and logs an error when the audio map is null, which happens
        /// only if the asset map stores null under ParentsHome.
        /// </summary>
        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// Runs the language switch as a coroutine so the icon refresh can happen a frame later.
        /// </summary>
        public void ToggleLanguage()
        {
            StartCoroutine(DoToggleLanguage());
        }

        /// <summary>
        /// Switches the dashboard language, waits one frame, then updates the toggle icon and logs
        /// the click with the parent's selected language.
        /// </summary>
        IEnumerator DoToggleLanguage()
        {
            TranslationManager.instance.ToggleLanguage_parent_dashboard(); ;
            // Resumes on the next frame, so the icon and the analytics event follow the language
            // change rather than coming in the same frame.
            yield return null;
            SetTranslationToggle(TranslationManager.instance.currentLanguage_parent_dashboard); ;
            AnalyticsReceiver.instance.LogClickEvent("native parents:native language toggle:" + UserDataManager.instance.MasterUserData.SelectedParentLangauge, null);
        }
    }
    

}
