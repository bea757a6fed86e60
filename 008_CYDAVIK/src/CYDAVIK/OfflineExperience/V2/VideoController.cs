/*
 * Plays one video at a time on a full-screen canvas with play/pause, a scrubber, elapsed and total
 * time, optional lyrics and an optional favourite button. PlayVideo raises and shows the canvas,
 * hooks the player's ready and end events, and loads the URL. OnVideoReady then starts playback, a
 * per-frame loop that copies the seek position into the scrubber, the time text and the lyrics,
 * and the full controls layout. The controls collapse to a watermark layout after five seconds
 * without interaction unless the lyrics panel is open. OnVideoEnd, reached from the player,
 * EndVideo or the native back button, unloads the video, hides the canvas and runs the caller's
 * end callback once.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Video.V1;

namespace CYDAVIK.OfflineExperience.V2
{
    public class VideoController : MonoBehaviour
    {
        /// <summary>
        /// Which controls layout is shown, or being animated toward. FULL shows the active groups
        /// on a tall background; HIDDEN_AND_WATERMARK shows only the passive groups on a short one.
        /// </summary>
        private enum VideoControllerUIState
        {
            FULL,
            HIDDEN_AND_WATERMARK
        }

        /// <summary>
        /// Whether the lyrics panel is open. While it is SHOWING, ToggleUIState is ignored and the
        /// auto-hide timer does nothing.
        /// </summary>
        private enum LyricsUIState
        {
            SHOWING,
            HIDDEN
        }

        /// <summary>
        /// Canvas sorting orders: 20 while a video is open, so the canvas draws above lower orders,
        /// and -20 once it ends.
        /// </summary>
        private const int FOREGROUND_CANVAS_DEPTH = 20;
        private const int BACKGROUND_CANVAS_DEPTH = -20;
        private const string SAMPLE_VIDEO_NAME_WITH_FORMAT = "video13332.mp4";
        private const string SAMPLE_LYRICS_NAME = "lyrics13332";
        /// <summary>
        /// Durations in seconds. Active-control fades, background resizes and lyrics slides take
        /// 0.2; passive-control fades take 0.1.
        /// </summary>
        private const float FADE_TIME_ACTIVEUI = 0.2f;
        private const float FADE_TIME_PASSIVEUI = 0.1f;

        public MediaPlayerCtrl videoCtrl;
        public Canvas videoCanvas;
        public Slider videoScrubber;
        public Text videoLyrics;

        /// <summary>
        /// Maps the elapsed fraction of an animation (0 to 1) to the fraction of the change
        /// applied, so every fade, resize and slide uses the same easing.
        /// </summary>
        public AnimationCurve localLerpCurve;

        /// <summary>
        /// The active groups show in the FULL layout and hide in the watermark layout;
        /// passiveControlsGroup is the reverse. Each list fades from the alpha of its first entry,
        /// so all entries are moved to that one value.
        /// </summary>
        public List<CanvasGroup> activeControlsGroups;
        public List<CanvasGroup> passiveControlsGroup;

        public Image videoControlsBG;
        public Image lyricsUIBG;
        /// <summary>
        /// Target heights of the controls background: Max in the FULL layout, Min in the watermark
        /// layout.
        /// </summary>
        public float controlsBGHeightMax;
        public float controlsBGHeightMin;

        public Text timeElapsedText;
        public Text timeTotalText;

        public Image playPauseButton;
        public Sprite spritePlay;
        public Sprite spritePause;

        public Image lyricsButton;
        /// <summary>
        /// Tint of the lyrics button while the lyrics panel is open. It goes back to white when the
        /// panel hides.
        /// </summary>
        public Color colorToggleButton;

        public GameObject heartButton;

        /// <summary>
        /// Collects the callbacks passed to PlayVideo. OnVideoEnd runs them and then clears them.
        /// </summary>
        public event Action OnVideoEndUnityEvent;

        public static VideoController Instance { get { return m_instance; } }

        /// <summary>
        /// Set by the first controller to wake. Any later one removes itself in Awake.
        /// </summary>
        private static VideoController m_instance;
        private bool m_isPlaying;
        private MusicVideoLyrics m_lyrics;
        private VideoControllerUIState m_UIState;
        private Coroutine m_UITransitioningCoroutine;
        private Coroutine m_lyricsUITransitioningCoroutine;
        private ScreenOrientation m_originalOrientation;
        private LyricsUIState m_lyricsUIState = LyricsUIState.HIDDEN;
        /// <summary>
        /// m_isScrubbing stays true from the start of a scrubber drag until its seek loop finishes.
        /// This lets m_wasPlayingBeforeScrub keep the playing state from before the drag, even
        /// though seeking pauses the video.
        /// </summary>
        private bool m_isScrubbing;
        private bool m_wasPlayingBeforeScrub;

        private void Awake()
        {
            // Destroy(this) removes only this component. The redundant controller's GameObject
            // stays in the scene.
            if (m_instance != null)
            {
                Debug.LogError("VideoController: Instance already exists. Deleting redundant controller.");
                Destroy(this);
                return;
            }
            else
            {
                m_instance = this;
            }

            m_isPlaying = false;
            
            // The back-button listener is removed again in OnDestroy.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
        }
        
        /// <summary>
        /// Nothing plays until the player raises OnReady, which leads to OnVideoReady. A null
        /// lyrics argument hides the lyrics button, and a null callback is simply not added.
        /// </summary>
        internal void PlayVideo(string videoUrl, MusicVideoLyrics lyrics, Action onVideoEndCallback, bool displayFavoriteButton)
        {
            Debug.Log("VideoController: PlayVideo");

            videoCanvas.gameObject.SetActive(true);
            videoCanvas.sortingOrder = FOREGROUND_CANVAS_DEPTH;
            if (lyrics!= null)
            {
                m_lyrics = lyrics;
                SetLyricsButton(true);
            }
            else
            {
                SetLyricsButton(false);
            }

            // The heart button is shown or hidden for each video as requested.
            if (heartButton != null)
            {
                heartButton.SetActive(displayFavoriteButton);
            }

            // Pairs with the AllPopupsDestroyedSC sent in OnVideoEnd.
            Transmitter.instance.Send<PopupInstantiatedSC>(new PopupInstantiatedSC());

            // Handlers are removed before being added, so a replay keeps a single OnReady and
            // OnEnd subscription.
            videoCtrl.OnReady -= OnVideoReady;
            videoCtrl.OnReady += OnVideoReady;
            videoCtrl.OnEnd -= OnVideoEnd;
            videoCtrl.OnEnd += OnVideoEnd;

            // Looping is off, so the player reaches its end and OnVideoEnd runs.
            videoCtrl.m_bLoop = false;

            videoCtrl.Load(videoUrl);
            // Callbacks build up in the event until OnVideoEnd clears it.
            if (onVideoEndCallback != null) OnVideoEndUnityEvent += onVideoEndCallback;
        }

        /// <summary>
        /// Bound to the play/pause button. Every press also restarts the five-second auto-hide
        /// timer.
        /// </summary>
        public void OnPlayToggle()
        {
            // The timer is started and stopped by method name because Unity's
            // StopCoroutine(string) only stops coroutines started with the string overload.
            // Restarting it this way keeps a single pending timer.
            StopCoroutine("WaitAndHideActiveUI");
            StartCoroutine("WaitAndHideActiveUI");
            if (!m_isPlaying)
            {
                PlayVideo();
            }
            else
            {
                PauseVideo();
            }
        }

        public void MoveScrubber()
        {
            // Each slider change restarts the seek loop. The playing state is recorded once at the
            // start of a drag and kept across restarts.
            StopCoroutine("SeekToFromScrubberPosition");
            StartCoroutine("SeekToFromScrubberPosition");
        }

        /// <summary>
        /// Closes the video the same way as reaching its end, including the end callback.
        /// </summary>
        public void EndVideo()
        {
            OnVideoEnd();
        }

        /// <summary>
        /// Switches between the full and watermark layouts. It is ignored while lyrics are shown,
        /// which keeps the FULL layout that ToggleLyricsUIState forces. Any running layout
        /// animation is stopped first, so the new one starts from the current alpha and height.
        /// </summary>
        public void ToggleUIState()
        {
            if (m_lyricsUIState == LyricsUIState.SHOWING)
            {
                return;
            }

            StopCoroutine("WaitAndHideActiveUI");
            StartCoroutine("WaitAndHideActiveUI");
            if (m_UITransitioningCoroutine != null)
            {
                StopCoroutine(m_UITransitioningCoroutine);
            }

            if (m_UIState == VideoControllerUIState.FULL)
            {
                m_UITransitioningCoroutine = StartCoroutine(ShowPartialUIAndWatermark());
            }
            else
            {
                m_UITransitioningCoroutine = StartCoroutine(ShowFullUI());
            }
        }

        /// <summary>
        /// Opening lyrics first forces the FULL layout. Only closing lyrics restarts the auto-hide
        /// timer, because the timer does nothing while lyrics are shown.
        /// </summary>
        public void ToggleLyricsUIState()
        {
            if (m_UITransitioningCoroutine != null)
            {
                StopCoroutine(m_UITransitioningCoroutine);
            }

            if (m_UIState != VideoControllerUIState.FULL)
            {
                m_UITransitioningCoroutine = StartCoroutine(ShowFullUI());
            }

            if (m_lyricsUITransitioningCoroutine != null)
            {
                StopCoroutine(m_lyricsUITransitioningCoroutine);
            }

            if (m_lyricsUIState == LyricsUIState.SHOWING)
            {
                StopCoroutine("WaitAndHideActiveUI");
                StartCoroutine("WaitAndHideActiveUI");
                m_lyricsUITransitioningCoroutine = StartCoroutine(HideLyricsUI());
            }
            else
            {
                m_lyricsUITransitioningCoroutine = StartCoroutine(ShowLyricsUI());
            }
        }

        /// <summary>
        /// Duration and seek position are in milliseconds, as GetTimeString reads them, so the
        /// scrubber runs from 0 to the duration in ms.
        /// </summary>
        private void OnVideoReady()
        {
            Debug.Log("Video is ready");

            videoScrubber.maxValue = videoCtrl.GetDuration();
            timeTotalText.text = GetTimeString(videoCtrl.GetDuration());
            timeElapsedText.text = "00:00";

            PlayVideo();

            // Keeps running until the player leaves the paused, playing and ready states.
            StartCoroutine(UpdateVideoMetas());

            if (m_UITransitioningCoroutine != null)
            {
                StopCoroutine(m_UITransitioningCoroutine);
            }

            m_UITransitioningCoroutine = StartCoroutine(ShowFullUI());

            StopCoroutine("WaitAndHideActiveUI");
            StartCoroutine("WaitAndHideActiveUI");
        }

        private void PlayVideo()
        {
            videoCtrl.Play();
            m_isPlaying = true;
            playPauseButton.sprite = spritePause;
        }

        private void PauseVideo()
        {
            videoCtrl.Pause();
            m_isPlaying = false;
            playPauseButton.sprite = spritePlay;
        }

        /// <summary>
        /// Polls every frame instead of reacting to events. Lyrics are looked up in seconds: a
        /// position of 12500 ms calls GetLyrics(12.5).
        /// </summary>
        public IEnumerator UpdateVideoMetas()
        {
            while (IsVideoActive())
            {
                int currentPosition = videoCtrl.GetSeekPosition();
                videoScrubber.value = currentPosition;
                timeElapsedText.text = GetTimeString(currentPosition);

                if (m_lyrics != null)
                {
                   videoLyrics.text = m_lyrics.GetLyrics(currentPosition / 1000f);
                }
                yield return null;
            }
            yield return null;
        }

        /// <summary>
        /// Truncates to whole minutes and leftover seconds and pads each to two digits. 125000 ms
        /// gives 125 s, which is 2 min and 5 s, so "02:05". Minutes are not capped at 59, so
        /// 3723000 ms gives "62:03".
        /// </summary>
        private string GetTimeString(int milliseconds)
        {
            int tempValue = milliseconds / 1000;

            int min = tempValue / 60;
            tempValue -= min * 60;

            return min.ToString("00") + ":" + tempValue.ToString("00");
        }

        /// <summary>
        /// Started by MoveScrubber. Each frame of a drag, it seeks the player to the slider value.
        /// </summary>
        public IEnumerator SeekToFromScrubberPosition()
        {
            if (!m_isScrubbing)
            {
                m_wasPlayingBeforeScrub = m_isPlaying;
                m_isScrubbing = true;
            }
            var wasPlaying = m_wasPlayingBeforeScrub;
            var isScrubbing = true;
            // The video is paused and the auto-hide timer stopped, so the controls stay visible
            // while dragging.
            PauseVideo();
            StopCoroutine("WaitAndHideActiveUI");

            yield return null;
            while (videoScrubber.interactable && isScrubbing)
            {
                videoCtrl.SeekTo((int)videoScrubber.value);

                // The drag is over once mouse button 0 is up and no touch is down. The hide timer
                // then restarts, and the loop exits on its next check.
                if (!Input.GetMouseButton(0) && Input.touchCount == 0)
                {
                    isScrubbing = false;
                    StartCoroutine("WaitAndHideActiveUI");
                }

                yield return null;
            }
            // The loop also ends if the scrubber stops being interactable. Either way, playback
            // resumes only if it was running when the drag began.
            m_isScrubbing = false;
            if (wasPlaying)
            {
                PlayVideo();
            }
        }

        /// <summary>
        /// Also reached from EndVideo and from the back button. Clears the playing and scrubbing
        /// flags so the next video starts from a clean state.
        /// </summary>
        private void OnVideoEnd()
        {
            m_isPlaying = false;
            m_isScrubbing = false;

            videoCtrl.Stop();
            videoCtrl.UnLoad();

            // The canvas is sent behind other canvases before it is hidden.
            videoCanvas.sortingOrder = BACKGROUND_CANVAS_DEPTH;
            videoCanvas.gameObject.SetActive(false);

            // Pairs with the PopupInstantiatedSC sent in PlayVideo.
            Transmitter.instance.Send<AllPopupsDestroyedSC>(new AllPopupsDestroyedSC());

            if (OnVideoEndUnityEvent != null)
            {
                var onVideoEnd = OnVideoEndUnityEvent;
                // Cleared before invoking so a callback from this video does not run for the next
                // one.
                OnVideoEndUnityEvent = null;
                onVideoEnd();
            }
        }

        /// <summary>
        /// The player states in which UpdateVideoMetas keeps looping.
        /// </summary>
        private bool IsVideoActive()
        {
            return videoCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                   videoCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
                   videoCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY;
        }

        /// <summary>
        /// Sets the state at once, so toggles and the hide timer see the target even mid-animation.
        /// Three steps run in turn. First the passive groups fade to 0 over 0.1 s and are
        /// deactivated. Then the background grows to controlsBGHeightMax over 0.2 s. Last, the
        /// active groups are activated and fade to 1 over 0.2 s. An empty list skips its step.
        /// </summary>
        private IEnumerator ShowFullUI()
        {
            m_UIState = VideoControllerUIState.FULL;
            float startValue = 0;
            float currentValue = startValue;
            float endValue = 1;
            float delta = endValue - startValue;
            float currentTime = 0;

            if (passiveControlsGroup.Count >= 1)
            {
                startValue = passiveControlsGroup[0].alpha;
                currentValue = startValue;
                endValue = 0;
                delta = endValue - startValue;
                currentTime = 0;

                // Time is added after each yield, and the loop ends once it passes the duration,
                // so the last value set is the curve at a fraction no higher than 1. At 60 frames
                // per second, a 0.1 s fade takes about 6 or 7 frames.
                while (currentTime <= FADE_TIME_PASSIVEUI)
                {
                    currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_PASSIVEUI) * delta;
                    foreach (CanvasGroup ctrl in passiveControlsGroup)
                    {
                        ctrl.alpha = currentValue;
                    }
                    yield return null;
                    currentTime += Time.deltaTime;
                }

                foreach (CanvasGroup ctrl in passiveControlsGroup)
                {
                    ctrl.gameObject.SetActive(false);
                }
            }

            RectTransform rt = videoControlsBG.GetComponent<RectTransform>();
            startValue = rt.sizeDelta.y;
            currentValue = startValue;
            endValue = controlsBGHeightMax;
            delta = endValue - startValue;
            currentTime = 0;

            while (currentTime <= FADE_TIME_ACTIVEUI)
            {
                currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_ACTIVEUI) * delta;
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, currentValue);
                yield return null;
                currentTime += Time.deltaTime;
            }

            if (activeControlsGroups.Count >= 1)
            {
                startValue = activeControlsGroups[0].alpha;
                currentValue = startValue;
                endValue = 1;
                delta = endValue - startValue;
                currentTime = 0;

                foreach (CanvasGroup ctrl in activeControlsGroups)
                {
                    ctrl.gameObject.SetActive(true);
                }

                while (currentTime <= FADE_TIME_ACTIVEUI)
                {
                    currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_ACTIVEUI) * delta;
                    foreach (CanvasGroup ctrl in activeControlsGroups)
                    {
                        ctrl.alpha = currentValue;
                    }
                    yield return null;
                    currentTime += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// The reverse of ShowFullUI. The active groups fade to 0 and are deactivated, the
        /// background shrinks to controlsBGHeightMin, and then the passive groups are activated and
        /// fade to 1 over 0.1 s.
        /// </summary>
        private IEnumerator ShowPartialUIAndWatermark()
        {
            m_UIState = VideoControllerUIState.HIDDEN_AND_WATERMARK;
            float startValue = 0;
            float currentValue = startValue;
            float endValue = 1;
            float delta = endValue - startValue;
            float currentTime = 0;

            if (activeControlsGroups.Count >= 1)
            {
                startValue = activeControlsGroups[0].alpha;
                currentValue = startValue;
                endValue = 0;
                delta = endValue - startValue;
                currentTime = 0;

                while (currentTime <= FADE_TIME_ACTIVEUI)
                {
                    currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_ACTIVEUI) * delta;
                    foreach (CanvasGroup ctrl in activeControlsGroups)
                    {
                        ctrl.alpha = currentValue;
                    }
                    yield return null;
                    currentTime += Time.deltaTime;
                }

                foreach (CanvasGroup ctrl in activeControlsGroups)
                {
                    ctrl.gameObject.SetActive(false);
                }
            }

            RectTransform rt = videoControlsBG.GetComponent<RectTransform>();
            startValue = rt.sizeDelta.y;
            currentValue = startValue;
            endValue = controlsBGHeightMin;
            delta = endValue - startValue;
            currentTime = 0;

            while (currentTime <= FADE_TIME_ACTIVEUI)
            {
                currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_ACTIVEUI) * delta;
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, currentValue);
                yield return null;
                currentTime += Time.deltaTime;
            }

            if (passiveControlsGroup.Count >= 1)
            {
                startValue = passiveControlsGroup[0].alpha;
                currentValue = startValue;
                endValue = 1;
                delta = endValue - startValue;
                currentTime = 0;

                foreach (CanvasGroup ctrl in passiveControlsGroup)
                {
                    ctrl.gameObject.SetActive(true);
                }

                while (currentTime <= FADE_TIME_PASSIVEUI)
                {
                    currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_PASSIVEUI) * delta;
                    foreach (CanvasGroup ctrl in passiveControlsGroup)
                    {
                        ctrl.alpha = currentValue;
                    }
                    yield return null;
                    currentTime += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// After 5 s this collapses the controls to the watermark layout. It does nothing if lyrics
        /// are shown or the layout is already collapsed.
        /// </summary>
        private IEnumerator WaitAndHideActiveUI()
        {
            yield return new WaitForSeconds(5);
            if (m_lyricsUIState == LyricsUIState.SHOWING)
            {
                yield break;
            }
            if (m_UITransitioningCoroutine != null)
            {
                StopCoroutine(m_UITransitioningCoroutine);
            }
            if (m_UIState == VideoControllerUIState.FULL)
            {
                m_UITransitioningCoroutine = StartCoroutine(ShowPartialUIAndWatermark());       
            }
                       
        }

        /// <summary>
        /// Marks lyrics as shown, activates the panel, tints the button, and over 0.2 s slides the
        /// panel's anchored y to the height the controls background has when the slide starts.
        /// </summary>
        private IEnumerator ShowLyricsUI()
        {
            m_lyricsUIState = LyricsUIState.SHOWING;
            lyricsUIBG.gameObject.SetActive(true);
            lyricsButton.color = colorToggleButton;

            RectTransform rt = lyricsUIBG.GetComponent<RectTransform>();
            float startValue = rt.anchoredPosition.y;
            float currentValue = startValue;
            float endValue = videoControlsBG.GetComponent<RectTransform>().sizeDelta.y; ;
            float delta = endValue - startValue;
            float currentTime = 0;

            while (currentTime <= FADE_TIME_ACTIVEUI)
            {
                currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_ACTIVEUI) * delta;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, currentValue);
                yield return null;
                currentTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// The state changes before the slide, so a toggle during the slide opens the panel again.
        /// The button colour is restored and the panel deactivated only after it reaches y 0.
        /// </summary>
        private IEnumerator HideLyricsUI()
        {
            m_lyricsUIState = LyricsUIState.HIDDEN;

            RectTransform rt = lyricsUIBG.GetComponent<RectTransform>();
            float startValue = rt.anchoredPosition.y;
            float currentValue = startValue;
            float endValue = 0;
            float delta = endValue - startValue;
            float currentTime = 0;

            while (currentTime <= FADE_TIME_ACTIVEUI)
            {
                currentValue = startValue + localLerpCurve.Evaluate(currentTime / FADE_TIME_ACTIVEUI) * delta;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, currentValue);
                yield return null;
                currentTime += Time.deltaTime;
            }

            lyricsButton.color = Color.white;
            lyricsUIBG.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows or hides the lyrics button's parent object, not just the button image.
        /// </summary>
        private void SetLyricsButton(bool value)
        {
            lyricsButton.transform.parent.gameObject.SetActive(value);
        }

        /// <summary>
        /// The back button closes the video only while its canvas is active. Otherwise the command
        /// is ignored here.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (videoCanvas.gameObject.activeSelf)
            {
                OnVideoEnd();
            }
        }
    }
}
