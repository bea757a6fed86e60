/*
 * Keeps one web view alive across scene loads and drives it from messages received through the
 * Transmitter: loading site pages as scenes or popups, hiding or blanking it, showing offline
 * content, and passing page messages back to the app. Awake makes this component the single
 * instance and registers the handlers. Start creates the persistent container and loads
 * about:blank. That first load completion runs SetInitializationParameters once, which builds the
 * user agent, sends the URL redirection list, adds the redirect controller and finally sets
 * m_persistentInitialized, which every load, show and hide coroutine waits on. Those coroutines
 * share the single handle m_webviewLoadingCR, so a new request stops the one before it.
 * m_persistentSatus records whether the view is hidden, shown as a scene or shown as a popup, and
 * the back button, popup handling and pause/resume read it to decide what to do.
 */
#region Imports
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.SceneManagement;
using CYDAVIK.Core.V1.Frameworks;
using CYDAVIK.AppSession.V1;
#endregion

namespace CYDAVIK.DalneTia.Webview {
    /// <summary>
    /// m_appCallParser receives every page message that is neither a location-info message nor a
    /// loadscene redirect (see OnReceivedMessage).
    /// </summary>
    [RequireComponent(typeof(AppCallParser))]
    public class UnityWebviewController : MonoBehaviour
    {
        #region Singleton
        /// <summary>
        /// Set in Awake by the first controller to wake. A later controller destroys only its own
        /// component and never registers any handlers.
        /// </summary>
        public static UnityWebviewController instance;
        #endregion

        #region WebsiteSettings
        // Primary cookie domain; static so UniWebView can access it
        public static string m_primaryDomain;

        // List containing all domains which can fire off redirect calls to Unity
        public static List<string> m_urlRedirections;

        /// <summary>
        /// Name of the GameObject that Start creates to host the web view. DontDestroyOnLoad keeps
        /// that object, and the view with it, through every scene change.
        /// </summary>
        public const string PERSISTENT_WEBVIEW_CONTAINER = "EmptyWebviewContainerPersistent";
        //Send callback to the webview to indicate that audio playback has completed
        public const string WEBVIEW_TO_SITE_AUDIO_TEMPLATE = "WebviewToSiteAudioMessage(";
        public const string WEBVIEW_TO_SITE_AUDIO_RECORDING_PLAYBACK_COMPLETE = "eflPlayAudioDone()";
        public const string WEBVIEW_TO_SITE_AUDIO_RECORDING_AVAILABLE = "eflRecordingAvailable()";
        public const string WEBVIEW_TO_SITE_AUDIO_RECORDING_NOT_AVAILABLE = "eflRecordingNotAvailable()";
        /// <summary>
        /// Cookie name SetTrackingCookie writes the tracker value under, scoped to m_primaryDomain.
        /// </summary>
        public const string WEBVIEW_TRACK_COOKIE = "track";
        /// <summary>
        /// Idle page. It is loaded when the view is created and whenever it is blanked, and
        /// currentUrl is compared with it to spot leftover load completions from the blank page.
        /// </summary>
        public const string ABOUT_BLANK = "about:blank";
        /// <summary>
        /// Resources path of the JSON text asset that SceneMappingBuild reads into ScenesContainer.
        /// If the asset is missing, the mapping is empty and no redirections are registered.
        /// </summary>
        private const string SCENES_MAP_PATH = "Config/SceneMapping";
        // Android key code of the back button
        private const int ANDROID_KEYCODE_BACK = 4;
        // List containing all urls that may go back to the native app patchcode container scene
        // rather then back out to the dashboard when the back button is pressed within the webview.
        private List<string> m_stackResetScenes = new List<string> { "NonMemberHomePageCN", "/home_page.php", "NonMemberHomePageUS", "NonMemberHomePageJP", "/" };
        // List of Urls with sectioned asset bundles
        private Dictionary<string, int> m_sectionedUrls = new Dictionary<string, int> { {"/html5/abc/storybooks", 1 } };
        #endregion

        #region Unity User Agent
        /// <summary>
        /// SetInitialUserAgent appends "|UNITY_ANDROID", which contains this tag, so a second call
        /// finds the tag and leaves the agent as it is instead of appending the fields again.
        /// </summary>
        private const string UNITY_UA_TAG = "UNITY";
        private const string UNITY_UA_APPENDFORDEBUG = "Mozilla/5.0 (iPhone; CPU iPhone OS 8_4_1 like Mac OS X) AppleWebKit/600.1.4 (KHTML, like Gecko) Mobile/";
        #endregion

        #region Persistent Webview
        /// <summary>
        /// Created in Start on the persistent container. Many members use it without a null check,
        /// so they rely on Start having already run.
        /// </summary>
        public UnityWebview m_Webview;
        /// <summary>
        /// Becomes true only at the end of SetInitializationParameters. Until then, LoadUrlCR and
        /// the show, hide and offline coroutines wait frame by frame, so requests that arrive early
        /// are deferred rather than lost.
        /// </summary>
        [HideInInspector]public bool m_persistentInitialized = false;
        #endregion

        #region C# Implements
        /// <summary>
        /// Tracker value taken from ResourceEnumerateSC on each enumeration and written straight
        /// into the track cookie.
        /// </summary>
        public string m_trackCookie;

        public AppCallParser m_appCallParser;

        /// <summary>
        /// Set true as the offline coroutine is started and set back to false inside that coroutine
        /// once the orientation change has finished.
        /// </summary>
        protected bool m_offline;

        /// <summary>
        /// Ensures Start builds the persistent container and view only once for this component.
        /// </summary>
        private bool m_webviewAlreadyCreated = false;

        /// <summary>
        /// Member id sent with each IAP receipt to WebviewEventDispatcher.SendIAPGetRequest. It
        /// starts as "0" and no method in this class changes it.
        /// </summary>
        public string iap_memberId = "0"; // if this becomes a list of users, someone clean up the spaghetti

        /// <summary>
        /// Added in SetInitializationParameters. WaitForRedirectControllerThenFinish polls for it,
        /// and loadscene messages are forwarded to it.
        /// </summary>
        private WebviewRedirectController m_redirectController;

        /// <summary>
        /// Collects the OnComplete callbacks of scene load commands. FireOnLoadCompleteCallback
        /// calls them on the next load completion and then resets the field to the empty lambda.
        /// Because the field always holds a delegate, invoking it needs no null check.
        /// </summary>
        private Action m_onLoadComplete = () => { };
        #endregion

        #region Coroutine Declarations
        /// <summary>
        /// Handle of the one load, show or hide coroutine currently running. Each starter stops the
        /// previous one before storing the new handle, and each coroutine sets the handle to null
        /// when it finishes.
        /// </summary>
        private Coroutine m_webviewLoadingCR = null;
        #endregion


