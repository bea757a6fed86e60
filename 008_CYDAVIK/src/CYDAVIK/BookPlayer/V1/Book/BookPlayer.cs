using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Glossary.V1.Core;
using CYDAVIK.Glossary.V1.JSON;
using CYDAVIK.Glossary.V1.Payload;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// Book player.
	/// </summary>A book player.
	public class BookPlayer : MonoBehaviour
	{
        /// <summary>
        /// Page flip enabled
        /// </summary>
        public static bool PageFlipEnabled = true;
        
        /// <summary>
        /// The root name.
        /// </summary>
        const string ROOT_NAME = "RootContainer_Bookplayer";

		/// <summary>
		/// The name of the instance.
		/// </summary>
		const string INSTANCE_NAME = "BookContainer";

		/// <summary>
		/// The name of the prefab.
		/// </summary>
		public const string PREFAB_NAME = "bookcontainer_prefab_bookplayer";

		/// <summary>
		/// The name of the background instance.
		/// </summary>
		const string BACKGROUND_INSTANCE_NAME = "Background";

		/// <summary>
		/// The name of the background prefab.
		/// </summary>
		public const string BACKGROUND_PREFAB_NAME = "background_prefab_bookplayer";

		/// <summary>
		/// Identifier for the m-.
		/// </summary>
		public static string m_CID;

		/// <summary>
		/// The book root container.
		/// </summary>
		[HideInInspector] static GameObject m_bookRootContainer;

		/// <summary>
		/// The book background.
		/// </summary>
		[HideInInspector] public static GameObject m_bookBackground;

		/// <summary>
		/// Information describing the m-book.
		/// </summary>
		[HideInInspector] public JsonBook m_bookData;

		/// <summary>
		/// The m-main user interface.
		/// </summary>
		[HideInInspector] public UIMainManager m_mainUI;

        /// <summary>
        /// The m-audio player gameobject.
        /// </summary>
        [HideInInspector] public GameObject m_audioPlayerGO;

		/// <summary>
		/// The m-audio player.
		/// </summary>
		[HideInInspector] public BookplayerAudioPlayer m_audioPlayer;

        /// <summary>
        /// The m-page flip animator.
        /// </summary>
        [HideInInspector] public PageFlipAnimator m_PageFlipAnimator;

		/// <summary>
		/// The m-highlight player.
		/// </summary>
		[HideInInspector] HighlightPlayer m_highlightPlayer;

		/// <summary>
		/// Manager for the m-animation.
		/// </summary>
		[HideInInspector] AnimationManager m_animationManager;

		/// <summary>
		/// True if m-audio is playing before open glossary.
		/// </summary>
		bool m_audioIsPlayingBeforeOpenGlossary = false;
		
		/// <summary>
		/// The m-failed callback.
		/// </summary>
		OnLoadFailed m_failedCallback;
		
		/// <summary>
		/// The m-close callback.
		/// </summary>
		OnCloseBook m_closeCallback;

		/// <summary>
		/// The payload.
		/// </summary>
		BookPayload m_payload;

		/// <summary>
		/// The m-glossary payload.
		/// </summary>
		GetGlossaryInfoPayload m_glossaryPayload;

		/// <summary>
		/// The m-activity API handler.
		/// </summary>
		ActivityApiHandler m_activityApiHandler;

		/// <summary>
		/// The m-page input.
		/// </summary>
		PageInput m_pageInput;

		/// <summary>
		/// Delegate for on load success
		/// </summary>
		/// <remarks>25/2/2017</remarks>
		public delegate void OnLoadSuccess();
		
		/// <summary>
		/// Delegate for on load failed
		/// </summary>
		/// <remarks>25/2/2017</remarks>
		public delegate void OnLoadFailed (Exception e);
		
		/// <summary>
		/// Delegate for on close book
		/// </summary>
		/// <remarks>25/2/2017</remarks>
		public delegate void OnCloseBook();

		/// <summary>
		/// Creates this object.
		/// </summary>
		public static void Create (string p_CID, OnLoadSuccess p_success, OnLoadFailed p_failed, OnCloseBook p_callback)
		{
			// Tells the host shell to switch its panel off before the book takes over the screen.
			ChangeShellPanelSC command = new ChangeShellPanelSC (false);
			Transmitter.instance.Send (command);

			// All scene setup runs inside the spinner callback, so nothing below happens until the
			// spinner has loaded.
			BookContentManager.instance.LoadSpinner(() => {
				// The root container is static and reused across books; it is only rebuilt after
				// OnDestroy or HandleException has destroyed it.
				if (m_bookRootContainer == null)
				{
					m_bookRootContainer = new GameObject ();
					m_bookRootContainer.name = ROOT_NAME;
					// Parents to the object named "Canvas"; if no such object exists,
					// GameObject.Find returns null and this line throws.
					m_bookRootContainer.transform.SetParent (GameObject.Find ("Canvas").transform, false);

					// Stretches the root to fill the whole canvas: anchors at 0 and 1 with zero
					// offsets give a full-parent rect.
					RectTransform rectTransform = m_bookRootContainer.AddComponent<RectTransform> ();
					rectTransform.anchorMin = new Vector2 (0f, 0f);
					rectTransform.anchorMax = new Vector2 (1f, 1f);
					rectTransform.offsetMin = new Vector2 (0f, 0f);
					rectTransform.offsetMax = new Vector2 (0f, 0f);
				}

				// Keeps the screen awake during playback, because a read-along can run for minutes
				// without any touch input.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				BookContentManager.instance.LoadUIBundles (delegate {
					
					// The background is created before the book, so the book is drawn above it as
					// the later sibling.
					m_bookBackground = Instantiate (UIMainManager.m_uiPrefabs.m_uiBookPlayerBackground) as GameObject;
					m_bookBackground.transform.SetParent (m_bookRootContainer.transform, false);

					GameObject book = Instantiate (UIMainManager.m_uiPrefabs.m_uiBookPlayer) as GameObject;
					book.name = INSTANCE_NAME;
					book.transform.SetParent (m_bookRootContainer.transform, false);

					// The prefab may already carry a BookPlayer; one is added only when it does
					// not, so Initialize always has a component to run on.
					BookPlayer li = book.GetComponent<BookPlayer> ();
					if (li == null)
					{
						li = book.AddComponent<BookPlayer> ();
					}
					li.Initialize (p_CID, p_success, p_failed, p_callback);

				});
			});
		}
		
		/// <summary>
		/// Initialize book player
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="p_CID">Content ID</param>
		/// <param name="p_success">Delegate for on success function</param>
		/// <param name="p_failed">Delegate for on failed function</param>
		/// <param name="p_callback">Delegate for on close function</param>
		void Initialize (string p_CID, OnLoadSuccess p_success, OnLoadFailed p_failed, OnCloseBook p_callback)
		{
			// Frees assets left over from an earlier book before the new one is loaded.
			Resources.UnloadUnusedAssets ();

			m_CID = p_CID;
			m_closeCallback = p_callback;
			m_failedCallback = p_failed;

			CYDAVIK.BookPlayer.V1.Utils.LoadingSpinner.Show ();

			// This is the shared navigation dictionary itself, not a copy, so the keys written
			// below stay visible to later readers such as EndActvityCompleted. With no scene loader a new one is used.
			Dictionary<string, string> parameters = SceneLoader.instance != null ? SceneLoader.instance.navigateParameters : new Dictionary<string, string> ();
			parameters ["cid"] = m_CID;
			parameters ["pageDetail"] = "native member::native activities:native book player";	

			m_activityApiHandler = new ActivityApiHandler ();
			m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<BookPayload>> (parameters, StartActvityCompleted);
		}

		/// <summary>
		/// Starts the actvity completed.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="response">Response.</param>
		void StartActvityCompleted (CYDAVIKWebServicesResponse<BookPayload> response)
		{
			try
			{
				// Any missing field in the payload throws here and is routed to HandleException,
				// which closes the book.
				m_payload = response.m_payload;
				UnityAnalyticsHandler.LogActivityStart (response.m_payload.engine_info.activity_info.id, response.m_payload.game_result_id, response.m_payload.engine_info.activity_info.type, null);

				if (m_payload.engine_info.content_info.has_glossary_info)
				{
					Dictionary<string, string> glossaryParameters = new Dictionary<string, string> ();
					// Builds a JSON-style array argument; the CID is inserted unquoted and the
					// platform string is quoted, e.g. a CID of 5 gives [5,"platform" ].
					glossaryParameters.Add ("arguments", "[" + m_CID + ",\"" + BookUtils.GetPlatformForAPI () + "\" ]");

					WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetGlossaryInfoPayload>> (
						"activity_get_glossary_info", 
						glossaryParameters, 
						delegate (CYDAVIKWebServicesResponse<GetGlossaryInfoPayload> glossResp)
						{
							if (glossResp != null && glossResp.m_success)
							{
								m_glossaryPayload = glossResp.m_payload;
                                
								BookContentManager.instance.LoadGlossaryUIBundles (delegate
								{
									StartToLoadBookBundle ();
								});
							}
							else
							{
								// On a failed or empty glossary response the flag is cleared, so
								// later steps treat the book as having no glossary and hide its
								// button.
								m_payload.engine_info.content_info.has_glossary_info = false;
								
								StartToLoadBookBundle ();
							}
						}, 
						delegate
						{
							// A request error takes the same path: the glossary is dropped and the
							// book still loads.
							m_payload.engine_info.content_info.has_glossary_info = false;
							
							StartToLoadBookBundle ();
						}
					); 
				}
				else
				{
					StartToLoadBookBundle ();
				}
			}
			catch (Exception e)
			{
				HandleException (e);
			}
		}

		/// <summary>
		/// Starts to load with bundle.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		void StartToLoadBookBundle()
		{
			try
			{
				Resources.UnloadUnusedAssets ();
				// DOTween is initialized here, before the bundle loads, so page animations have
				// tweening ready when they are created.
				DOTween.Init (false, true, LogBehaviour.ErrorsOnly);
				BookContentManager.instance.LoadBundle (m_CID, OnPackagedLoaded);
			}
			catch (Exception e)
			{
				HandleException (e);
			}
		}


		void OnPackagedLoaded()
		{
			Debug.Log ("OnPackagedLoaded");
			try
			{
				if (m_payload.engine_info.content_info.has_glossary_info) 
				{
					// The glossary bundle is loaded only when the payload carries bundle info;
					// otherwise the book JSON is requested straight away.
					if (m_glossaryPayload != null && m_glossaryPayload.unity_bundle_info != null)
					{
						BookContentManager.instance.LoadGlossaryBundle (m_CID, delegate 
						{
							BookContentManager.instance.GetBookJson(m_payload, OnLoadedBookJson);
						});
					}
					else
					{
						BookContentManager.instance.GetBookJson(m_payload, OnLoadedBookJson);
					}
				}
				else
				{
					BookContentManager.instance.GetBookJson(m_payload, OnLoadedBookJson);
				}
			}
			catch (Exception e)
			{
				HandleException (e);
			}
		}

		/// <summary>
		/// On loaded book json.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="p_data">The data.</param>
		void OnLoadedBookJson (JsonBook p_data)
		{
			// This callback has no try/catch, so a failure while building the player here does not
			// reach HandleException.
			m_bookData = p_data;

            m_audioPlayerGO = new GameObject();
            m_audioPlayerGO.AddComponent<BookplayerAudioPlayer>();
            m_audioPlayerGO.name = "AudioPlayer";
            m_audioPlayerGO.transform.SetParent(m_bookRootContainer.transform);
            m_audioPlayer = m_audioPlayerGO.GetComponent<BookplayerAudioPlayer>();
            m_audioPlayer.SetBookData(m_bookData);
            // The audio player needs the book data and track before the page flip animator is
            // created with it.
            m_audioPlayer.SetTrack(m_bookData.Snd);

			m_PageFlipAnimator = PageFlipAnimator.Create (m_bookData, m_audioPlayer);
            // The animator and the audio player each keep a reference to the other, so audio time
            // can drive page flips.
            m_audioPlayer.PageFlipAnimator = m_PageFlipAnimator;

            m_pageInput = m_PageFlipAnimator.GetComponent<PageInput>();

			m_highlightPlayer = HighlightPlayer.Create ();
			// The highlight player takes the page list, the highlight setting and the animator it
			// follows.
			m_highlightPlayer.Initialize (m_bookData.Pages, m_bookData.Highlight, m_PageFlipAnimator);

			InitializeMainUI ();
			
			if (m_payload != null && m_payload.engine_info != null && m_payload.engine_info.activity_info != null)
				UnityAnalyticsHandler.LogActivityLoaded ("LoadActivity", m_payload.engine_info.activity_info.type);
            }

        /// <summary>
        /// Starts the audio.
        /// </summary>
        private void StartAudio()
        {
			if (!m_pageInput.IsDragging () && m_mainUI.m_footer.m_audioSlider.CanUpdateSlider) {
				m_audioPlayer.Play ();
			}
        }

		/// <summary>
		/// Initializes the m-/ui.
		/// </summary>
		public void InitializeMainUI ()
		{
			m_animationManager = AnimationManager.Create();
			// The animation manager must exist before the cover controllers' InitAnimations and
			// before it is handed to the audio player.
			m_animationManager.Initialize (m_bookData.Book, m_bookData.Pages, m_PageFlipAnimator);
			m_PageFlipAnimator.animationManager = m_animationManager;

			m_PageFlipAnimator.m_FrontCoverController.InitAnimations ();
			m_PageFlipAnimator.m_BackCoverController.InitAnimations ();

			m_audioPlayer.HighlightPlayer = m_highlightPlayer;
			m_audioPlayer.AnimationManager = m_animationManager;
			
			m_audioPlayer.SetBookFinishedCallback (OnBookFinished);
			
			m_mainUI = UIMainManager.Create (m_audioPlayer);
			m_mainUI.m_footer.SetPlayClickCallback (OnPlayClick);
			m_mainUI.m_footer.SetGlossaryClickCallback (OnGlossaryClick);
			m_mainUI.m_footer.SetSlowerClickCallback (OnSlowerClick);
			m_mainUI.m_footer.SetPauseClickCallback (OnPauseClick);
            m_mainUI.m_footer.SetShowHideFooterCallback(m_PageFlipAnimator.GetComponent<BookResizer>().UpdatePageFlipSize);
			
			m_mainUI.m_footer.SetEndPageClickCallback (OnEndPageClick);
			m_mainUI.m_footer.m_settingsPanel.SetChangeColorCallback (OnColorChange);
			// Applies the book's highlight setting through the settings panel, so the UI state and
			// the highlight colour start out matching.
			m_mainUI.m_footer.m_settingsPanel.SimulateColorButtonClicked (m_bookData.Highlight);
            
			m_mainUI.m_footer.m_audioSlider.SetAudioPositionClickedCallback (OnAudioPositionChanged);

			// The audio player is initialized only after its highlight player, animation manager
			// and finish callback have been set.
			m_audioPlayer.Initialize ();
			m_audioPlayer.SetFooterUI (m_mainUI.m_footer);
			
			m_mainUI.m_backButton.SetBackClickedCallback (OnBackClicked);
            m_mainUI.m_repeatButton.SetReadAgainClickCallback (OnRepeatClicked);
			
			Debug.Log ("m_payload.payload.engine_info.content_info.has_glosarry_info = " + m_payload.engine_info.content_info.has_glossary_info);
			
			// Reads the flag that StartActvityCompleted may have cleared, so a glossary that
			// failed to load leads to the button being turned off.
			if (m_payload.engine_info.content_info.has_glossary_info)
			{
				UnityEngine.AssetBundle bundle = BookContentManager.instance.GlossaryBundle;
				JsonGlossary json = GlossaryManager.ParsePayloadToData (m_glossaryPayload);
				
				m_mainUI.m_footer.m_glossary = GlossaryManager.Create (bundle, json);
			}
			else
			{
				m_mainUI.m_footer.TurnOffGlossaryButton ();
			}

			m_PageFlipAnimator.SetHighlightPlayer (m_highlightPlayer);
			m_PageFlipAnimator.SetFooter (m_mainUI.m_footer);
			m_pageInput.SetUI (m_mainUI);
			
			// On low-end devices page flipping is turned off through the static flag, which stays
			// off for every later book in the session.
			if (BookContentManager.instance.IsLowEndDevice ())
			{
				PageFlipEnabled = false;
				m_pageInput.SetLowEnd ();
			}
		}

		/// <summary>
		/// Raises the application focus event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="focusStatus">If set to <c>true</c> focus status.</param>
		void OnApplicationFocus (bool focusStatus)
		{
			StartCoroutine (OnApplicationFocusCoroutine (focusStatus));
		}
		
		/// <summary>
		/// Raises the application focus coroutine.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <returns>The application focus coroutine.</returns>
		/// <param name="focusStatus">If set to <c>true</c> focus status.</param>
		IEnumerator OnApplicationFocusCoroutine (bool focusStatus)
		{
			// Waits one frame before pausing on focus loss; the UI null check covers focus events
			// that arrive before loading has finished.
			yield return null;
			if (focusStatus == false)
			{
				if (m_mainUI != null && m_mainUI.m_footer != null)
				{
					m_mainUI.m_footer.Pause ();
				}
			}
		}

		/// <summary>
		/// Raises the back clicked event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		void OnBackClicked ()
		{
			Debug.Log ("It should go back");
			NativeBackButtonPressedSC command = new NativeBackButtonPressedSC ();
			Transmitter.instance.Send (command);
		}

		/// <summary>
		/// Handles the SC.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="command">Command.</param>
		public void HandleSC (CYDAVIK.Core.Synapse.V1.PlayAgainSC command)
		{
			// Unloads both bundles before navigating back to BookPlayerMain, so the book loads
			// again from the start.
			BookContentManager.instance.UnloadBundle ();
            BookContentManager.instance.UnloadGlossaryBundle();

			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("cid", m_CID);

			NavigationEventRequestedSC NavSC = new NavigationEventRequestedSC ("BookPlayerMain", parameters, false);
            // Not stacking keeps a replay from adding another entry to the navigation history.
            NavSC.m_doNotStack = true;
			CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send (NavSC);
		}

		/// <summary>
		/// Handles the SC.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="command">Command.</param>
		public void HandleSC (NativeBackButtonPressedSC command)
		{
            UIMainManager.ClearUiPrefabs();
            GlossaryManager.ClearUiPrefabs();

			BookContentManager.instance.UnloadBundle ();
			BookContentManager.instance.UnloadGlossaryBundle ();
			BookContentManager.instance.UnloadAudio ();
		}

		/// <summary>
		/// Raises the pause click event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		void OnPauseClick ()
		{
            m_audioPlayer.Pause(userInput: true);
		}

		/// <summary>
		/// Raises the play click event.
		/// </summary>
		void OnPlayClick ()
		{
            // Counts as finished at 99.9% or more of the track; in that case playback, the
            // finished flag and the pages are reset to the start before playing.
            if (m_audioPlayer.GetRelativePosition() >= 0.999f)
            {
                m_audioPlayer.OnFinishedAudio("0");
                m_audioPlayer.m_bookIsFinished = false;
                m_audioPlayer.SetMusicPosition(0f);
                m_PageFlipAnimator.UpdateTime(0f, false);
            }
			m_PageFlipAnimator.StopAllNonDefaultAnimations ();
			m_audioPlayer.Play ();
		}

		/// <summary>
		/// Raises the repeat clicked event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
        [ContextMenu("Repeat")]
        public void OnRepeatClicked()
		{
			// Restarts from the audio time where the current flip begins, and turns it into a
			// fraction of the original track length; for example, 30 s into a 120 s track gives
			// 0.25.
			float newAudioTime = BookUtils.GetAudioTimeByCurrentFlip (m_bookData, m_PageFlipAnimator.CurrentFlip, m_audioPlayer.GetLenght ());
			float relativePosition = newAudioTime / m_audioPlayer.m_originalAudioTotalTime;

            m_audioPlayer.setAudioTime(newAudioTime);
			m_audioPlayer.SetRelativePosition (relativePosition);
			m_audioPlayer.SetMusicPosition (relativePosition);
            
			m_mainUI.m_footer.m_audioSlider.UpdateTime(newAudioTime);
			m_PageFlipAnimator.UpdateTime (newAudioTime, false);
			m_highlightPlayer.HideHighlights();
			// While paused, animations are seeked directly, because no playback update will move
			// them.
			if (m_audioPlayer.isPlaying == false && m_animationManager != null) {
				m_animationManager.UpdateTime(newAudioTime, true);
			}
		}

		/// <summary>
		/// Raises the audio position changed event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="value">Value.</param>
		void OnAudioPositionChanged (float value)
		{
			// Seeking is ignored during a page flip or an audio switch, so the animator and the
			// audio do not get out of step.
			if (m_PageFlipAnimator.m_isFlipping || m_audioPlayer.ChangingAudio)
			{
				return;
			}
			// A seek past the downloaded part is clamped to 0.1 below the download progress (never
			// below 0), and the slider is moved back to match; for example, 0.8 against progress
			// 0.5 becomes 0.4.
			if (m_audioPlayer.CurrentAudioInfo != null && value > m_audioPlayer.CurrentAudioInfo.DownloadedProgress) {
				value = Math.Max(0, m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f);
				m_mainUI.m_footer.m_audioSlider.GetComponent<Slider>().value = value;
			}
			m_audioPlayer.SetMusicPosition (value);
			
			float currentAudioTime = m_audioPlayer.GetCurrentAudioTime ();
			if (m_audioPlayer.m_useSlowerAudio)
			{
				// With slower audio, the time is scaled back to the original timeline that pages
				// and highlights use; for example, 60 s of a 150 s slow track against a 100 s
				// original gives 40 s.
				currentAudioTime = m_audioPlayer.GetCurrentAudioTime () * (m_audioPlayer.m_originalAudioTotalTime / m_audioPlayer.m_slowerAudioTotalTime);
			}

			m_PageFlipAnimator.UpdateTime (currentAudioTime, false);
			
			if (m_audioPlayer.m_highlightEnabled)
			{
				m_highlightPlayer.UpdateHighlights (currentAudioTime);
			}
			if (m_audioPlayer.isPlaying == false && m_animationManager != null) {
				m_animationManager.UpdateTime(currentAudioTime, true);
			}
		}

		/// <summary>
		/// Raises the slower click event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		void OnSlowerClick (bool p_showUseSlowerAudio)
		{
			m_audioPlayer.SetSlowerAudio (p_showUseSlowerAudio);
		}

		/// <summary>
		/// Raises the glossary click event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		void OnGlossaryClick ()
		{
			if (m_mainUI.m_footer.m_settingsPanel.gameObject.activeSelf) 
			{
				m_mainUI.m_footer.HideSettingsPanel ();
			}

			if (m_mainUI.m_footer.m_glossary.gameObject.activeSelf == false)
			{
				// Remembers whether audio was playing, so closing the glossary resumes playback
				// only if it was playing before.
				m_audioIsPlayingBeforeOpenGlossary = m_audioPlayer.isPlaying;
				m_mainUI.m_footer.m_glossary.PlayShowAnimation ();
                m_audioPlayer.Pause(userInput: true);
			}
			else
			{
				m_mainUI.m_footer.m_glossary.PlayHideAnimation ();
				if (m_audioIsPlayingBeforeOpenGlossary) {
					m_audioPlayer.Play ();
				}
			}
		}

		/// <summary>
		/// Raises the color change event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="p_enabled">If set to <c>true</c> p enabled.</param>
		/// <param name="p_color">P color.</param>
		void OnColorChange (bool p_enabled, Color p_color)
		{
			if (p_enabled)
			{
				m_highlightPlayer.ChangeHighlightColor (p_color);
				m_audioPlayer.EnableHighlight ();
				
			} 
			else
			{
				m_audioPlayer.DisableHighlight ();
			}
			m_highlightPlayer.ChangeHighlightColor (p_color);

			// A quick play then pause while stopped past the first flip makes the player apply the
			// new highlight state without starting playback.
			if (!m_audioPlayer.isPlaying && m_PageFlipAnimator.CurrentFlip > 0) {
				m_audioPlayer.Play();
				m_audioPlayer.Pause(userInput: true);
			}

			m_PageFlipAnimator.UpdateHighlights();
		}

		/// <summary>
		/// Raises the pause after end page click event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="p_shouldPauseAfterPage">If set to <c>true</c> p should pause after page.</param>
		void OnEndPageClick (bool p_shouldPauseAfterPage)
		{
			m_PageFlipAnimator.m_shouldPauseAfterPageFinish = p_shouldPauseAfterPage;
		}

		/// <summary>
		/// Handles the exception.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="e">The Exception.</param>
		void HandleException (Exception e)
		{
			// Both callbacks must be set: a null delegate here throws before the root container is
			// destroyed.
			m_failedCallback (e);
			m_closeCallback ();
			
			Destroy (m_bookRootContainer);
		}

		/// <summary>
		/// Raises the book finished event.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		private void OnBookFinished()
		{
			// Falls back to an empty dictionary if there are no navigation parameters, so the end
			// request always has parameters to send.
			Dictionary<string, string> endParameter = SceneLoader.instance.navigateParameters;
			if (endParameter == null) {
				endParameter = new Dictionary<string,string>();
			}

			endParameter["page_info_value"] = "native member::native activities:native book player"; 
			m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_payload.game_result_id, endParameter, EndActvityCompleted);
		}

		/// <summary>
		/// Ends the actvity completed.
		/// </summary>
		/// <remarks>22/2/2017</remarks>
		/// <param name="response">Response.</param>
		void EndActvityCompleted (CYDAVIKWebServicesResponse<EndActivityPayload> response)
		{
			Debug.Log ("EndActvityCompleted, response = " + Newtonsoft.Json.JsonConvert.SerializeObject (response, Newtonsoft.Json.Formatting.Indented));
			string url = string.Empty;

			// Next-activity URL priority: an explicit continueTo, then the next CID in the block,
			// then the next member lesson activity.
			if (SceneLoader.instance.navigateParameters.ContainsKey ("continueTo") && !string.IsNullOrEmpty (SceneLoader.instance.navigateParameters ["continueTo"])) {
				url = SceneLoader.instance.navigateParameters ["continueTo"];
			} else if (response.m_payload.activityInfo != null && response.m_payload.activityInfo.ContainsKey (response.m_payload.nextCidInBlock)) {
				url = response.m_payload.activityInfo [response.m_payload.nextCidInBlock].m_url;
				// Carries the bid from this navigation onto the next URL when that URL does not
				// already have one.
				if (!url.Contains ("bid") && SceneLoader.instance.navigateParameters.ContainsKey ("bid")) {
					url = url + "&bid=" + SceneLoader.instance.navigateParameters ["bid"];
				}
			} else if (response.m_payload.nextMemberLessonActivityId != 0) {
				url = response.m_payload.activityInfo [response.m_payload.nextMemberLessonActivityId].m_url;
				UnityWebviewController.instance.m_Webview.SetCookie (WebServicesWrapper.instance.GetDomainWithKey (CYDAVIK.WebServices.V1.ServicesWrapperBase.DomainKey.SiteRootUrl), "member_lesson_id", SceneLoader.instance.navigateParameters ["member_lesson_id"], UnityWebviewController.m_primaryDomain);
			}

			string cid = "0";
			if (SceneLoader.instance.navigateParameters.ContainsKey ("cid")) {
				cid = SceneLoader.instance.navigateParameters ["cid"];
				// A CID list such as "12,34" is cut to its first entry "12"; int.Parse below
				// throws if what remains is not numeric.
				if (cid.Contains (",")) {
					cid = cid.Substring (0, cid.IndexOf (","));
				}
			}

			TicketMachineData data = new TicketMachineData ();
			data.numberOfTickets = response.m_payload.points;
			data.totalNumOfTickets = response.m_payload.total_points;
			data.continueImg = string.Empty;
			data.continueSound = string.Empty;
			data.continueUrl = url;
			data.currentCid = int.Parse (cid);
			data.activityType = response.m_payload.meta_type;
			data.moreImage = "books";
			data.moreSound = string.Empty;
			data.moreType = response.m_payload.meta_type;
			data.moreText = "More " + response.m_payload.meta_type;
			data.moreUrl = string.Empty;

			if (SceneLoader.instance.navigateParameters.ContainsKey ("zone")) {
				data.parameters = new Dictionary<string, string> () { { "zone", SceneLoader.instance.navigateParameters ["zone"] } };
			}
			
			StartCoroutine (InvokeTM (data));
		}

		IEnumerator InvokeTM(TicketMachineData ticketMachineData)
		{
			// Waits for the end of the frame before sending the ticket machine command.
			yield return new WaitForEndOfFrame ();

			TicketMachineDataSC tmCommand = new TicketMachineDataSC (ticketMachineData);
			Transmitter.instance.Send (tmCommand);

			yield return null;
		}
		
		void Awake ()
		{
			// The listeners added here are removed in OnDestroy; without that, the static
			// Transmitter would keep calling into a destroyed player.
			Transmitter.instance.AddListener<NativeBackButtonPressedSC> (HandleSC);
			Transmitter.instance.AddListener<PlayAgainSC> (HandleSC);
            CYDAVIK.Core.V1.Utils.TimeTracker.Start("LoadActivity");
		}

		/// <summary>
		/// Releases all resource used by the <see cref="CYDAVIK.BookPlayer.V1.Book.BookPlayer"/> object.
		/// </summary>
		/// <remarks>25/2/2017</remarks>
		void OnDestroy ()
		{
			Transmitter.instance.RemoveListener<NativeBackButtonPressedSC> (HandleSC);
			Transmitter.instance.RemoveListener<PlayAgainSC> (HandleSC);
            UIMainManager.ClearUiPrefabs();
            GlossaryManager.ClearUiPrefabs();
			// The static fields are set to null after Destroy, so the next Create builds a fresh
			// root container.
			Destroy (m_bookRootContainer);
			m_bookRootContainer = null;

			Destroy (m_bookBackground);
			m_bookBackground = null;
		}
	}
}
