/*
 * Runs a full-screen popup that plays a parent video through MediaPlayerCtrl, with a scrubber,
 * time labels and a play/pause button. Init has to run first: it creates the analytics dictionary
 * that LoadVideo writes into, finds the UI by object name and subscribes to the player's ready and
 * end events. Once OnVideoReady sets m_isVideoLoaded, Update refreshes the time and scrubber every
 * frame and hides the panel in portrait. Dragging the handle pauses playback and releasing it
 * seeks and plays; the video ending or the back button destroys the popup.
 */
#region using

using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentVideoPlayerPopup : MonoBehaviour
	{
		#region constants

		private const string ASSETS_KEY = "ParentsHome";
		
		private const string CANVAS_GROUP_PATH = "Content/UIPanel";
		private const string VIDEO_CONTROL_PATH = "Content/UIPanel/VideoBorder/VideoPanel";
		private const string BACK_BUTTON_PATH = "Content/UIPanel/ButtonWithParameters/BackButton";
		private const string HOME_BUTTON_PATH = "Content/UIPanel/ButtonWithParameters/LanguageToggle/HomeButton";
		private const string SCRUBBER_OBJ_NAME = "Scrubber";
		private const string CURRENT_TIME_OBJ_NAME = "CurrentPosition";
		private const string LENGTH_TIME_OBJ_NAME = "TotalLength";
		private const string PLAY_PAUSE_OBJ_NAME = "PlayPauseButton";
		private const string HANDLE_OBJ_NAME = "HowToVideosHandle";
		private const string PLAY_ICON_OBJ_NAME = "IconPlay";
		private const string PAUSE_ICON_OBJ_NAME = "IconPause";

		#endregion

		#region local data members
		
		/// <summary>
		/// Replaced in Init by the first MediaPlayerCtrl found in the children.
		/// </summary>
		[SerializeField]
		private MediaPlayerCtrl m_mediaPlayerController;
		
		private bool m_isPlaying = false;
		/// <summary>
		/// True while the handle is held; Update then stops writing the scrubber value so the
		/// playback position does not overwrite the drag.
		/// </summary>
		private bool m_isScrubbing = false;
		private bool m_isVideoLoaded = false;

		private Slider m_scrubber;
		private TextMeshProUGUI m_currentTime;
		private TextMeshProUGUI m_lengthTime;
		private Button m_playPauseButton;
		private Image m_playIcon = null;
		private Image m_pauseIcon = null;
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
		/// <summary>
		/// Guards OnVideoEnd against running its shutdown twice if the end event fires again while
		/// the shutdown is in progress.
		/// </summary>
		private bool isEnding = false;
		private Button m_backButton;
		private Button m_homeButton;
		public Dictionary<string, string> m_analyticsKVP;

		private CanvasGroup m_canvasGroup;
		
		/// <summary>
		/// Read in OnDestroy: when true, a ShowWebViewSC signal is sent as the popup goes away.
		/// </summary>
		public bool m_shouldShowWebview = false;
		
		private string m_videoTitle = string.Empty;
		private string m_videoLocation = "default";

		#endregion

		#region protected and private methods
		
		protected void OnDestroy()
		{
			// Removes the listener that Init added, so a destroyed popup no longer receives native
			// back signals.
			Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
			
			if (m_shouldShowWebview)
			{
				Transmitter.instance.Send(new ShowWebViewSC());
			}
		}

		private void Update()
		{
			if (!m_isVideoLoaded)
			{
				return;
			}
			SetTime(m_mediaPlayerController.GetSeekPosition());
			if (!m_isScrubbing)
			{
				m_scrubber.value = GetProgress();
			}

			// Panel visibility follows orientation: a nearly transparent panel is shown again in
			// either landscape orientation, and a fully opaque one is hidden in portrait; the
			// 0.001 and 0.999 thresholds avoid exact float comparison.
			if (m_canvasGroup != null && m_canvasGroup.alpha < 0.001f)
			{
				if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
				{
					m_canvasGroup.alpha = 1;
				}
			}
			
			if (m_canvasGroup != null && m_canvasGroup.alpha > 0.999f && (Screen.orientation == ScreenOrientation.Portrait))
			{
				m_canvasGroup.alpha = 0;
			}
		}
		
		private void OnBackButtonClickedEvent()
		{
			OnBackButtonClicked( true, false, false);
		}
		
		public void Init()
		{
			Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);

			// Created here, so LoadVideo must come after Init or it reads a null dictionary.
			m_analyticsKVP = new Dictionary<string, string>();
			if (!m_analyticsKVP.ContainsKey("videoLocation"))
			{
				m_analyticsKVP.Add("videoLocation", m_videoLocation);
			}
			else
			{
				m_analyticsKVP["videoLocation"] = m_videoLocation;
			}
			
			
			m_mediaPlayerController = GetComponentInChildren<MediaPlayerCtrl>();
			// GameObject.Find searches the whole scene by name and only finds active objects, so
			// these lookups need the popup's objects to be active and their names unique.
			m_scrubber = GameObject.Find(SCRUBBER_OBJ_NAME).GetComponent<Slider>();
			m_currentTime = GameObject.Find(CURRENT_TIME_OBJ_NAME).GetComponent<TextMeshProUGUI>();
			m_lengthTime = GameObject.Find(LENGTH_TIME_OBJ_NAME).GetComponent<TextMeshProUGUI>();
			m_playPauseButton = GameObject.Find(PLAY_PAUSE_OBJ_NAME).GetComponent<Button>();
			m_playIcon = GameObject.Find(PLAY_ICON_OBJ_NAME).GetComponent<Image>();
			m_pauseIcon = GameObject.Find(PAUSE_ICON_OBJ_NAME).GetComponent<Image>();
			// Returning here leaves the scrubber, buttons and player events unwired, although the
			// back listener is already registered.
			if (m_mediaPlayerController == null)
			{
				Debug.LogError("No media player controller attached");
				return;
			}
			if (m_currentTime == null)
			{
				Debug.LogError("No TMPro Text component attached to m_currentTime");
			}
			if (m_lengthTime == null)
			{
				Debug.LogError("No TMPro Text component attached to m_lengthTime");
			}

			//init scrubber
			if (m_scrubber == null)
			{
				Debug.LogError("No slider component attached to m_scrubber");
			}
			else
			{
				GameObject handleObj = GameObject.Find(HANDLE_OBJ_NAME);
				// Pressing the handle starts a coroutine that watches for the press to end;
				// OnHandlePointerDown then pauses playback.
				handleObj.GetComponent<PointerEventHandler>().OnPointerDownAction += () =>
				{
					StartCoroutine(DragScrubberCoroutine());
					OnHandlePointerDown();
				};
			}

			//init pause button
			if (m_playPauseButton == null)
			{
				Debug.LogError("No TMPro Text component attached to m_lengthTime");
			}
			else
			{
				m_playPauseButton.onClick.AddListener(OnPlayPauseClicked);
				SetPlayPauseIcon(false);
			}

			m_mediaPlayerController.OnReady += OnVideoReady;
			m_mediaPlayerController.OnEnd += OnVideoEnd;

			m_canvasGroup = transform.Find(CANVAS_GROUP_PATH).GetComponent<CanvasGroup>();
			
			m_backButton = transform.Find(BACK_BUTTON_PATH).GetComponent<Button>();

			if (m_backButton != null)
			{
				m_backButton.onClick.AddListener(OnBackButtonClickedEvent);
			}
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// Only the pause side is handled; after returning to the app the video stays paused
			// until play is pressed.
			if (pauseStatus)
			{
				Pause();
			}
		}

		protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			// A null payload keeps the empty default asset map; in either case PreloadAudioButtons
			// hides the loading indicator.
			if (data.m_payload != null)
			{
				var payload = data.m_payload;
				m_audioAssets = payload.m_assets[ASSETS_KEY];
			}
			else
			{
				Debug.LogError($"Could not download assets list from GetAssets, using key: {ASSETS_KEY}");
			}

			PreloadAudioButtons();
		}

		private void OnVideoReady()
		{
			OrientationManager.Instance.SetOrientationToLandscapeOnly();
			m_isVideoLoaded = true;
			m_isPlaying = true;
			// The scrubber range and seek positions are both in milliseconds, which lets Update
			// copy GetProgress straight into the slider and OnHandleRelease pass the slider value
			// to SeekTo.
			m_scrubber.maxValue = m_mediaPlayerController.GetDuration();
			// Example: 125000 ms gives 125 s, which is 2 min with 5 s left over, shown as 02:05;
			// minutes above 99 print with three digits.
			int totalSeconds = m_mediaPlayerController.GetDuration() / 1000;
			int totalMinutes = totalSeconds / 60;
			totalSeconds -= totalMinutes * 60;
			m_lengthTime.text = totalMinutes.ToString("00") + ":" + totalSeconds.ToString("00");
			SetPlayPauseIcon(true);
			m_scrubber.interactable = true;
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoStart", m_analyticsKVP));
		}

		private void OnVideoEnd()
		{
			// Runs only on a real END state with a non-zero position, and isEnding blocks re-entry
			// during the shutdown.
			if (!isEnding && m_mediaPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END && m_mediaPlayerController.GetSeekPosition() != 0)
			{
				isEnding = true;
				Pause();
				m_mediaPlayerController.Stop();
				AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoComplete", m_analyticsKVP));
				// sendEvent true destroys the popup, and sendAnalytics false keeps @videoClose
				// from being logged after @videoComplete.
				OnBackButtonClicked(true, true, false);
				isEnding = false;
			}
		}

		private void OnBackButtonClicked(bool sendEvent = true, bool fromVideoEnd = false, bool sendAnalytics = false)
		{
			// @videoClose is logged only when asked for, not at video end, and only while the
			// scrubber is short of its maximum, meaning the video was left before it finished.
			if (sendAnalytics && fromVideoEnd == false && m_scrubber.value < m_scrubber.maxValue)
			{
				Pause();
				m_mediaPlayerController.Stop();
				AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoClose", m_analyticsKVP));
			}

			if (sendEvent)
			{
				Destroy(gameObject);
			}
		}

		private void OnHomeButtonClicked()
		{
			Pause();
			m_mediaPlayerController.Stop();
			OrientationManager.Instance.SetInitialOrientation();
			Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashHome"));
		}

		private void OnPlayPauseClicked()
		{
			// Clicks before OnVideoReady are ignored.
			if (!m_isVideoLoaded)
			{
				return;
			}
			if (!m_isPlaying)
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
			return m_mediaPlayerController.GetSeekPosition();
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

		private void OnHandlePointerDown()
		{
			m_isScrubbing = true;
			if (m_isPlaying)
			{
				Pause();
			}
		}

		private void OnHandleRelease()
		{
			m_isScrubbing = false;
			// The scrubber value is in milliseconds, so it is cast straight to the int position
			// that SeekTo takes. Playback resumes here even if the video was paused before the
			// drag.
			m_mediaPlayerController.SeekTo((int)m_scrubber.value);
			Play();
		}
		
		public void LoadVideo(string p_videoUrl, string p_videoTitle)
		{
			m_videoTitle = p_videoTitle;
			if (!m_analyticsKVP.ContainsKey("videoName"))
			{
				m_analyticsKVP.Add("videoName", m_videoTitle);
			}
			else
			{
				m_analyticsKVP["videoName"] = m_videoTitle;
			}
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			m_mediaPlayerController.Load(p_videoUrl);
		}
		
		// Set the current time (dealing with millisecond out of seconds in a minute)
		private void SetTime(int time)
		{
			int totalSeconds = time / 1000;
			int totalMinutes = totalSeconds / 60;
			totalSeconds -= totalMinutes * 60;
			m_currentTime.text = totalMinutes.ToString("00") + ":" + totalSeconds.ToString("00");
		}

		// Set total video length "00:00"
		private void SetLengthTime(int time)
		{
			int totalSeconds = time / 1000;
			int totalMinutes = totalSeconds / 60;
			totalSeconds -= totalMinutes * 60;
			m_lengthTime.text = totalMinutes.ToString("00") + ":" + totalSeconds.ToString("00");
		}

		private void SetPlayPauseIcon(bool p_play)
		{
			// Only the alpha of each icon changes: true shows the pause icon and hides the play
			// icon, and false does the reverse.
			var pauseIconColor = m_pauseIcon.color;
			var playIconColor = m_playIcon.color;
			if (p_play)
			{
				pauseIconColor.a = 1;
				playIconColor.a = 0;
			}
			else
			{
				pauseIconColor.a = 0;
				playIconColor.a = 1;
			}
			m_pauseIcon.color = pauseIconColor;
			m_playIcon.color = playIconColor;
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
			// Polls each frame until neither mouse button 0 nor any touch is down, then releases
			// the handle once; if the scrubber stops being interactable first, the loop ends
			// without a release.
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
		#endregion
		
		public void HandleSC(NativeBackButtonPressedSC command)
		{
			// Logs @videoClose and stops playback when the video is unfinished, but passes
			// sendEvent false, so the popup is not destroyed on this path.
			OnBackButtonClicked( false, false, true);
		}
	}
}