        /// <summary>
        /// True only while a coroutine stored in m_webviewLoadingCR has not yet cleared the handle.
        /// </summary>
        public bool isLoading
        {
            get
            {
                if (m_webviewLoadingCR != null)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// HideLoadingIndicator shows the view on load completion when this is true and no popup is
        /// open. Page loads and offline loads set it true. Blank, hide and show requests set it
        /// false.
        /// </summary>
        public bool autoShowWhenLoadComplete
        {
            get;
            set;
        }

        /// <summary>
        /// Requires m_Webview. Start passes this value to the marketing, web service and analytics
        /// wrappers once the view exists.
        /// </summary>
        public string userAgent
        {
            get { return m_Webview.userAgent; }
        }

        /// <summary>
        /// Hidden, WebviewSceneVisible or WebviewPopupVisible. It decides back-button handling,
        /// whether the view comes back after popups close or the app resumes, and whether a second
        /// popup is refused.
        /// </summary>
        protected WebviewStatus m_persistentSatus;

        /// <summary>
        /// Value of the "plog" cookie for the site root domain. HasPLog tests it for being
        /// non-empty.
        /// </summary>
        public string p_log
        {
            get { return m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "plog"); }
        }

        /// <summary>
        /// Value of the "ulog" cookie for the site root domain.
        /// </summary>
        public string u_log
        {
            get { return m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "ulog"); }
        }

        // Stored so it can be used for a later webview scene load.
        private string m_continueToCookie { get; set; }

        /// <summary>
        /// Substring tests on the current URL, so for example ".../subscription_cn?x=1" counts as a
        /// subscription page.
        /// </summary>
        protected bool IsSubscriptionPage
        {
            get { return m_Webview.currentUrl.Contains("/subscribe") || m_Webview.currentUrl.Contains("/subscription") || m_Webview.currentUrl.Contains("/subscription_cn"); }   
        }

        protected bool HasPLog
        {
            get { return !string.IsNullOrEmpty(p_log); }
        }

        /// <summary>
        /// Virtual so that subclasses can add to start-up. The component must run before Start,
        /// because Start depends on the listeners and the dispatcher set up here.
        /// </summary>
        protected virtual void Awake()
        {
            // Destroy(this) removes only this component, not its GameObject. The return skips
            // listener registration, so the duplicate never handles commands.
            if (instance != null && instance != this)
            {
                Debug.LogWarning("UnityWebviewController already exists on game-object " + instance.gameObject.name + ". Deleting redundant controller on game-object " + gameObject.name);
                Destroy(this);
                return;
            }

            instance = this;

            // SendSiteGetRequestDispatch looks the dispatcher up with GetComponent, so it must
            // exist on this object.
            if (gameObject.GetComponent<WebviewEventDispatcher>() == null)
            {
                gameObject.AddComponent<WebviewEventDispatcher>();
            }

            // Each command type is routed to the matching HandleSC overload. This list must match
            // the RemoveListener calls in OnDestroy, so that no listener is left pointing at a
            // destroyed component.
            Transmitter.instance.AddListener<LoadWebviewSceneSC>(HandleSC);
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(HandleSC);
            Transmitter.instance.AddListener<LoadBlankAndHideWebviewSC>(HandleSC);
            Transmitter.instance.AddListener<LoadOfflineContentWebview>(HandleSC);
            Transmitter.instance.AddListener<PopupInstantiatedSC>(HandleSC);
            Transmitter.instance.AddListener<AllPopupsDestroyedSC>(HandleSC);
            Transmitter.instance.AddListener<LogoutSC>(HandleSC);
            Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
            Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
            Transmitter.instance.AddListener<SetWebviewCookieSC>(HandleSC);
            Transmitter.instance.AddListener<IAPPurchaseSucceedSC>(HandleSC);
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
            Transmitter.instance.AddListener<WebviewToggleTranslationSC>(HandleSC);
            Transmitter.instance.AddListener<ShowWebViewSC>(HandleSC);
            Transmitter.instance.AddListener<HideWebViewSC>(HandleSC);
        }

        /// <summary>
        /// Removes exactly the listeners that Awake registered.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Transmitter.instance.RemoveListener<LoadWebviewSceneSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadWebviewPopupSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadBlankAndHideWebviewSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadOfflineContentWebview>(HandleSC);
            Transmitter.instance.RemoveListener<PopupInstantiatedSC>(HandleSC);
            Transmitter.instance.RemoveListener<AllPopupsDestroyedSC>(HandleSC);
            Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
            Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
            Transmitter.instance.RemoveListener<SetWebviewCookieSC>(HandleSC);
            Transmitter.instance.RemoveListener<IAPPurchaseSucceedSC>(HandleSC);
            Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
            Transmitter.instance.RemoveListener<WebviewToggleTranslationSC>(HandleSC);
            Transmitter.instance.RemoveListener<ShowWebViewSC>(HandleSC);
            Transmitter.instance.RemoveListener<HideWebViewSC>(HandleSC);
        }
        /// <summary>
        /// Runs as a coroutine so that it can wait one frame before offline extraction and creation
        /// of the view.
        /// </summary>
        private IEnumerator Start()
        {
            if (null != AnalyticsTranslator.instance)
            {
                AnalyticsTranslator.instance.OnNativePageAreaUpdated += OnNativePageAreaUpdated;
            }

            // Passes the method itself, not a value, so the back-button decision is worked out
            // again on each press.
            Transmitter.instance.Send<WebviewCanGoBackSC>(new WebviewCanGoBackSC(IsValidUnityBackButton));

            // Wait a frame so the persistent webview is set up before the OnLoadComplete callbacks fire
            yield return null;
            // Extraction runs as its own coroutine and yields once per file, so creation of the
            // view below does not wait for it.
            StartCoroutine(ExtractAndroidOfflineAssets());

            if (!m_webviewAlreadyCreated)
            {
                m_webviewAlreadyCreated = true;

                // The container does not belong to any scene's lifetime, which lets scene loads
                // replace GenericEmptyWebview and other scenes without destroying the view.
                var persistentGameObject = new GameObject(PERSISTENT_WEBVIEW_CONTAINER);
                DontDestroyOnLoad(persistentGameObject);

                // A GameObject created one line earlier has no components yet, so this branch is
                // taken.
                if (persistentGameObject.GetComponent<UnityWebview>() == null)
                {
                    m_Webview = persistentGameObject.AddComponent<UnityWebview>();

                    // The view starts hidden, and status Hidden plus autoShowWhenLoadComplete =
                    // false keep the first load from showing it.
                    m_Webview.Hide();
                    autoShowWhenLoadComplete = false;
                    m_persistentSatus = WebviewStatus.Hidden;

                    // Back button presses are handled by Unity rather than by the webview
                    m_Webview.backButtonEnable = false;
                    // Handlers run in the order they were added, so on the first completion
                    // SetInitializationParameters runs before the callback and reload-reset
                    // handlers.
                    m_Webview.OnLoadBegin += ClearAudio;
                    m_Webview.OnLoadComplete += SetInitializationParameters;
                    m_Webview.OnLoadComplete += FireOnLoadCompleteCallback;
                    m_Webview.OnLoadComplete += ResetReloadURL;
                    m_Webview.OnReceivedMessage += OnReceivedMessage;
                    m_Webview.OnReceivedKeyCode += OnWebviewKeyDown;

                    // This blank load produces the first OnLoadComplete, which is what runs
                    // SetInitializationParameters.
                    m_Webview.Load(ABOUT_BLANK);
                }
            }

            // The marketing wrapper is optional and only receives the agent when it exists. The
            // web service and analytics wrappers receive it unconditionally.
            if (MarketingServicesWrapper.instance != null)
            {
                MarketingServicesWrapper.instance.SetUserAgent(userAgent);
            }
            WebServicesWrapper.instance.SetUserAgent(userAgent);
            AnalyticsTranslator.instance.SetUserAgent(userAgent);

            yield break;
        }

