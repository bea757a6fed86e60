/*
 * Plays a how-to video inside the parent dashboard, with a scrubber, elapsed and total time, and a
 * play/pause button drawn over a media player. A static instance lets a button handler call
 * LoadVideo, which fetches the clip from the CDN. The player's ready event locks the screen to
 * landscape and starts tracking, and Update then copies the playback position into the controls
 * every frame. Dragging the scrubber handle pauses playback, and a coroutine seeks and resumes
 * when the touch or mouse is released. Leaving by the back button, the home button or the end of
 * the clip restores orientation, and analytics events record start, completion and early close.
 */
using System;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentHowToVideoPlayerPage : GroupedPage
    {
        /// <summary>
        /// Static Instance
        /// </summary>
        private static ParentHowToVideoPlayerPage m_instance;
        /// <summary>
        /// Set in Awake to the most recently awoken page; it stays null until one has awoken.
        /// </summary>
        public static ParentHowToVideoPlayerPage instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Game object controls
        /// </summary>
        [SerializeField] private MediaPlayerCtrl m_mediaPlayerController;
        private string m_videoTitle = string.Empty;
        /// <summary>
        /// Records what this page last asked the player to do, and decides which way the play/pause
        /// toggle goes.
        /// </summary>
        private bool m_isPlaying;
        /// <summary>
        /// True while the handle is being dragged; Update then leaves the scrubber value to the
        /// user instead of overwriting it with the playback position.
        /// </summary>
        private bool m_isScrubbing;
        /// <summary>
        /// Stays false until OnVideoReady runs, which keeps Update and the play/pause button
        /// inactive until then.
        /// </summary>
        private bool m_isVideoLoaded;
        
        /// <summary>
        /// Text Mesh Pro objects
        /// </summary>
        private Slider m_scrubber;
        private TMPro.TextMeshProUGUI m_currentTime;
        private TMPro.TextMeshProUGUI m_lengthTime;

        private Button m_playPauseButton;
        private Image m_playIcon;
        private Image m_pauseIcon;
        /// <summary>
        /// Stops OnVideoEnd from handling the end of the clip a second time while the first run is
        /// still in progress.
        /// </summary>
        private bool isEnding;

		/// <summary>
		/// UnityObjects
		/// </summary>
		private Dictionary<string, Action> m_childActions;
		private Dictionary<string,string> m_audioAssets = new Dictionary<string, string>();
		/// <summary>
		/// Key-value pairs attached to every video analytics event: videoLocation is set in Awake
		/// and videoName in LoadVideo.
		/// </summary>
		private Dictionary<string,string> m_analyticsKVP; 
        private CanvasGroup m_canvasGroup;

		/// <summary>
		/// Constants
		/// </summary>
		private const string ASSETS_KEY = "ParentsHome";
        private const string CANVAS_GROUP_PATH = "Content/UIPanel";
        private const string SCRUBBER_OBJ_NAME = "Scrubber";
        private const string CURRENT_TIME_OBJ_NAME = "CurrentPosition";
        private const string LENGTH_TIME_OBJ_NAME = "TotalLength";
        private const string PLAY_PAUSE_OBJ_NAME = "PlayPauseButton";
        private const string HANDLE_OBJ_NAME = "HowToVideosHandle";
        private const string PLAY_ICON_OBJ_NAME = "IconPlay";
        private const string PAUSE_ICON_OBJ_NAME = "IconPause";

        protected override void Awake()
        {
            m_analyticsKVP = new Dictionary<string, string>();
            if(!m_analyticsKVP.ContainsKey("videoLocation"))
            {
                m_analyticsKVP.Add("videoLocation","customer support");
            }
            else
            {
                m_analyticsKVP["videoLocation"] = "customer support";
            }

            m_instance = this;

            // Listens for the native back command so the hardware back button closes the player;
            // OnDestroy removes the listener.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            base.Awake();
        }

        protected override void OnDestroy()
        {
		    Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnDestroy();
		}

        private void Update()
        {
            if(!m_isVideoLoaded)
            {
                return;
            }

            // The seek position is in milliseconds, and SetTime turns it into mm:ss.
            SetTime((int)m_mediaPlayerController.GetSeekPosition());
            if(!m_isScrubbing)
                m_scrubber.value = GetProgress();

            // Shows the controls in any landscape orientation and hides them in portrait. The
            // thresholds near 0 and 1 avoid testing a float for exact equality.
            if (m_canvasGroup != null && m_canvasGroup.alpha < .001f)
            {
                if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
                {
                    m_canvasGroup.alpha = 1;
                }
            }

            if (m_canvasGroup != null && m_canvasGroup.alpha > .999f && Screen.orientation == ScreenOrientation.Portrait)
            {
                m_canvasGroup.alpha = 0;
            }
        }

        private void OnBackButtonClickedEvent()
        {
            // A tap on the back button sends the back command but does not log @videoClose itself.
            OnBackButtonClicked(true, false, false);
        }

        protected override void Start()
        {       
            m_childActions = new Dictionary<string, Action>()
            {
                { "BackButton", OnBackButtonClickedEvent },
                { "HomeButton", OnHomeButtonClicked },
            };

            // Get components
            m_mediaPlayerController = GetComponentInChildren<MediaPlayerCtrl>();
            // These lookups search every active scene object by name, not only the children of
            // this page, so each named object must be active when Start runs.
            m_scrubber = GameObject.Find(SCRUBBER_OBJ_NAME).GetComponent<Slider>();
            m_currentTime = GameObject.Find(CURRENT_TIME_OBJ_NAME).GetComponent<TMPro.TextMeshProUGUI>();
            m_lengthTime = GameObject.Find(LENGTH_TIME_OBJ_NAME).GetComponent<TMPro.TextMeshProUGUI>();
            m_playPauseButton = GameObject.Find(PLAY_PAUSE_OBJ_NAME).GetComponent<Button>();
            m_playIcon = GameObject.Find(PLAY_ICON_OBJ_NAME).GetComponent<Image>();
            m_pauseIcon = GameObject.Find(PAUSE_ICON_OBJ_NAME).GetComponent<Image>();

            if (m_mediaPlayerController == null)
            {
                Debug.LogError("No media player controller attached");
                // Without a player the method stops here, so no player events are subscribed and
                // base.Start is not called.
                return;
            }

            if(m_currentTime == null)
            {
                Debug.LogError("No TMPro Text component attached to m_currentTime");
            }

            if (m_lengthTime == null)
            {
                Debug.LogError("No TMPro Text component attached to m_lengthTime");
            }

            if (m_scrubber == null)
            {
                Debug.LogError("No slider component attached to m_scrubber");
            }
            else
            {
                GameObject scrubberHandle = GameObject.Find(HANDLE_OBJ_NAME);
                // Pressing the handle starts the drag-tracking coroutine and pauses playback; the
                // seek happens only on release.
                scrubberHandle.GetComponent<PointerEventHandler>().OnPointerDownAction += () =>
                {
                    StartCoroutine(DragScrubberCoroutine());
                    OnHandlePointerDown();
                };
            }

            if (m_playPauseButton == null)
            {
                Debug.LogError("No Button component attached to m_playPauseButton");
            }
            else
            {
                m_playPauseButton.onClick.AddListener(OnPlayPauseClicked);
                // The play icon is shown at first because nothing plays until the video is ready.
                SetPlayPauseIcon(false);
            }


            // Subscribe to video player events
            m_mediaPlayerController.OnReady += OnVideoReady;
            m_mediaPlayerController.OnEnd += OnVideoEnd;

            // This canvas group holds the on-screen controls that Update shows or hides by
            // orientation.
            m_canvasGroup = transform.Find(CANVAS_GROUP_PATH).GetComponent<CanvasGroup>();

            base.Start();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Pauses when the app goes to the background. Nothing resumes playback on return, so
            // the user must press play.
            if (pauseStatus)
            {
                Pause();
            }
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            GetAssetsPayload payload = data.m_payload;
            if (payload != null)
            {
                // Keeps the asset list stored under "ParentsHome". PreloadAudioButtons then only
                // hides the loading indicator, and logs an error when the list is null.
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);

            }

            PreloadAudioButtons();
        }

        #region Player

        private void OnVideoReady()
        {
            // Forces landscape once the clip is ready; every exit path calls SetInitialOrientation
            // to undo it.
            OrientationManager.Instance.SetOrientationToLandscapeOnly();
            m_isVideoLoaded = true;
            m_isPlaying = true;
            // The scrubber range is the duration in milliseconds, which matches GetProgress and
            // the SeekTo value used on release.
            m_scrubber.maxValue = m_mediaPlayerController.GetDuration();
            SetLengthTime((int)m_mediaPlayerController.GetDuration());
            SetPlayPauseIcon(true);
            m_scrubber.interactable = true;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);           
           
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoStart", m_analyticsKVP));
        }

        private void OnVideoEnd()
        {         
            // Acts only when the player reports END, the position is not zero and isEnding is
            // clear. fromVideoEnd is passed as true, so no @videoClose is logged alongside
            // @videoComplete.
            if (!isEnding && m_mediaPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END && m_mediaPlayerController.GetSeekPosition() != 0)
            {
                isEnding = true;
                Pause();
                m_mediaPlayerController.Stop();

                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoComplete", m_analyticsKVP));

                OnBackButtonClicked(true, true);                
                isEnding = false;
            }
        }

        /// <summary>
        /// sendEvent broadcasts the native back command, while fromVideoEnd and sendAnalytics
        /// decide whether an early close is logged.
        /// </summary>
        private void OnBackButtonClicked(bool sendEvent = true, bool fromVideoEnd = false, bool sendAnalytics = false)
        {
            // @videoClose is logged only when analytics is requested, the call did not come from
            // the end of the clip, and the scrubber is short of its maximum, for example at 30000
            // of 90000 ms.
            if (sendAnalytics && !fromVideoEnd && m_scrubber.value < m_scrubber.maxValue)
            {
                Pause();
                m_mediaPlayerController.Stop();
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoClose", m_analyticsKVP));
            }

            OrientationManager.Instance.SetInitialOrientation();

            // HandleSC passes false here, so handling the back command does not send it again.
            if (sendEvent)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }

        private void OnHomeButtonClicked()
        {
            Pause();
            m_mediaPlayerController.Stop();
            OrientationManager.Instance.SetInitialOrientation();
            // Stops playback before navigating to the dashboard home; this path sends no close
            // analytics.
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashHome"));
        }

        private void OnPlayPauseClicked()
        {
            // Ignores taps until OnVideoReady has run.
            if(!m_isVideoLoaded)
            {
                return;
            }

            if(!m_isPlaying)
            {
                Play();
            }
            else
            {
                Pause();
            }
        }

        protected float GetProgress()
        {
            // Returns the position in milliseconds, not a 0 to 1 fraction, because the scrubber
            // maximum is the duration in the same units.
            return (float)m_mediaPlayerController.GetSeekPosition();
        }

        private void Play()
        {
            m_isPlaying = true;
            m_mediaPlayerController.Play();
            SetPlayPauseIcon(true);
        }

        private void Pause()
        {
            m_isPlaying = false;
            m_mediaPlayerController.Pause();
            SetPlayPauseIcon(false);
        }

        #endregion

        #region Scrubber

        private void OnHandlePointerDown()
        {
            m_isScrubbing = true;
            if(m_isPlaying)
            {
                Pause();
            }
        }

        private void OnHandleRelease()
        {
            m_isScrubbing = false;
            // Seeks to the handle position and always resumes, even if the video was paused before
            // the drag.
            m_mediaPlayerController.SeekTo((int)m_scrubber.value);
            Play();
        }

        #endregion

        public void LoadVideo(string p_videoUrl, string p_videoTitle)
        {
            m_videoTitle = p_videoTitle;
            // Replaces the title from any earlier video, so events carry the current one.
            if(!m_analyticsKVP.ContainsKey("videoName"))
            {
                m_analyticsKVP.Add("videoName",m_videoTitle);
            }
            else
            {
                m_analyticsKVP["videoName"] = m_videoTitle;
            }

            // OnVideoReady hides the indicator shown here.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            // The relative video path is appended to the CDN root URL.
            m_mediaPlayerController.Load(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl) + p_videoUrl);
        }

        private void SetTime(int time)
        {
            // Example: 125000 ms gives 125 s, which is 2 min and 5 s, shown as "02:05". Minutes
            // are not capped, so 100 minutes shows as "100:00".
            int seconds = time / 1000;
            int minutes = seconds / 60;
            seconds -= minutes * 60;
            m_currentTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        }

        private void SetLengthTime(int time)
        {
            int seconds = time / 1000;
            int minutes = seconds / 60;
            seconds -= minutes * 60;
            m_lengthTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        }
        /// <summary>
        /// Boilerplate code
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            // Children are matched by object name, and children without an entry get no tap
            // action.
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }
            
        private void SetPlayPauseIcon(bool p_play)
        {
            Color pauseColor = m_pauseIcon.color;
            Color playColor = m_playIcon.color;

            // p_play true means the video is playing, so the pause icon is shown and the play icon
            // hidden; both are toggled by alpha only.
            if(p_play)
            {
                pauseColor.a = 1.0f;
                playColor.a = 0.0f;
            }
            else
            {
                pauseColor.a = 0.0f;
                playColor.a = 1.0f;
            }

            m_pauseIcon.color = pauseColor;
            m_playIcon.color = playColor;
        }

		private void PreloadAudioButtons()
		{	
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}

		private IEnumerator DragScrubberCoroutine()
        {
            // Runs once per frame while the scrubber is interactable. The drag ends on the first
            // frame with neither mouse button 0 held nor any touch.
            while (m_scrubber.interactable)
            { 
		        m_isScrubbing = true;

                if (!Input.GetMouseButton(0) && Input.touchCount == 0)
                {
                    m_isScrubbing = false;
                    OnHandleRelease();
                    yield break;
                }
                yield return null;
            }
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            // Ignores the back command while this page is not showing.
            if(IsShowing)
            {
                OnBackButtonClicked(false, false, true);
            }
        }
    }
}
