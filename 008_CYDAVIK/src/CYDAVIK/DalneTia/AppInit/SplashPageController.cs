/*
 * Runs the splash screen: it picks and sizes an intro video for the device, initializes the web
 * and marketing services, then waits for two things, the video ending or any touch or click, and a
 * successful server-init command. Whichever comes second calls MakeTransitionToMarketingPage,
 * which does its work once and is held back while the kill switch is restrictive. The transition
 * requests store-specific app info, then either revalidates a stored session token, clearing it if
 * invalid, or reports a failed login when an explicit logout was stored. An end-session command
 * navigates to the non-member home page.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine.UI;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.DalneTia.Killswitch;
using CYDAVIK.Analytics.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.DalneTia.AppInit
{
    public class SplashPageController : MonoBehaviour
    {
        /// <summary>
        /// Set only by a successful UpdateAfterServerInitSC; it is one of the two conditions the
        /// transition waits for.
        /// </summary>
        private bool m_severFirstAnswerWasRecivedSuccesFully;

        /// <summary>
        /// Must be assigned, and its parent must carry a CanvasScaler, because Awake reads the
        /// reference width from it and Start subscribes to its events.
        /// </summary>
        [SerializeField]
        private MediaPlayerCtrl m_mediaPlayerController;
        [SerializeField]
        private GameObject m_staticBG;

        /// <summary>
        /// Set by the player's end event or by any click or touch in Update; it is the other
        /// condition for the transition.
        /// </summary>
        private bool m_videoEnded;
        /// <summary>
        /// Set when the player reports ready; it decides whether the intro-animation event is
        /// logged alongside the page view.
        /// </summary>
        private bool m_videoReady;
        /// <summary>
        /// Lets MakeTransitionToMarketingPage run its requests once, even though Update and
        /// HandleSC can both call it.
        /// </summary>
        private bool m_transitionCalled;

        /// <summary>
        /// Both events are built once per instance and logged by SendAnalyticsPageView, which runs
        /// after each successful server-init command.
        /// </summary>
        private ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native non-member::native launch::native launch::native intro animation", "native launch", "native non-member::native launch::native launch::native intro animation", true, null, null, false);
        private CustomAnalyticsEvent customAnalyticsEvent = new CustomAnalyticsEvent("@mobileLoading:introAnimation", null, null, null, true);

        private void Awake()
        {
            Transmitter.instance.Send(new ChangeShellPanelSC(false));
            // Listeners are added in Awake so they are in place before Start calls Initialize on
            // the services.
            Transmitter.instance.AddListener<EndSessionSC>(HandleSC);
            Transmitter.instance.AddListener<UpdateAfterServerInitSC>(HandleSC);
            Transmitter.instance.AddListener<CYDAVIK.Core.ConnectivityManager.ConnectionChangeStatusSC>(HandleSC);

            if (m_staticBG != null)
            {
                m_staticBG.SetActive(false);
            }

            SetVideoToFitRatioOfMovie();
        }

        private void OnDestroy()
        {
            // Removes the same three listeners added in Awake, so a destroyed page stops receiving
            // commands.
            Transmitter.instance.RemoveListener<EndSessionSC>(HandleSC);
            Transmitter.instance.RemoveListener<UpdateAfterServerInitSC>(HandleSC);
            Transmitter.instance.RemoveListener<CYDAVIK.Core.ConnectivityManager.ConnectionChangeStatusSC>(HandleSC);
        }

        /// <summary>
        /// Chooses the video by device type, model and store, and sizes the player to the canvas
        /// reference width. Phones use the ratio 2/3, so a reference width of 1080 gives a 1080 x
        /// 1620 portrait rect; other devices use 1.5, giving 1080 x 720.
        /// </summary>
        private void SetVideoToFitRatioOfMovie()
        {
            float widthOfVideoPlayer = m_mediaPlayerController.transform.parent.GetComponent<CanvasScaler>().referenceResolution.x;
            float resizeRatio = 0;
            string videoToPlay = string.Empty;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                string deviceModel = SystemInfo.deviceModel;
                Debug.LogFormat("SystemInfo.deviceModel = {0}", deviceModel);
                switch (deviceModel)
                {
                    // These four models get the 480 video; every other phone model gets the 960
                    // portrait video.
                    case "iPhone3,1":
                    case "iPhone3,2":
                    case "iPhone3,3":
                    case "iPhone4,1":
                        // ABC_SHOP uses the en-US video; every other store uses the folder named
                        // by the ISO code of the localized language.
                        if (AppData.Store == StoreInfo.ABC_SHOP)
                        {
                            videoToPlay = "locales/en-US/splash_video_480_notm.mp4";
                        }
                        else videoToPlay = string.Format("locales/{0}/splash_video_480_notm.mp4", CYDAVIK.Core.V1.Utils.LanguageConverter.ToIsoCode(AppData.LocalizedLanguage));
                        break;
                    default:
                        // These four stores use the en-US video whatever the language; the rest
                        // use the localized folder.
                        if (AppData.Store == StoreInfo.AMAZON || AppData.Store == StoreInfo.GOOGLE || AppData.Store == StoreInfo.SAMSUNG || AppData.Store == StoreInfo.ABC_SHOP)
                        {
                            videoToPlay = "locales/en-US/splash_video_960_notm_port.mp4";
                        }
                        else videoToPlay = string.Format("locales/{0}/splash_video_960_notm_port.mp4", CYDAVIK.Core.V1.Utils.LanguageConverter.ToIsoCode(AppData.LocalizedLanguage));

                        break;
                }
                resizeRatio = 0.6666667f;
            }
            else
            {
                if (AppData.Store == StoreInfo.AMAZON || AppData.Store == StoreInfo.GOOGLE || AppData.Store == StoreInfo.SAMSUNG || AppData.Store == StoreInfo.ABC_SHOP)
                {
                    videoToPlay = "locales/en-US/splash_video_960_notm_land.mp4";
                }
                else videoToPlay = string.Format("locales/{0}/splash_video_960_notm_land.mp4", CYDAVIK.Core.V1.Utils.LanguageConverter.ToIsoCode(AppData.LocalizedLanguage));
                resizeRatio = 1.5f;
            }

            if(resizeRatio != 0)
            {
                RectTransform rect = m_mediaPlayerController.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(widthOfVideoPlayer, widthOfVideoPlayer / resizeRatio);
            }

            m_mediaPlayerController.Load(videoToPlay);
            // The player's parent is activated only after Load has been given the path.
            m_mediaPlayerController.transform.parent.gameObject.SetActive(true);
        }

        // Use this for initialization
        void Start()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            // The ready and end handlers are attached here, after Awake has already called Load.
            m_mediaPlayerController.OnReady += OnVideoReady;
            m_mediaPlayerController.OnEnd += OnVideoEnd;
            SendFirstRequestToServer();
        }

        /// <summary>
        /// Waits 0.1 seconds, logs the page view, adds the intro-animation event only if the video
        /// had become ready by then, and then resets the page area.
        /// </summary>
        private IEnumerator SendAnalyticsPageView()
        {
            yield return new WaitForSeconds(0.1f);
            
            AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
            if (m_videoReady) AnalyticsReceiver.instance.LogEvent(customAnalyticsEvent);
            MonoBehaviourSingleton<AnalyticsTranslator>.instance.ResetPageArea();
        }

        private void OnVideoReady()
        {
            m_videoReady = true;
        }

        private void OnVideoEnd()
        {
            m_videoEnded = true;
        }

        private void Update()
        {
            // A held mouse button or any active touch counts as skipping the video and sets the
            // same flag as the end event.
            if (Input.GetMouseButton(0) || Input.touches.Length > 0)
            {
                m_videoEnded = true;
            }

            // Checked every frame, so once both flags are set the transition is called each frame;
            // m_transitionCalled makes later calls return at once, and while the kill switch is
            // restrictive the flag stays unset, so the call is retried each frame until the switch
            // clears.
            if (m_videoEnded && m_severFirstAnswerWasRecivedSuccesFully)
            {
                MakeTransitionToMarketingPage();
            }
        }

        /// <summary>
        /// A failed init is ignored here and leaves the page waiting; a success sets the server
        /// flag, transitions at once if the video has already ended, and starts the analytics
        /// coroutine.
        /// </summary>
        public void HandleSC(UpdateAfterServerInitSC command)
        {
            if (command.success)
            {
                m_severFirstAnswerWasRecivedSuccesFully = true;
                if (m_videoEnded)
                {
                    MakeTransitionToMarketingPage();
                }
                StartCoroutine(SendAnalyticsPageView());
            }
        }

        /// <summary>
        /// Runs on every change that reports a connection, reinitializing the web services and,
        /// when present, the marketing services.
        /// </summary>
        public void HandleSC(CYDAVIK.Core.ConnectivityManager.ConnectionChangeStatusSC command)
        {
            if (command.HasConnection)
            {
                WebServicesWrapper.instance.Initialize();
                if (MarketingServicesWrapper.instance != null)
                {
                    MarketingServicesWrapper.instance.Initialize();
                }
            }
        }

        /// <summary>
        /// The kill switch is checked before the one-time flag, so a restrictive switch blocks the
        /// call without using up the single transition.
        /// </summary>
        public void MakeTransitionToMarketingPage()
        {
            if(KillSwitch.hasRestrictive)
            {
                return;
            }

            if(m_transitionCalled)
            {
                return;
            }

            Debug.Log("MakeTransitionToMarketingPage");
            m_transitionCalled = true;

            // A null or empty store string skips both app-info requests but still goes on to the
            // session check below.
            string storeLowerCaseString = EnumerateAppsUtils.StringForAppsEnumerate(AppData.Store);
            if (!string.IsNullOrEmpty(storeLowerCaseString))
            {
                Dictionary<string, string> arguments = new Dictionary<string, string>();
                // The argument is a JSON array holding the one store string; for a store string s
                // the value is ["s"].
                arguments.Add("arguments", JsonConvert.SerializeObject(new List<string>(1){ storeLowerCaseString }));
                // For each request the same session-manager handler takes both the failure and the
                // timeout callback.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps>>("constellation_app_enumerate_apps",
                                                                                        arguments,
                                                                                        AppSessionManager.instance.OnStoreSpecificConstellationGetAppInfo,
                                                                                        AppSessionManager.instance.OnFailedOrTimeoutStoreSpecificGetAppInfo,
                                                                                        AppSessionManager.instance.OnFailedOrTimeoutStoreSpecificGetAppInfo,
                                                                                        2);

                // This request reuses the same arguments and response type, with the session
                // manager's general app-info handlers.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps>>("constellation_app_get_app_info",
                                                                                        arguments,
                                                                                        AppSessionManager.instance.OnGetAppInfo,
                                                                                        AppSessionManager.instance.OnFailedOrTimeoutGetAppInfo,
                                                                                        AppSessionManager.instance.OnFailedOrTimeoutGetAppInfo,
                                                                                        2);
            }
            else
            {
                Debug.LogError("StringForAppsEnumerate used AppData.Store but did not return properly, Xauth and DeepLinks will not work");
            }

            // Stored session data takes precedence; the explicit-logout check runs only when none
            // is stored, and with neither the method does nothing more.
            if (AppSessionManager.instance.HasSessionDataInPlayerPrefs())
            {
                ValidatePlayerPrefsToken();
            }
            else if (AppSessionManager.instance.HasExplicitLogoutInPlayerPrefs())
            {
                AppSessionManager.instance.OnMemberGetValidLoginFailed();
            }
        }

        /// <summary>
        /// Sends the stored token as a JSON array of arrays, for token t the value [["t"]], to the
        /// valid-login endpoint; success and failure come back to this class, and timeouts go to
        /// the session manager.
        /// </summary>
        private void ValidatePlayerPrefsToken()
        {
            Dictionary<string, string> arguments = new Dictionary<string, string>();
            string token = PlayerPrefs.GetString("token_player_pref"); 
            arguments.Add("arguments", JsonConvert.SerializeObject(new List<List<string>> { new List<string> { token } }));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MemberGetValidLogin>>(AppSessionManager.GET_VALID_LOGIN,
                                                                                    arguments,
                                                                                    OnValidPlayerPrefToken,
                                                                                    OnInvalidPlayerPrefToken,
                                                                                    AppSessionManager.instance.OnMemberGetValidLoginTimeout,
                                                                                    2);
        }

        public void OnValidPlayerPrefToken(CYDAVIKWebServicesResponse<MemberGetValidLogin> response)
        {
            // Success needs a non-null response, the success flag, a payload and a token; anything
            // short of that is handled like an invalid token.
            if (response != null && response.m_success && response.m_payload != null && response.m_payload.m_token != null)
            {
                Transmitter.instance.Send(new RestoreSessionSC());
            }
            else
            {
                Debug.LogErrorFormat("{0} succeeded but the payload or token was invalid", AppSessionManager.GET_VALID_LOGIN);
                OnInvalidPlayerPrefToken();
            }
        }

        /// <summary>
        /// Logs an invalidToken event of type session, deletes the stored session data, and then
        /// reports the failed login to the session manager.
        /// </summary>
        public void OnInvalidPlayerPrefToken()
        {
            Dictionary<string, object> args = new Dictionary<string, object>()
            {
                { "type" , "session" }
            };

            UnityAnalyticsHandler.LogEvent("invalidToken", args);
            AppSessionManager.instance.DeleteSessionDataFromPlayerPrefs();
            AppSessionManager.instance.OnMemberGetValidLoginFailed();
        }

        public void HandleSC(EndSessionSC command)
        {
            // Every end-session command navigates to the non-member home page, with the market
            // info string appended to the page name.
            Transmitter.instance.Send(new NavigationEventRequestedSC("NonMemberHomePage"+ CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetMarketInfoString()));
        }

        private void SendFirstRequestToServer()
        {
            // Each wrapper is initialized only if its instance exists.
            if (WebServicesWrapper.instance != null)
            {
                WebServicesWrapper.instance.Initialize();
            }

            if (MarketingServicesWrapper.instance != null)
            {
                MarketingServicesWrapper.instance.Initialize();
            }
        }
    }
}