        /// <summary>
        /// Reloads only when the view is showing something. Releasing audio memory first frees the
        /// current page's audio before the page is loaded again.
        /// </summary>
        public void HandleSC(WebviewToggleTranslationSC command)
        {
            if(WebviewStatus.Hidden != m_persistentSatus)
            {
                UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();
                m_Webview.Reload();
            }
        }

        /// <summary>
        /// Copies each file listed in the "offlineAndroidFiles" index from streaming assets to
        /// persistent storage. On Android, streaming assets must be read through WWW rather than
        /// the file system. For example, the entry "/img/a.png" is read from streamingAssetsPath +
        /// "/OfflineContent/offline/img/a.png" and written to persistentDataPath +
        /// "/OfflineContent/img/a.png".
        /// </summary>
        private IEnumerator ExtractAndroidOfflineAssets()
        {
            TextAsset offlineContent = Resources.Load("offlineAndroidFiles") as TextAsset;
            if (offlineContent != null)
            {
                OfflineContentContainer content = JsonConvert.DeserializeObject<OfflineContentContainer>(offlineContent.text);
                List<string> m_filenames = content.filenames;

                foreach (string fileName in m_filenames)
                {
                    string sourcePath = Application.streamingAssetsPath + "/OfflineContent/offline" + fileName;
                    string destinationPath = Application.persistentDataPath + "/OfflineContent" + fileName;
                    // Yielding on WWW waits until the read finishes. A failed read is logged and
                    // the loop moves on to the next file.
                    WWW data = new WWW(sourcePath);
                    yield return data;

                    if (string.IsNullOrEmpty(data.error))
                    {
                        // Missing parent folders are created first, because WriteAllBytes needs
                        // the folder to exist. An existing file is overwritten.
                        string destinationDirectory = Path.GetDirectoryName(destinationPath);
                        if (!Directory.Exists(destinationDirectory))
                        {
                            Debug.LogWarning("UnityWebviewController: Directory does not exist for this file. Creating new directory: " + destinationDirectory);
                            Directory.CreateDirectory(destinationDirectory);
                        }

                        File.WriteAllBytes(destinationPath, data.bytes);
                    }
                    else
                    {
                        Debug.LogError("UnityWebviewController: Could not find offline content at: " + sourcePath + ". Do you need to regenerate offline content file index?");
                    }
                }
                Debug.Log("UnityWebviewController: Offline content extracted.");
            }
            else
            {
                Debug.LogError("UnityWebviewController: Offline content file index not found.");
            }
        }

        /// <summary>
        /// Runs once, on the completion of the first (blank) load. Everything that needs a live
        /// view with its default user agent is set up here.
        /// </summary>
        private void SetInitializationParameters(UniWebView webview, bool success, string parameters)
        {
            // Unsubscribing keeps later page loads from running initialization again.
            m_Webview.OnLoadComplete -= SetInitializationParameters;

            // Records the plain device agent as the default before SetInitialUserAgent appends the
            // tagged fields.
            AnalyticsTranslator.instance.SetDefaultUserAgent(userAgent);

            SetInitialUserAgent();
            FacebookManager.LogLaunchAndInstall();

            SetUrlRedirections();

            // Scene load commands wait for this controller to exist, so those that arrived earlier
            // go ahead once it is added.
            if (m_redirectController == null)
            {
                m_redirectController = gameObject.AddComponent<WebviewRedirectController>();
            }

            // Hands the URLs and sectioned-URL table defined in the fields above to the scene
            // loader and the scene mapper.
            SceneLoader.instance.AddToStackResetScenes(m_stackResetScenes);
            SceneMapper.instance.AddToSectionedUrls(m_sectionedUrls);

            // Clears cookies only when the session manager's Consume call returns true.
            CheckClearOldCookies();

            // Webview loading indicator
            m_Webview.OnLoadBegin += ShowLoadingIndicator;
            // These handlers are added only after the blank initial load, so that load never
            // touches the indicator. Because HideLoadingIndicator is also where
            // autoShowWhenLoadComplete takes effect, no load shows the view before initialization
            // finishes.
            m_Webview.OnLoadComplete += HideLoadingIndicator;

            // Lets waiting load, show and hide coroutines continue from their next frame.
            m_persistentInitialized = true;
        }

        /// <summary>
        /// Runs after every load completion. A pause that comes after a finished load then finds no
        /// interrupted load and simply shows the view again.
        /// </summary>
        private void ResetReloadURL(UniWebView webview, bool success, string parameters)
        {
            m_reloadURL = string.Empty;
            m_loadingInterrupted = false;
        }

        /// <summary>
        /// Builds the agent as the device agent followed by "|"-separated fields. For example, a
        /// 1080x1920 screen with density 3 produces "|scrn-size:1080x1920" and
        /// "|ctnt-size:360x640".
        /// </summary>
        private void SetInitialUserAgent()
        {
            if (m_Webview.userAgent.Contains(UNITY_UA_TAG))
            {
                Debug.LogWarning("UnityWebviewController: User-agent already contains Unity tag. Skipping setting initial user agent.");
                return;
            }

            string ua = string.Empty;

            // Sets android device user-agent as a base string
            ua = m_Webview.userAgent;

            // Append to base user-agent
            ua += "|UNITY_ANDROID";

            // The app name field is added only when an internal app name is set, and it is
            // lower-cased.
            if (!string.IsNullOrEmpty(AppData.InternalAppName))
            {
                ua += "|appname:" + AppData.InternalAppName.ToLower();
            }

            ua += "|appversion:" + Application.version;

            ua += "|store:" + EnumStoreString.StringForAnalytics(AppData.Store);

            ua += "|Connection Type:wifi";

            ua += "|Device Name:" + QualityManager.GetRealDeviceName();

            // For a 1080x1920 screen this produces "|Aspect Ratio:W1080H1920".
            ua += "|Aspect Ratio:W" + Screen.width.ToString() + "H" + Screen.height.ToString();

            ua += "|scrn-size:" + Screen.width.ToString() + "x" + Screen.height.ToString();

            ua += "|scrn-sizeDIP:" + UniWebViewHelper.screenWidth.ToString() + "x" + UniWebViewHelper.screenHeight.ToString();

            float width, height;

            if (HandheldType.PHONE == QualityManager.GetDeviceType())
            {
                width = Screen.width;
                height = Screen.height;
            }
            else
            {
                width = Screen.width;
                height = Screen.height;
            }

            // Pixels divided by the Android display density, then rounded. For example, 1440/3.5 =
            // 411.4 becomes 411.
            ua += "|ctnt-size:" + Mathf.RoundToInt(width / DisplayMetricsAndroid.density).ToString() + "x" + Mathf.RoundToInt(height / DisplayMetricsAndroid.density).ToString();

            ua += "|ctnt-sizeDIP:" + Mathf.RoundToInt(width / DisplayMetricsAndroid.density).ToString() + "x" + Mathf.RoundToInt(height / DisplayMetricsAndroid.density).ToString();

            // The tagged agent takes effect for requests made after this call.
            m_Webview.SetUserAgent(ua);
        }

