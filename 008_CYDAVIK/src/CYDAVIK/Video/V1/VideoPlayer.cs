/*
 * Plays a streamed video through a child MediaPlayerCtrl and keeps a slider scrubber, the elapsed
 * and total time labels and optional lyrics in step with the playback position. It also sends
 * start and complete analytics. PlayVideo, or a PlayAgainSC message, calls StartPlay. For a new
 * URL, StartPlay begins the controller's download-and-load coroutine; for the same URL it calls
 * OnVideoReady directly. OnVideoReady reads the duration, starts playback and runs a per-frame
 * update coroutine. Pressing the slider handle swaps that update for a drag coroutine that seeks
 * while the pointer is held. When the video ends, OnEndVideo either loops it when repeat is on, or
 * rewinds it and raises OnVideoEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using UnityEngine.Events;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Video.V1 {
    public class VideoPlayer : BasePageWithParameters {
        /// <summary>
        /// Raised by OnVideoHasEnded when a non-repeating video finishes; VideoPlayerLoader adds
        /// its end callback here.
        /// </summary>
        public Action OnVideoEnd;

        // button names
        const string PLAY_BUTTON = "PlayButton";
        const string PAUSE_BUTTON = "PauseButton";
        /// <summary>
        /// Object names that Awake matches among the TextMeshPro children to find the elapsed and
        /// total time labels.
        /// </summary>
        const string CURRENT_TIME = "StartTimeText";
        const string TOTAL_TIME = "EndTimeText";
        const string LYRICS_BUTTON = "LyricsButton";
        const string GLOSSARY_BUTTON = "GlossaryButton";
        const string LYRICS = "LyricsText";        
        const string BACK_BUTTON = "BackButton";
        const string SLIDER_HANDLE = "SliderHandle";
        /// <summary>
        /// Sends the start and complete events; the virtual senders below let derived pages replace
        /// these calls.
        /// </summary>
        protected VideoPlayerAnalytics m_videoPlayerAnalytics = new VideoPlayerAnalytics();
        /// <summary>
        /// Placeholder keys: SetUpAnalytics replaces "{video location}" and "{cid}" inside each
        /// collected button's analytics strings.
        /// </summary>
        const string VIDEO_LOCATION = "video location";
        const string CID = "cid";
        const string REPEAT_TOGGLE = "RepeatToggle";

        //string constants
        const string GLOSSARY_POSITION = "GLOSSARY_POSITION";
        /// <summary>
        /// Navigation parameter keys that OnVideoReady reads and then removes, so each one applies
        /// to a single load.
        /// </summary>
        const string VIEW_PERCENT = "VIEW_PERCENT";
        /// <summary>
        /// PlayVideo picks the "glossary" page for cids above this value and "movie_glossary"
        /// otherwise, e.g. cid 13358 gives /html5/popups/glossary.php?cid=13358.
        /// </summary>
        const int LAST_INDEX_MOVIE_GLOSSARY = 13357;

        static readonly string GLOSSARY_PATH = "/html5/popups/";

        /// <summary>
        /// Found among the children in Awake; its OnReady and OnEnd events drive OnVideoReady and
        /// OnEndVideo.
        /// </summary>
        protected MediaPlayerCtrl m_mediaPlayerController;
        protected MusicVideoLyrics m_lyrics;

        TextMeshProUGUI m_currentTime;
        TextMeshProUGUI m_totalTime;

        Toggle m_lyricsToggle;
        protected TextMeshProUGUI m_lyricsText;
        /// <summary>
        /// Whether the lyrics panel is expanded; OpenCloseLyrics flips it and mirrors it to
        /// m_lyricsToggle.
        /// </summary>
        bool m_lyricsUp;

        /// <summary>
        /// Seconds added from frame deltas while VideoPlayingCoroutine runs; zeroed by StartPlay
        /// and by each repeat loop, and overwritten from VIEW_PERCENT when that parameter is
        /// present.
        /// </summary>
        protected float m_timeWatched;
        Animator m_lyricsAnimator;

        /// <summary>
        /// OnVideoReady sets it; StartPlay clears it for a new URL, and a non-repeating end also
        /// clears it. PlayPause does nothing while it is false, and OnVideoReady returns early
        /// while it is true.
        /// </summary>
        bool m_isVideoLoaded;
        protected string m_videoLocation;

        /// <summary>
        /// Handlers collected in SetupPointerEventHandler whose analytics templates SetUpAnalytics
        /// fills in.
        /// </summary>
        List<ButtonWithParametersHandler> m_buttons = new List<ButtonWithParametersHandler>();

        /// <summary>
        /// Stays -1 until OnVideoReady reads the duration; StartPlay sets it back to -1 whenever it
        /// loads a new URL.
        /// </summary>
        protected int m_videoLength = -1;                       // total length of the video in ms

        /// <summary>
        /// Handle of the running VideoPlayingCoroutine, kept so the start and stop helpers can
        /// cancel it before another one starts.
        /// </summary>
        protected Coroutine m_videoPlayingRoutine;
        Slider m_scrubber;

        protected string m_currentCid = string.Empty;
        public string VideoName {get;set;}

        /// <summary>
        /// Last URL given to StartPlay; comparing against it decides between reloading and
        /// replaying the loaded video.
        /// </summary>
        protected string m_videoUrl;
        /// <summary>
        /// Built in PlayVideo from the cid and opened by OpenGlossary.
        /// </summary>
        string m_glossaryUrl;

        /// <summary>
        /// Set by PlayPause and by VideoPlayingCoroutine; on release, DragScrubberCoroutine checks
        /// it to decide whether to resume playback.
        /// </summary>
        bool m_isPlaying;

        protected long m_gameResultId = 0;

        protected bool m_playAgain;

        /// <summary>
        /// Seeded from the repeat toggle's initial state and kept current by OnRepeatValueChanged;
        /// OnEndVideo loops the video while it is true.
        /// </summary>
        bool m_repeat;

        protected VideoActivityInfo _activityInfo;

        protected override void Awake() {
            base.Awake();
            Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
            // Labels are matched by object name, so a label with any other name leaves its field
            // unset.
            TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
            foreach (TextMeshProUGUI text in texts) {
                switch (text.name) {
                    case CURRENT_TIME:
                        m_currentTime = text;
                        break;
                    case TOTAL_TIME:
                        m_totalTime = text;
                        break;
                    case LYRICS:
                        // The lyrics animator sits on the label's parent, which OpenCloseLyrics
                        // animates up and down.
                        m_lyricsAnimator = text.transform.parent.GetComponent<Animator>();
                        m_lyricsText = text;
                        break;
                }
            }
            // The scrubber stays locked until OnVideoReady has a duration to use as its maximum.
            m_scrubber = GetComponentInChildren<Slider>();
            m_scrubber.interactable = false;
            m_mediaPlayerController = GetComponentInChildren<MediaPlayerCtrl>();
            // Subscribing here, before any load starts, lets the controller's ready and end events
            // reach this page.
            m_mediaPlayerController.OnReady += OnVideoReady;
            m_mediaPlayerController.OnEnd += OnEndVideo;
            HandlePersistentMediaPlayer(false);
            // Starts a timer under "LoadActivity", the same name PlayVideo passes to
            // LogActivityLoaded.
            TimeTracker.Start("LoadActivity");
        }


        /// <summary>
        /// Removes every character other than ASCII letters, digits and spaces, e.g. "Sun &amp;
        /// Moon!" becomes "Sun  Moon"; a null or empty name gives an empty string.
        /// </summary>
        public string GetVideoNameForAnalytics() {
           if(string.IsNullOrEmpty(VideoName))
                return string.Empty;

            var analyticsFriendly = Regex.Replace(VideoName, "[^0-9a-zA-Z ]", string.Empty);

            return analyticsFriendly;
        }

        /// <summary>
        /// Replays the current URL; because it matches m_videoUrl, StartPlay takes the replay
        /// branch instead of downloading again.
        /// </summary>
        public virtual void HandleSC(PlayAgainSC command) {
            StartPlay(m_videoUrl);
        }


        /// <summary>
        /// Notifies listeners first, then stops the per-frame update so it cannot move the scrubber
        /// again. It then pins the scrubber at the end, pauses and rewinds the player, and sends
        /// the completion event.
        /// </summary>
        protected virtual void OnVideoHasEnded() {
            if (OnVideoEnd != null)
                OnVideoEnd();

            StopVideoPlayingRoutine();
            Debug.Log("Stopped: Video Ended");

            m_scrubber.value = m_scrubber.maxValue;
            m_mediaPlayerController.Pause();
            m_mediaPlayerController.SeekTo(0);

            SendAnalyticsVideoComplete();
        }        

        /// <summary>
        /// Records the cid as a string and starts playback. It then shows the glossary and lyrics
        /// buttons according to the arguments and logs the activity load, including the activity
        /// type when one is set.
        /// </summary>
        public void PlayVideo(string videoUrl, int cid, MusicVideoLyrics lyrics = null, bool hasGlossary = false) {
            m_currentCid = cid.ToString();
            StartPlay(videoUrl);
            m_lyrics = lyrics;

            // e.g. cid 42 gives /html5/popups/movie_glossary.php?cid=42.
            string urlSuffix = (cid > LAST_INDEX_MOVIE_GLOSSARY) ? "glossary" : "movie_glossary";
            m_glossaryUrl = GLOSSARY_PATH + urlSuffix + ".php?cid=" + cid;

            // Only the glossary and lyrics buttons change here; the lyrics button shows only when
            // lyrics were passed.
            foreach (GameObject button in buttons) {
                if (button.name == GLOSSARY_BUTTON) {
                    button.SetActive(hasGlossary);
                } else if (button.name == LYRICS_BUTTON) {
                    button.SetActive(m_lyrics != null);
                }
            }

            // Stays null when there is no activity info or its type is empty.
            string subType = null;
            if(_activityInfo != null && !string.IsNullOrEmpty(_activityInfo.m_type)) {
                subType = _activityInfo.m_type;
            }

            UnityAnalyticsHandler.LogActivityLoaded("LoadActivity", subType);
        }

        /// <summary>
        /// Both paths reset the position, scrubber, watched time and elapsed label. A different URL
        /// clears the loaded state and starts the controller's load coroutine, whose ready event
        /// later reaches OnVideoReady. The same URL marks m_playAgain and calls OnVideoReady at
        /// once.
        /// </summary>
        void StartPlay(string videoUrl) {
            Debug.Log("Attempt to play video: " + videoUrl);

            m_playAgain = false;
            m_mediaPlayerController.SeekTo(0);
            m_scrubber.value = 0;
            m_timeWatched = 0;
            SetTime(0);
            if (videoUrl != m_videoUrl) {
                m_isVideoLoaded = false;
                m_videoLength = -1;
                StartCoroutine(m_mediaPlayerController.DownloadStreamingVideoAndLoad(videoUrl));
            } else {
                m_playAgain = true;
                OnVideoReady();
            }
            // The URL is stored only after the comparison above, so that comparison sees the
            // previous URL.
            m_videoUrl = videoUrl;
            // The location comes from the webview's "pageArea" cookie and must be read before the
            // start event and SetUpAnalytics use it.
            m_videoLocation = GetVideoLocationFromCookie();
            Debug.LogFormat("Setting video Location Now ", m_videoLocation);
            SendAnalyticsVideoStart();
            SetUpAnalytics();
        }


        /// <summary>
        /// Pairs with Awake: the PlayAgainSC listener added there is removed here.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();
            HandlePersistentMediaPlayer(true);
            Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
        }

        /// <summary>
        /// A missing cookie becomes an empty string, which SetUpAnalytics treats as "not set".
        /// </summary>
        string GetVideoLocationFromCookie() {
            return UnityWebviewController.instance.m_Webview.GetCookie(UnityWebviewController.m_primaryDomain, "pageArea") ?? string.Empty;
        }

        void HandlePersistentMediaPlayer(bool p_mediaPlayerState) {
        }

        /// <summary>
        /// Ignored unless a video is loaded. With repeat on, it rewinds and plays again without
        /// raising OnVideoEnd. Otherwise it clears the loaded flag, locks the scrubber and hands
        /// off to OnVideoHasEnded.
        /// </summary>
        void OnEndVideo() {
            Debug.LogWarning("Video Finished Playing");
            if (m_isVideoLoaded) {
                if (m_repeat) {
                    m_timeWatched = 0;
                    m_mediaPlayerController.SeekTo(0);
                    m_mediaPlayerController.Play();
                } else {
                    m_isVideoLoaded = false;
                    m_scrubber.interactable = false;
                    OnVideoHasEnded();
                }
            }
        }

        /// <summary>
        /// Runs from pointer-down on the slider handle and replaces the per-frame update. Each
        /// frame it pauses, seeks to the slider value in ms and refreshes the time and lyrics. When
        /// neither mouse button 0 nor any touch is held, it resumes through PlayPause(true) if the
        /// video was playing, which restarts the update. The loop also exits when the scrubber is
        /// locked.
        /// </summary>
        IEnumerator DragScrubberCoroutine() {
            StopVideoPlayingRoutine();
            Debug.Log("Stopped: dragging scrubber");
            while (m_scrubber.interactable == true) {
                m_mediaPlayerController.Pause();
                m_mediaPlayerController.SeekTo((int)m_scrubber.value);
                SetTime(m_mediaPlayerController.GetSeekPosition());
                UpdateLyrics(m_mediaPlayerController.GetSeekPosition() / 1000f);
                if ((!Input.GetMouseButton(0)) && (Input.touchCount == 0)) {
                    if(m_isPlaying)
                        PlayPause(true);
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Runs every frame until it is stopped. It adds the frame time to m_timeWatched, moves the
        /// scrubber to the player's position whenever the two differ, then refreshes the label and
        /// lyrics. The position in ms is divided by 1000 to give seconds, e.g. 83500 becomes 83.5.
        /// </summary>
        IEnumerator VideoPlayingCoroutine() {
            m_isPlaying = true;
            bool seekDone = false;
            while (true) {
                m_timeWatched += Time.deltaTime;
                bool seekEqualsScrubber = Mathf.Approximately(m_mediaPlayerController.GetSeekPosition(), m_scrubber.value);
                if (!seekEqualsScrubber) {
                    m_scrubber.value = m_mediaPlayerController.GetSeekPosition();
                } else if (Mathf.Abs(m_mediaPlayerController.GetSeekPosition() - m_scrubber.value) > 4000 && !seekDone) {
                    m_mediaPlayerController.SeekTo((int)m_scrubber.value);
                    seekDone = true;
                }
                SetTime(m_mediaPlayerController.GetSeekPosition());
                UpdateLyrics(m_mediaPlayerController.GetSeekPosition() / 1000f);
                yield return null;
            }
        }

        /// <summary>
        /// Cancels any running update first, so only one VideoPlayingCoroutine is active at a time.
        /// </summary>
        void StartVideoPlayingRoutine() {
            StopVideoPlayingRoutine();
            Debug.Log("<color=green>Starting VideoPlayingCoroutine</color>");
            m_videoPlayingRoutine = StartCoroutine(VideoPlayingCoroutine());
        }

        /// <summary>
        /// Does nothing before any routine has been started.
        /// </summary>
        void StopVideoPlayingRoutine() {
            if (m_videoPlayingRoutine == null) return;
            Debug.Log("<color=green>Stopping VideoPlayingCoroutine</color>");
            StopCoroutine(m_videoPlayingRoutine);
        }

        /// <summary>
        /// Formats milliseconds as mm:ss by integer division, e.g. 125400 ms gives 125 s, which is
        /// 2 min 5 s, shown as "02:05"; minutes above 99 print with more digits.
        /// </summary>
        void SetTime(int time) {
            int seconds = time / 1000;
            int minutes = seconds / 60;
            seconds -= minutes * 60;
            m_currentTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        }

        /// <summary>
        /// Does its work once per load and returns while the video is already loaded. It takes the
        /// duration in ms as the scrubber maximum, stops the controller and then plays, unlocks the
        /// scrubber and writes the total time in the same mm:ss form as SetTime.
        /// </summary>
        void OnVideoReady() {
            if (m_isVideoLoaded) {
                return;
            }
            Debug.Log("<color=FF00BB>Video Started</color>");
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            m_isVideoLoaded = true;
            m_videoLength = m_mediaPlayerController.GetDuration();
            m_scrubber.maxValue = m_videoLength;
            m_mediaPlayerController.Stop();
            PlayPause(true);
            m_scrubber.interactable = true;
            int seconds = m_videoLength / 1000;
            int minutes = seconds / 60;
            seconds -= minutes * 60;
            m_totalTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
            // A pending GLOSSARY_POSITION is a millisecond position to seek to; removing it keeps
            // later loads from reusing it.
            if (SceneLoader.instance.navigateParameters.ContainsKey(GLOSSARY_POSITION)) {
                m_mediaPlayerController.SeekTo(SceneLoader.instance.navigateParameters[GLOSSARY_POSITION].ToInt());
                SceneLoader.instance.navigateParameters.Remove(GLOSSARY_POSITION);
            }
            // The value is parsed as an integer into m_timeWatched and removed after use.
            if (SceneLoader.instance.navigateParameters.ContainsKey(VIEW_PERCENT)) {
                m_timeWatched = SceneLoader.instance.navigateParameters[VIEW_PERCENT].ToInt();
                SceneLoader.instance.navigateParameters.Remove(VIEW_PERCENT);
            }
            // PlayPause already started an update; StartVideoPlayingRoutine cancels that one and
            // starts a fresh one, so only one runs.
            StartVideoPlayingRoutine();
        }

        /// <summary>
        /// Time is in seconds; the label is cleared when no lyrics were given.
        /// </summary>
        void UpdateLyrics(float time) {
            if (m_lyrics != null) {
                m_lyricsText.text = m_lyrics.GetLyrics(time);
            } else {
                m_lyricsText.text = string.Empty;
            }
        }

        /// <summary>
        /// Wires each child by object name. The pause, lyrics and glossary buttons start hidden
        /// until PlayPause or PlayVideo shows them. Every child that carries a
        /// ButtonWithParametersHandler is collected for SetUpAnalytics, whatever its name.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler) {
            switch (child.name) {
                case PLAY_BUTTON:
                    pointerEventHandler.OnTapAction += () => {
                        PlayPause(true);
                    };
                    break;
                case PAUSE_BUTTON:
                    child.gameObject.SetActive(false);
                    pointerEventHandler.OnTapAction += () => {
                        PlayPause(false);
                    };
                    break;
                case LYRICS_BUTTON:
                    m_lyricsToggle = child.GetComponent<Toggle>();
                    child.gameObject.SetActive(false);
                    pointerEventHandler.OnTapAction += OpenCloseLyrics;
                    break;
                case GLOSSARY_BUTTON:
                    child.gameObject.SetActive(false);
                    pointerEventHandler.OnTapAction += OpenGlossary;
                    break;
                case BACK_BUTTON:
                    pointerEventHandler.OnTapAction += Back;
                    break;
                case SLIDER_HANDLE:
                    pointerEventHandler.OnPointerDownAction += () => {
                        StartCoroutine(DragScrubberCoroutine());
                    }; 
                    break;
                case REPEAT_TOGGLE:
                    // The starting repeat state is read from the toggle; after that,
                    // OnRepeatValueChanged keeps m_repeat in step.
                    Toggle repeat = pointerEventHandler.GetComponentInChildren<Toggle>();
                    repeat.onValueChanged.AddListener(OnRepeatValueChanged);
                    m_repeat = repeat.isOn;
                    break;
            }
            ButtonWithParametersHandler button = child.GetComponent<ButtonWithParametersHandler>();
            if (button != null) {
                m_buttons.Add(button);
            }
        }

        private void OnRepeatValueChanged(bool value) {
            m_repeat = value;
        }

        /// <summary>
        /// Reapplies the analytics placeholders once the page parameters have been handled.
        /// </summary>
        protected override void ParametersHandled() {
            SetUpAnalytics();
        }

        /// <summary>
        /// Both flags are true when the value is empty, and an empty value's placeholder is left
        /// untouched. Once a placeholder has been replaced, later calls find nothing left to
        /// replace for that key.
        /// </summary>
        private void SetUpAnalytics() {
            bool locationSet = string.IsNullOrEmpty(m_videoLocation);
            bool cidSet = string.IsNullOrEmpty(m_currentCid);
            foreach (ButtonWithParametersHandler button in m_buttons) {
                if (!locationSet) {
                    button.m_clickAnalytics = button.m_clickAnalytics.Replace("{" + VIDEO_LOCATION + "}", m_videoLocation);
                    button.m_holdAnalytics = button.m_holdAnalytics.Replace("{" + VIDEO_LOCATION + "}", m_videoLocation);
                }
                if (!cidSet) {
                    button.m_clickAnalytics = button.m_clickAnalytics.Replace("{" + CID + "}", m_currentCid);
                    button.m_holdAnalytics = button.m_holdAnalytics.Replace("{" + CID + "}", m_currentCid);
                }
            }
        }

        /// <summary>
        /// Does nothing until a video is loaded. It shows Pause while playing and Play while
        /// paused, records m_isPlaying, and starts or stops the per-frame update to match.
        /// </summary>
        void PlayPause(bool play) {
            if (m_isVideoLoaded) {
                Debug.Log("PlayPause play = " + play);
                if (play) {
                    m_mediaPlayerController.Play();
                } else {
                    m_mediaPlayerController.Pause();
                }
                foreach (GameObject button in buttons) {
                    switch (button.name) {
                        case PLAY_BUTTON:
                            button.SetActive(!play);
                            break;
                        case PAUSE_BUTTON:
                            button.SetActive(play);
                            break;
                    }
                }
                m_isPlaying = play;
                if (play) {
                    StartVideoPlayingRoutine();
                } else {
                    StopVideoPlayingRoutine();
                }
            }
        }

        /// <summary>
        /// Fraction of the scrubber range, e.g. 30000 of 120000 ms gives 0.25.
        /// </summary>
        protected float GetProgress() {
            return ( m_scrubber.value / m_scrubber.maxValue );
        }

        /// <summary>
        /// Sends the same message that the native back button sends.
        /// </summary>
        protected virtual void Back() {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// Acts only when lyrics exist. Based on the current state, it logs two click events
        /// carrying the location and cid and plays the up or down animation, then flips m_lyricsUp
        /// and the toggle.
        /// </summary>
        void OpenCloseLyrics() {
            if (m_lyrics != null) {
                string[] analytics = null;
                if (!m_lyricsUp) {
                    analytics = new string [] {"video player:lyrics toggle on:" + m_videoLocation + ":" + m_currentCid, "video player:lyrics expand:" + m_videoLocation + ":" + m_currentCid};
                    m_lyricsAnimator.Play("LyricsAnimUp");
                } else {
                    analytics = new string [] {"video player:lyrics toggle off:" + m_videoLocation + ":" + m_currentCid, "video player:lyrics collapse:" + m_videoLocation + ":" + m_currentCid};
                    m_lyricsAnimator.Play("LyricsAnimDown");
                }
                foreach (string analytic in analytics) {
                    AnalyticsReceiver.instance.LogClickEvent(analytic);
                }
                m_lyricsUp = !m_lyricsUp;
                m_lyricsToggle.isOn = m_lyricsUp;
            }
        }

        /// <summary>
        /// Pauses first, then asks for the glossary URL built in PlayVideo to open in a webview
        /// popup.
        /// </summary>
        void OpenGlossary() {
            Debug.Log("OpenGlossary()");
            PlayPause(false);
            Transmitter.instance.Send(new LoadWebviewPopupSC(m_glossaryUrl));
        }

        /// <summary>
        /// Virtual so derived pages can replace the event; sends the filtered name, the location
        /// and the cid, without a category.
        /// </summary>
        protected virtual void SendAnalyticsVideoStart() {
            m_videoPlayerAnalytics.SendAnalyticsVideoStart(GetVideoNameForAnalytics(), m_videoLocation, m_currentCid);
        }

        /// <summary>
        /// Same arguments as the start event, sent from OnVideoHasEnded.
        /// </summary>
        protected virtual void SendAnalyticsVideoComplete() {            
            m_videoPlayerAnalytics.SendAnalyticsVideoComplete(GetVideoNameForAnalytics (), m_videoLocation,  m_currentCid);
        }

        
    }

}