        /// <summary>
        /// Reads the mapping from Resources and registers its URL keys with the view.
        /// </summary>
        private void SetUrlRedirections()
        {
            Dictionary<string, string> sceneNames = SceneMappingBuild();
            SceneMappingSendToPlugin(sceneNames);
        }

        /// <summary>
        /// Applies overrides to a freshly read mapping: an empty value removes that key, and any
        /// other value adds or replaces it. For example, {"/a": "", "/b": "SceneB"} drops "/a" and
        /// sets "/b". Because each call starts again from the asset, overrides from earlier calls
        /// are not kept.
        /// </summary>
        public void RemapSceneMapping(Dictionary<string, string> remapping)
        {
            var mapping = SceneMappingBuild();

            var keys = new List<string>(remapping.Keys);
            for (int i = 0, cnt = keys.Count; i < cnt; i++)
            {
                var key = keys[i];
                var value = remapping[key];

                if (string.IsNullOrEmpty(value))
                {
                    if (mapping.ContainsKey(key))
                    {
                        mapping.Remove(key);
                    }
                }
                else
                {
                    mapping[key] = value;
                }
            }

            SceneMappingSendToPlugin(mapping);
        }

        /// <summary>
        /// Returns an empty dictionary when the asset is missing, so callers never receive null for
        /// that case.
        /// </summary>
        private Dictionary<string, string> SceneMappingBuild()
        {
            Dictionary<string, string> semiUrlRedirections = new Dictionary<string, string>();

            TextAsset asset = Resources.Load(SCENES_MAP_PATH) as TextAsset;

            if (asset == null)
            {
                Debug.LogWarning("No json file for scenes was found.");
            }
            else
            {
                ScenesContainer SceneUrlSchema = JsonConvert.DeserializeObject<ScenesContainer>(asset.text);
                semiUrlRedirections = SceneUrlSchema.scenes;
            }

            return semiUrlRedirections;
        }

        private void SceneMappingSendToPlugin(Dictionary<string, string> semiUrlRedirections)
        {
            // The static list is replaced rather than added to, so it holds only the current
            // mapping.
            m_urlRedirections = new List<string>();
            foreach (KeyValuePair<string, string> urlRedirect in semiUrlRedirections)
            {
                if (urlRedirect.Key.StartsWith("/") || urlRedirect.Key.StartsWith("#"))
                {
                    if (!m_urlRedirections.Contains(AppData.ServerURI + urlRedirect.Key))
                    {
                        m_urlRedirections.Add(AppData.ServerURI + urlRedirect.Key);
                    }
                }
            }

            Debug.Log("UnityWebviewController: Writing url-redirections to native end.");

            // InitList resets the native list before the entries are added, so URLs from an
            // earlier mapping are not kept.
            m_Webview.InitList();

            foreach (string url in m_urlRedirections)
            {
                m_Webview.AddToList(url);
            }
        }

        /// <summary>
        /// Hands a successful login over to the webview session handler
        /// </summary>
        public void HandleSC(LoginSuccessSC command)
        {
            // Only when no session handler exists does this create one and forward the login to it
            // a couple of frames later. If a handler already exists, the command is left alone
            // here.
            if (UnityWebviewSessionHandler.instance == null)
            {
                StartCoroutine(YieldForWebviewSessionHandler(command));
            }
        }

        public void HandleSC(ValidatedSessionSC command)
        {
            if (UnityWebviewSessionHandler.instance == null)
            {
                StartCoroutine(YieldForWebviewSessionHandler(command));
            }
        }

        /// <summary>
        /// When a Webivew popup is instantiated, hide the webview so it doesn't "peek" through the cracks.
        /// </summary>
        public void HandleSC(PopupInstantiatedSC command)
        {
            // Only the view is hidden; m_persistentSatus is left unchanged, so
            // AllPopupsDestroyedSC can tell whether to show it again.
            if (m_Webview != null
                && !m_Webview.IsHidden())
            {
                m_Webview.Hide();
            }
        }

        /// <summary>
        /// When a Webview popup is destroyed, show the webview again
        /// </summary>
        public void HandleSC(AllPopupsDestroyedSC command)
        {
            // The view is shown again only when no window popup remains and the status says it
            // should be visible.
            if (!WindowsManager.instance.IsThereAnyPopupOpen && ShouldWebviewCurrentlyBeVisible())
            {
                m_Webview.Show();
            }
        }

        /// <summary>
        /// The two frame waits give the added component time to run Start before it handles the
        /// command.
        /// </summary>
        private IEnumerator YieldForWebviewSessionHandler(LoginSuccessSC command)
        {
            UnityWebviewSessionHandler sessionHandler = gameObject.AddComponent<UnityWebviewSessionHandler>();
            yield return null;
            yield return null;
            sessionHandler.HandleSC(command);
        }

        private IEnumerator YieldForWebviewSessionHandler(ValidatedSessionSC command)
        {
            UnityWebviewSessionHandler sessionHandler = gameObject.AddComponent<UnityWebviewSessionHandler>();
            yield return null;
            yield return null;
            sessionHandler.HandleSC(command);
        }

        /// <summary>
        /// Bind any network dependent action to this event
        /// to ensure that the correct domain url is injected into the string
        /// </summary>
        public void HandleSC(ResourceEnumerateSC command)
        {
            m_primaryDomain = GetMainCookieDomain(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl));
            if (m_primaryDomain == null)
            {
                m_primaryDomain = AppData.ServerURI;
            }

            // The cookie is written on every enumeration, and an empty value is logged instead of
            // written.
            m_trackCookie = command.resourceData.m_trackerCookie.m_value;
            SetTrackingCookie();

            // Before initialization, SetInitializationParameters sends the redirections itself, so
            // they are resent here only once the view is initialized.
            if (instance != null &&
                m_persistentInitialized)
            {
                SetUrlRedirections();
            }
        }

        private void SetTrackingCookie()
        {
            if (!string.IsNullOrEmpty(m_trackCookie))
            {
                m_Webview.SetCookie(m_primaryDomain, WEBVIEW_TRACK_COOKIE, m_trackCookie, m_primaryDomain);
            }
            else
            {
                Debug.LogError("track cookie from enumerate is null and set to " + m_trackCookie);
            }
        }

        /// <summary>
        /// Cookies are wiped only when the session manager's Consume call returns true.
        /// </summary>
        private void CheckClearOldCookies()
        {
            if (AppSessionManager.instance.ConsumeShouldClearCookies())
            {
                m_Webview.CleanCookie();
            }
        }

        /// <summary>
        /// An open popup is closed through the virtual CloseWebviewPopup. In any other state the
        /// view is blanked and hidden directly.
        /// </summary>
        public void HandleSC(LoadBlankAndHideWebviewSC command)
        {
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                CloseWebviewPopup();
            }
            else
            {
                LoadBlankAndHideWebview();
            }
        }

        /// <summary>
        /// Stops any load, show or hide in progress so that only this request's coroutine changes
        /// the view.
        /// </summary>
        private void LoadBlankAndHideWebview()
        {
            if (m_webviewLoadingCR != null)
                StopCoroutine(m_webviewLoadingCR);

            m_webviewLoadingCR = StartCoroutine(LoadBlankAndHideWebviewSC_CR());
        }

        /// <summary>
        /// Does nothing beyond reporting the view as hidden when it is already blank and hidden.
        /// Otherwise it stops the URL checker, marks the view hidden, loads the blank page and
        /// frees webview audio.
        /// </summary>
        private IEnumerator LoadBlankAndHideWebviewSC_CR()
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Persistent webview has not been initialized yet. Waiting to complete initialization.");
                yield return null;
            }

            if (null != AnalyticsTranslator.instance)
            {
                AnalyticsTranslator.instance.SetWebviewHidden(true);
            }



            // The early exit still waits one frame and clears the handle, so isLoading stays true
            // for that frame, as on the full path.
            if (m_Webview.currentUrl == ABOUT_BLANK && m_Webview.IsHidden())
            {
                yield return null;
                m_webviewLoadingCR = null;
                yield break;
            }

            // Stopping by name affects only the coroutine that ShowWebviewSC_CR started by that
            // same string.
            StopCoroutine("EditorUrlChecker");
            autoShowWhenLoadComplete = false;
            m_persistentSatus = WebviewStatus.Hidden;
            m_Webview.Load(ABOUT_BLANK);
            UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();
            yield return null;
            m_webviewLoadingCR = null;
        }

        private void HideWebview()
        {
            if (m_webviewLoadingCR != null)
                StopCoroutine(m_webviewLoadingCR);

            m_webviewLoadingCR = StartCoroutine(HideWebviewSC_CR());
        }

        /// <summary>
        /// Hides the view but keeps its page loaded, unlike LoadBlankAndHideWebviewSC_CR.
        /// </summary>
        private IEnumerator HideWebviewSC_CR()
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Persistent webview has not been initialized yet. Waiting to complete initialization.");
                yield return null;
            }

            if (null != AnalyticsTranslator.instance)
            {
                AnalyticsTranslator.instance.SetWebviewHidden(true);
            }



            // An already hidden view needs no change; the handle is still cleared a frame later.
            if (m_Webview.IsHidden())
            {
                yield return null;
                m_webviewLoadingCR = null;
                yield break;
            }

            StopCoroutine("EditorUrlChecker");
            autoShowWhenLoadComplete = false;
            m_persistentSatus = WebviewStatus.Hidden;
            m_Webview.Hide();
            yield return null;
            m_webviewLoadingCR = null;
        }

        private void ShowWebview()
        {
            if (m_webviewLoadingCR != null)
                StopCoroutine(m_webviewLoadingCR);

            m_webviewLoadingCR = StartCoroutine(ShowWebviewSC_CR());
        }

        /// <summary>
        /// Showing an already visible view changes nothing. Otherwise the status becomes
        /// WebviewPopupVisible, so the back button and LoadBlankAndHideWebviewSC then treat the
        /// page as a popup.
        /// </summary>
        private IEnumerator ShowWebviewSC_CR()
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Persistent webview has not been initialized yet. Waiting to complete initialization.");
                yield return null;
            }

            if (null != AnalyticsTranslator.instance)
            {
                AnalyticsTranslator.instance.SetWebviewHidden(false);
            }

            if (!m_Webview.IsHidden())
            {
                yield return null;
                m_webviewLoadingCR = null;
                yield break;
            }

            StopCoroutine("EditorUrlChecker");
            // Stopping the checker first keeps only one copy of the name-started coroutine
            // running.
            StartCoroutine("EditorUrlChecker");
            autoShowWhenLoadComplete = false;
            m_persistentSatus = WebviewStatus.WebviewPopupVisible;
            m_Webview.Show();
            yield return null;
            m_webviewLoadingCR = null;
        }

        public void HandleSC(HideWebViewSC command)
        {
            HideWebview();
        }

        public void HandleSC(ShowWebViewSC command)
        {
            ShowWebview();
        }

        /// <summary>
        /// Replaces any load in progress with the offline sequence.
        /// </summary>
        public void HandleSC(LoadOfflineContentWebview command)
        {
            if (m_webviewLoadingCR != null)
                StopCoroutine(m_webviewLoadingCR);

            m_webviewLoadingCR = StartCoroutine(LoadOfflineContentWebview_CR());
            m_offline = true;
        }

        private IEnumerator LoadOfflineContentWebview_CR()
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Persistent webview has not been initialized yet. Waiting to complete initialization.");
                yield return null;
            }

            // Change the shell-panel state when going to offline content
            Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(true));

            // Deactivates every child of the "PersistentContainer" object, if there is one.
            GameObject persistentContainer = GameObject.Find("PersistentContainer");
            if (persistentContainer != null)
            {
                foreach (Transform child in persistentContainer.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }

            // Loads the empty webview scene at once and clears the scene loader's action stack.
            SceneManager.LoadScene("GenericEmptyWebview");
            SceneLoader.instance.ClearActionStack();


            StopCoroutine("EditorUrlChecker");
            m_Webview.Hide();

            // Waits for the change to landscape before UpdateInsets, so the insets match the new
            // orientation.
            yield return OrientationManager.Instance.SetOrientation(OrientationType.LANDSCAPE);
            UpdateInsets();

            m_offline = false;

            // Points at offline.html in the folder that ExtractAndroidOfflineAssets fills. The
            // actual load is issued one frame after Show.
            m_Webview.url = "file://" + Application.persistentDataPath + "/OfflineContent/offline.html";
            autoShowWhenLoadComplete = true;
            m_persistentSatus = WebviewStatus.WebviewSceneVisible;
            m_Webview.Show();

            yield return null;
            m_Webview.Load();
            m_webviewLoadingCR = null;
        }

        //always load as pop-up with a new loading indicater
        public void HandleSC(LoadWebviewPopupSC command)
        {
            // A second popup is refused while one is visible, and an empty URL is refused.
            // m_targetUrl is set before LoadPopup, so TargetPageNeedsShell sees the popup's path.
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                Debug.LogError("Attempting to LoadWebviewPopupSC, but we already have a popup loaded. Will not load another");
            }
            else
            {
                Debug.Log("UnityWebviewController: Received LoadWebviewPopupSC command. Loading webview popup in webview.");

                if (string.IsNullOrEmpty(command.popupUrl))
                {
                    Debug.LogError("UnityWebviewController: URL passed to webview popup is null or empty.");
                    return;
                }

                m_targetUrl = command.popupUrl;
                LoadPopup(command.popupUrl, command.continueToCookie, command.accountRedirectCookie);
            }
        }

        /// <summary>
        /// Virtual so that subclasses can change how a popup is loaded. Here it marks the popup as
        /// visible and loads the relative URL with both cookies.
        /// </summary>
        protected virtual void LoadPopup(string popupUrl, string continueToCookie, string accountRedirectCookie)
        {
            m_persistentSatus = WebviewStatus.WebviewPopupVisible;
            LoadPartialUrl(popupUrl, continueToCookie, accountRedirectCookie);
        }

        //maps unity scene names to a URL, sends it to the webview
        public void HandleSC(LoadWebviewSceneSC command)
        {
            // The real work waits in a coroutine until initialization has added the redirect
            // controller.
            StartCoroutine(WaitForRedirectControllerThenFinish(command));
        }

        private IEnumerator WaitForRedirectControllerThenFinish(LoadWebviewSceneSC command)
        {
            //wait here for the redirect controller to be created during initialization
            while(null == m_redirectController)
            {
                yield return null;
            }

            // Clears the redirect controller's m_prevRawMessage before each scene load.
            m_redirectController.m_prevRawMessage = string.Empty;

            if (string.IsNullOrEmpty(command.sceneName))
            {
                Debug.LogError("UnityWebviewController: URL passed to webview is null or empty.");
                yield break;
            }
            // The callback fires on the next load completion of the view, whatever page that turns
            // out to be.
            if (command.OnComplete != null)
            {
                m_onLoadComplete += command.OnComplete;
            }

            // Waits for GenericEmptyWebview to finish loading before the page load starts. The
            // continueTo cookie is the last value stored by SetWebviewCookieSC and is not cleared
            // after use.
            yield return SceneManager.LoadSceneAsync("GenericEmptyWebview");
            m_persistentSatus = WebviewStatus.WebviewSceneVisible;
            m_targetUrl = command.sceneName;
            LoadPartialUrl(command.sceneName,m_continueToCookie);
            Transmitter.instance.Send(new ChangeAudioRulesSC(new WebviewAudioRules()));
        }

        /// <summary>
        /// m_targetUrl must be set before this call, because TargetPageNeedsShell reads it. The
        /// shell message is sent right away, before the page has loaded, and only for users who
        /// have finished onboarding.
        /// </summary>
        private void LoadPartialUrl(string inUrl, string continueToUrl = null, string accountRedirectUrl = null)
        {
            if (m_webviewLoadingCR != null)
            {
                StopCoroutine(m_webviewLoadingCR);
            }

            m_webviewLoadingCR = StartCoroutine(LoadUrlCR(inUrl, continueToUrl, accountRedirectUrl));

            if (HasUserFinishedOnboarding())
            {
                Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(TargetPageNeedsShell()));
            }
        }

        private IEnumerator LoadUrlCR(string inUrl, string continueToUrl = null, string accountRedirect = null)
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Waiting while persistent webview is still initializing. Please wait...");
                yield return null;
            }

            UpdateInsets();
            m_Webview.Hide();
            if (string.IsNullOrEmpty(inUrl) || !m_Webview.currentUrl.EndsWith(inUrl))
            {
                m_Webview.CleanHistory();
            }

            // One frame passes between hiding and setting the URL.
            yield return null;
            
            // The AppData server always contains the HTTP/HTTPS scheme as a part of the string.
            m_Webview.url = AppData.ServerURI + inUrl;

            // size parameterization
            if (!HasUserFinishedOnboarding())
            {
                // Users still onboarding get the URL with size query parameters in place of the
                // plain one.
                m_Webview.url = AppendSizeParametersToURL(AppData.ServerURI + inUrl);
            }

            if (!string.IsNullOrEmpty(continueToUrl))
            {
                Debug.Log("Setting continueTo cookie to: " + continueToUrl);
                Debug.Log("Using URLExtension in Setting continueTo cookie: " + ".dalnetia." + AppData.GetURLExtension());
                Debug.Log("Using Url in Setting continueTo cookie: " + AppData.ServerURI);
                // Cookies are scoped to the ".dalnetia." domain with the build's URL extension, so
                // every subdomain of the site can read them.
                m_Webview.SetCookie(AppData.ServerURI, "continueTo", continueToUrl, ".dalnetia." + AppData.GetURLExtension());
            }

            // Set the same way as continueTo: on the server address, with the cookie domain built
            // from ".dalnetia." and the URL extension.
            if (!string.IsNullOrEmpty(accountRedirect))
            {
                Debug.Log("Setting accountRedirect cookie to: " + accountRedirect);
                m_Webview.SetCookie(AppData.ServerURI, "account_redirect", accountRedirect, ".dalnetia." + AppData.GetURLExtension());
            }

            Debug.Log("UnityWebviewController: Loading webview, with URL: " + m_Webview.url);
            // Kept so that a load cut short by a pause can be restarted. ResetReloadURL clears it
            // when a load completes.
            m_reloadURL = inUrl;
            autoShowWhenLoadComplete = true;
            m_Webview.Load();
            m_webviewLoadingCR = null;
            // Runs after the load is issued, so later HasUserFinishedOnboarding calls no longer
            // fail on the non-member flag.
            SceneLoader.instance.isNonMember = false;
        }

        /// <summary>
        /// Clears both cookies and cache when a view exists.
        /// </summary>
        public void HandleSC(LogoutSC command)
        {
            if (m_Webview != null)
            {
                m_Webview.CleanCookie();
                m_Webview.CleanCache();
            }
        }

        /// <summary>
        /// Sends the purchase receipt with iap_memberId through the dispatcher.
        /// </summary>
        public void HandleSC(IAPPurchaseSucceedSC command)
        {
            SendSiteGetRequestDispatch(command.m_receipt);
        }

        /// <summary>
        /// Empty here. Loads call it before using the insets, so subclasses can adjust the view's
        /// insets by overriding it.
        /// </summary>
        protected virtual void UpdateInsets()
        {
            
        }

        protected virtual void UpdateUserAgent()
        {
            
        }

        private string AppendSizeParametersToURL(string urlToAppend)
        {
            float width = Screen.width - m_Webview.insets.left - m_Webview.insets.right;
            float height = Screen.height - m_Webview.insets.bottom - m_Webview.insets.top;

            var queryStr = string.Empty;

            if (!urlToAppend.Contains("?"))
            {
                queryStr += "?";
            }
            else
            {
                queryStr += "&";
            }

            queryStr += "contentWidth=" + width;
            queryStr += "&contentHeight=" + height;
            queryStr += "&contentScale=" + UniWebViewHelper.screenScale;
            queryStr += "&popupScale=" + UniWebViewHelper.screenScale;

            queryStr += "&";

            // determine the actual size of the screen
            float displayWidthDp = Screen.width / Screen.dpi;
            float displayHeightDp = Screen.height / Screen.dpi;

            queryStr += "displayWidthDp=" + displayWidthDp;
            queryStr += "&displayHeightDp=" + displayHeightDp;

            urlToAppend += queryStr;

            return urlToAppend;
        }

        #region UNIWEBGLUE
        public void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            string rawMessage = message.rawMessage;

            string[] rawMessageValueArray = rawMessage.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            // The marker is removed from the text that is passed on, while the split array keeps
            // it for the test below.
            rawMessage = Regex.Replace(rawMessage, ":UseLocationInfo", string.Empty, RegexOptions.Multiline);

            bool isUseLocationInfo = rawMessageValueArray[rawMessageValueArray.Length - 1] == "UseLocationInfo";

            if (isUseLocationInfo)
            {
                NavigationResolver.ProcessResponse(rawMessage);
            }
            // safety check against an infinite load loop
            else if (rawMessageValueArray[1] != null && rawMessageValueArray[1].Equals("//loadscene", StringComparison.InvariantCultureIgnoreCase))
            {
                // Removes everything up to and including "loadscene:" and any spaces after it,
                // leaving "/home" in the example above. The redirect is skipped when that matches
                // the view's current url.
                string url = Regex.Replace(rawMessage, ".*loadscene:\\s*", string.Empty, RegexOptions.Multiline);

                if (url != m_Webview.url)
                {
                    StartCoroutine(WaitUntilRestoreFinishIdentifyRedirectCall(rawMessage, rawMessageValueArray));
                }
                else
                {
                    Debug.Log("can't redirect=" + url + " =? " + m_Webview.url + " " + Time.time);
                }
            }
            else
            {
                m_appCallParser.IdentifyUnityCall(rawMessage);
            }
        }

        /// <summary>
        /// Redirects wait until the session manager stops restoring the session, and then one more
        /// frame.
        /// </summary>
        private IEnumerator WaitUntilRestoreFinishIdentifyRedirectCall(string rawMessage, string[] rawMessageValueArray)
        {
            while (AppSessionManager.instance.m_restoringSession)
            {
                yield return null;
            }
            yield return null;

            m_redirectController.IdentifyRedirectCall(rawMessage, rawMessageValueArray);
        }

        /// <summary>
        /// Key code 4 (Android back) becomes NativeBackButtonPressedSC; every other key is ignored.
        /// </summary>
        public void OnWebviewKeyDown(UniWebView webView, int inKeyCode)
        {
            switch (inKeyCode)
            {
                case ANDROID_KEYCODE_BACK:
                    Transmitter.instance.Send(new NativeBackButtonPressedSC());
                    break;

                default:
                    // Do nothing.
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Relies on the dispatcher that Awake added to this GameObject.
        /// </summary>
        public void SendSiteGetRequestDispatch(string receipt)
        {
            GetComponent<WebviewEventDispatcher>().SendIAPGetRequest(iap_memberId, receipt);
        }

        /// <summary>
        /// Set when a pause interrupts a load and cleared by ResetReloadURL when a later load
        /// completes.
        /// </summary>
        private bool m_loadingInterrupted = false;
        private string m_reloadURL = string.Empty;
        private string m_targetUrl = string.Empty;

        /// <summary>
        /// On pause the view is hidden, and a load still in progress is recorded. On resume, when
        /// no window popup is open and the status is visible, an interrupted load is restarted from
        /// m_reloadURL and anything else is simply shown again. An interrupted load with no stored
        /// URL leaves the view hidden until another load.
        /// </summary>
        private void OnApplicationPause(bool inPaused)
        {
            Debug.Log("UnityWebviewController: OnApplicationPause: " + inPaused);
            if (m_Webview && inPaused)
            {
                // Remember an interrupted load so it can be resumed when the application returns
                if (m_Webview.IsLoading())
                {
                    m_loadingInterrupted = true;
                    Debug.Log("UnityWebviewController: Webview loading interrupted");
                }
                m_Webview.Hide();
            }
            else if (WindowsManager.instance && !WindowsManager.instance.IsThereAnyPopupOpen && ShouldWebviewCurrentlyBeVisible())
            {
                if (m_loadingInterrupted)
                {
                    if (!string.IsNullOrEmpty(m_reloadURL))
                    {
                        Debug.Log("UnityWebviewController: Webview loading was interrupted earlier. Reloading url: " + m_reloadURL);
                        if (m_webviewLoadingCR != null)
                            StopCoroutine(m_webviewLoadingCR);

                        // Restarts with the path only; the continueTo and account_redirect cookies
                        // already set in the view are not set again.
                        m_webviewLoadingCR = StartCoroutine(LoadUrlCR(m_reloadURL));
                    }
                }
                else
                {
                    m_Webview.Show();
                }
            }
        }

        /// <summary>
        /// True for either visible status, scene or popup.
        /// </summary>
        public bool ShouldWebviewCurrentlyBeVisible()
        {
            return m_persistentSatus == WebviewStatus.WebviewSceneVisible || m_persistentSatus == WebviewStatus.WebviewPopupVisible;
        }

        public string GetMainCookieDomain(string inUrl)
        {
            //trims all the "?ENV=" stuff off of it
            var urlArray = inUrl.Split('?');
            var finalUrl = urlArray[0];
            
            //checks for proper chunks of the url
            var urlSplit = finalUrl.Split('.');
            if (urlSplit.Length >= 2)
            {
                return "." + urlSplit[urlSplit.Length - 2] + "." + urlSplit[urlSplit.Length - 1];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// URL for which audio memory was last released. Repeated load begins on the same page then
        /// free audio once, not every time.
        /// </summary>
        private string m_urlOfLastClearAudio = String.Empty;
        public void ClearAudio()
        {
            ClearAudio(m_Webview, m_Webview.currentUrl);
        }

        /// <summary>
        /// Compares against the view's current URL and releases audio only when it differs from the
        /// last one recorded.
        /// </summary>
        public void ClearAudio(UniWebView webview, string url)
        {
            if (!m_urlOfLastClearAudio.Equals(m_Webview.currentUrl))
            {
                m_urlOfLastClearAudio = m_Webview.currentUrl;
                UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();
            }
        }

        /// <summary>
        /// The indicator is not shown while the active scene is ApplicationEntryPoint or
        /// InitBeforeLoginSplashPage.
        /// </summary>
        private void ShowLoadingIndicator(UniWebView webview, string url)
        {
            if (SceneManager.GetActiveScene().name != "ApplicationEntryPoint")
            {
                if (SceneManager.GetActiveScene().name != "InitBeforeLoginSplashPage")
                    LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }
        }

        /// <summary>
        /// Runs on every load completion after initialization. A late completion of the blank page
        /// hides the view again, and any other page marks it visible for analytics. It then applies
        /// the auto-show and reports the page area and path.
        /// </summary>
        private void HideLoadingIndicator(UniWebView webview, bool success, string parameters)
        {
            if (m_Webview.currentUrl == ABOUT_BLANK && !m_Webview.IsHidden())
            {
                // sometimes a straggling loadcomplete from the blank page will come in...
                m_Webview.Hide();
            }
            else if (m_Webview.currentUrl != ABOUT_BLANK && null != AnalyticsTranslator.instance)
            {
                AnalyticsTranslator.instance.SetWebviewHidden(false);
            }

            // Restarting by name leaves a single pending hide, so only the last completion's 0.5
            // second timer ends the indicator.
            StopCoroutine("HideLoadingIndicatorCR");
            StartCoroutine("HideLoadingIndicatorCR");

            if (autoShowWhenLoadComplete && !WindowsManager.instance.IsThereAnyPopupOpen)
            {
                m_Webview.Show();
            }

            //Setting the current webview value to track with native
            try
            {
                string area = m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "pageArea");
                string currentUrl = m_Webview.currentUrl;
                if (currentUrl.StartsWith(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl)))
                {
                    currentUrl = currentUrl.Substring(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl).Length);
                }

                if (m_Webview.currentUrl != ABOUT_BLANK && null != AnalyticsTranslator.instance)
                {
                    AnalyticsTranslator.instance.SetWebviewCookieAreaAndURL(area, currentUrl);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.LogError("Cannot Save Cookie of Area and URL");
            }
        }

        /// <summary>
        /// Calls the collected callbacks and resets the field, so each callback runs for one
        /// completion only.
        /// </summary>
        private void FireOnLoadCompleteCallback(UniWebView webview, bool success, string parameters)
        {
            m_onLoadComplete();

            // clear the delegate afterwards
            m_onLoadComplete = () => { };
        }

        /// <summary>
        /// In BasicsLandingMain the indicator is left for other code to hide. Elsewhere it is
        /// hidden after half a second.
        /// </summary>
        private IEnumerator HideLoadingIndicatorCR()
        {
            if (SceneManager.GetActiveScene().name == "BasicsLandingMain")
            {
                yield break;
            }
            yield return new WaitForSeconds(.5f);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Stored until the next scene load, where WaitForRedirectControllerThenFinish passes it to
        /// LoadPartialUrl.
        /// </summary>
        public void HandleSC(SetWebviewCookieSC command)
        {
            m_continueToCookie = command.m_cookie;
        }

        /// <summary>
        /// Sets the status directly, with none of the view changes the show and hide coroutines
        /// make.
        /// </summary>
        public void SetWebviewStatus(WebviewStatus status)
        {
            m_persistentSatus = status;
        }

        public WebviewStatus GetWebviewStatus()
        {
            return m_persistentSatus;
        }

        /// <summary>
        /// Used to determine which kind of shell we should be showing. 
        /// </summary>
        public bool HasUserFinishedOnboarding()
        {
            // False when the user's go-to location contains "NonMemberHomePage", when the scene
            // loader flags a non-member, or when the location equals either the registration path
            // or the renewal location; true otherwise. Both keys must exist in m_locationMap,
            // because the dictionary indexer throws for a missing key.
            if (UserDataManager.instance.GetUserGoToLocation().Contains("NonMemberHomePage"))
            {
                Debug.Log("<color=orange>UnityWebviewController: HasUserFinishedOnboarding: No user-data found.</color>");
                return false;
            }

            if (SceneLoader.instance.isNonMember)
            {
                Debug.Log("<color=orange>UnityWebviewController: HasUserFinishedOnboarding: isNMHP.</color>");
                return false;
            }

            if (UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_PARENT_REGPATH"]
                || UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_RENEW_SUBSCRIPTION"])
            {
                Debug.Log("<color=orange>UnityWebviewController: HasUserFinishedOnboarding: Is still in subscription or onboarding.</color>");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called in LoadPartialUrl to determine whether or not to send a native message to change shell visibility
        /// </summary>
        /// <returns>Returns true if we hsuld show the Shell. False indicates that we shouldn't.</returns>
        public bool TargetPageNeedsShell()
        {
            // Exact matches only, so "/subscribe?x=1" still returns true.
            if (m_targetUrl == "/subscribe")
            {
                return false;
            }
            else if (m_targetUrl == "/subscription_cn")
            {
                return false;
            }
            else if (m_targetUrl == "/html5/regpath/survey")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Answers the back-button query by acting on it: an open popup is closed, or a visible
        /// view with history goes back, and false means the press has been handled. Only true
        /// leaves the press for the caller.
        /// </summary>
        public virtual bool IsValidUnityBackButton()
        {
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                CloseWebviewPopup();
                return false;
            }
            // go back within the webview when it has history
            else if (ShouldWebviewCurrentlyBeVisible() && m_Webview.CanGoBack())
            {
                m_Webview.GoBack();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Virtual so that subclasses can close popups differently. Here a popup is closed by
        /// blanking and hiding the view.
        /// </summary>
        public virtual void CloseWebviewPopup()
        {
            LoadBlankAndHideWebview();
        }

        /// <summary>
        /// Strips "native member::native", then any remaining "native", then trims. For example,
        /// "native member::native home" becomes "home". The result is written as the pageArea
        /// cookie on m_primaryDomain.
        /// </summary>
        private void OnNativePageAreaUpdated(string pageArea)
        {
            pageArea = Regex.Replace(pageArea, "native member::native", string.Empty);
            pageArea = pageArea.Replace("native", string.Empty);
            pageArea = pageArea.Trim();

            m_Webview.SetCookie(m_primaryDomain, "pageArea", pageArea, m_primaryDomain);
        }

        /// <summary>
        /// Empty here; subclasses can override it.
        /// </summary>
        public virtual void SetNaturalOrientation(bool b)
        {

        }

        /// <summary>
        /// Empty here; subclasses can override it.
        /// </summary>
        public virtual void IsShellOn(bool b)
        {

        }
    }
}
