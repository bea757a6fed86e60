/*
 * Runs an end-of-activity reward panel in Unity. A static factory loads a prefab, parents it and
 * applies canvas sorting. It then fetches per-language audio paths from a web service before it
 * hands the instance to the caller. Show(tmData, ...) fills the counters and sets which buttons
 * are visible. A chain of coroutines then plays the GAF movie clip, fades and scales buttons with
 * DOTween, runs the falling-ticket sequence and counts the total up. The shared m_awardingTickets
 * flag locks the slide-out tab while tickets are counted, and m_animationStopped lets Continue or
 * More cut the chain short.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GAF.Core;
using GAFInternal.Core;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using System;
using TMPro;
using System.Globalization;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;


namespace CYDAVIK.Core.V1.TicketMachine
{
	public class TicketMachine : PopInMenu
	{
			// CUSTOM SPRITE MORE BUTTONS
			[SerializeField]
			private TicketMachineMoreButtonIconSet m_MoreButtonIcons;
		
		#region EVENTS
		/// <summary>
		/// Callback handed to Create; OnLoadFinish calls it only after audio setup has either
		/// succeeded or failed.
		/// </summary>
		public delegate void OnTMCreateFinish(TicketMachine tm);
		public delegate void TicketMachineDelegate ();
		public delegate void ButtonClicked();

		/// <summary>
		/// Init is raised only from Initialize, and OnLoadFinish calls that only when the loaded
		/// prefab had no TicketMachine component.
		/// </summary>
		public event TicketMachineDelegate	TicketMachineInitEvent;
		public event TicketMachineDelegate	TicketMachineDestroyEvent;
		/// <summary>
		/// Awake subscribes Show and Hide to these two events, so raising them slides the panel in
		/// or out.
		/// </summary>
		public event ButtonClicked			TabOpened;
		public event ButtonClicked			TabClosed;
		public event ButtonClicked			PlayAgain;
		public event ButtonClicked			Favorite;
		public event ButtonClicked			Continue;

		void RaiseEvent_TicketMachineInit()
		{
			if (TicketMachineInitEvent != null)
				TicketMachineInitEvent();
		}

		void RaiseEvent_TicketMachineDestroy()
		{
			if (TicketMachineDestroyEvent != null)
				TicketMachineDestroyEvent();
		}

		void RaiseEvent_Continue()
		{
			if (Continue != null)
				Continue();
		}

		void RaiseEvent_Favorite()
		{
			if (Favorite != null)
				Favorite();
		}

		/// <summary>
		/// Local subscribers run first; the Show mode message is then sent whether or not any
		/// subscriber is attached.
		/// </summary>
		void RaiseEvent_TabOpened()
		{
			if (TabOpened != null)
				TabOpened();

			Transmitter.instance.Send(new TicketMachineShowModeChangedSC(TicketMachineShowModeChangedSC.ShowModeEnum.Show));
		}

		/// <summary>
		/// Mirrors RaiseEvent_TabOpened with the Hide mode; OnDestroy also calls it, so destruction
		/// broadcasts a Hide.
		/// </summary>
		void RaiseEvent_TabClosed()
		{
			if (TabClosed != null)
				TabClosed();

			Transmitter.instance.Send(new TicketMachineShowModeChangedSC(TicketMachineShowModeChangedSC.ShowModeEnum.Hide));
		}

		void RaiseEvent_PlayAgain()
		{
			if (PlayAgain != null)
				PlayAgain();
		}
		#endregion

		#region VARIABLES

		/// <summary>
		/// Prefixed to each audio asset key to form the unique id that is passed to the audio
		/// controller when a sound is preloaded or played.
		/// </summary>
		private const string UNIQUE_ID_PREPEND = "ticketmachine_";
		/// <summary>
		/// One string serves as the resource path, the name given to the instance, and the name
		/// that Create and Find search for.
		/// </summary>
		private const string PREFAB_NAME = "TicketMachine";
		private const string CONTAINER_NAME = "TicketMachine";
        private const string TICKET_PREFAB_NAME = "Ticket";
        private const string TICKETS_CONTAINER = "TicketsContainer";
		private const int TICKETS_EARNED_TEXT_SIZE = 30;
		private const int TICKETS_EARNED_NUM_SIZE = 38;
		private const float TWEEN_IN_DURATION = 0.5f;
		private const float TWEEN_OUT_DURATION = 0.5f;

		/// <summary>
		/// The frame constants below are counted in .gaf frames and divided by FPS to get seconds,
		/// e.g. BUTTONS_APPEARANCE_DELAY gives 22 / 25 = 0.88 s.
		/// </summary>
		private const float FPS = 25f;

		// This is the time based on the frame animation in the .gaf in which
		// the buttons should start to gradually appear
		private const float BUTTONS_APPEARANCE_DELAY = 22f;
		// This is how much time it should take for the buttons to fully appear
		private const float BUTTONS_APPEARANCE_TIME = 8f;

		// This is the time based on the frame animation in the .gaf in which
		// the Continue button should start to gradually appear
		private const float CONTINUE_BTN_APPEARANCE_DELAY = 19f;
		// How much time it takes for the Continue button to grow to its maximum size
		private const float CONTINUE_BTN_GROW = 8f;
		// How much time it takes for the Continue button to settle to its normal size
		// This is counted after the button grows to its maximum size
		private const float CONTINUE_BTN_SETTLING = 3f;

		// How much time it takes for the PlayAgain button to grow to its maximum size
		private const float PLAY_AGAIN_BTN_GROW = 5f;
		// How much time it takes for the PlayAgain button to settle to its normal size
		// This is counted after the button grows to its maximum size
		private const float PLAY_AGAIN_BTN_SETTLING = 2f;

		// This is the time based on the frame animation in the .gaf in which
		// the ticket text should start to gradually appear
		private const float TICKETS_TEXT_APPEARANCE_DELAY = 20f;
		// This is how much time it should take for the ticket text to fully appear
		private const float TICKETS_TEXT_APPEARANCE_TIME = 11f;

		// This is the time based on the frame animation in the .gaf in which
		// the avatar should start to gradually appear
		private const float AVATAR_APPEARANCE_DELAY = 9f;
		// This is how much time it takes for the slider which covers the avatar to pop-in
		// or to pop out from view in average
		private const float AVATAR_POPUP_TIME = 5f;

		// The time in seconds after which the first ticket number will start to appear
        // Time is counted since the frame animation in the .gaf starts to playback
		private const float FIRST_NUMBER_APPEARANCE_DELAY = 5f;

		// The mean time in seconds in which the rest of the ticket numbers will appear
		// after the first ticket number appeared
		private const float MEAN_NUMBERS_APPEARANCE_INTERVAL = 10f;

		// The time in seconds after which the player will be awarded with extra tickets accoring
		// to the completion of the activity
		private const float EARNED_TICKETS_DELAY = 5f;

		// The delay in seconds between change of each earned ticket
		private const float DELAY_BETWEEN_NUMBERS = 0.08f;

		// How much the buttons blow up into the sides while they appear or disapper
		private const float BUTTON_DISTORTION_X = 1.15f;

		// The maximum number of tickets which are awarded justified to the
        // separate in-animation tickets
        private const int MAX_NUM_OF_SEPARATE_TICKETS = 5;

        // The maximum number of animations which consist of the ticket fall animation
        private const int MAX_NUM_OF_TICKET_ANIMATIONS = 6;

        // Sound ids
        private const string m_ticketMachineWinSnd = "ticket_machine_mouse";
        /// <summary>
        /// These ids are looked up directly as m_audioMap keys, so they must equal the asset keys
        /// returned by the web service; PlaySound logs an error for any id that is missing.
        /// </summary>
        private const string m_ticketFiveTimesTodaySnd = "5timestoday";
        private const string m_ticketAnimation01Snd = "ticket_machine_01";
        private const string m_ticketAnimation02Snd = "ticket_machine_02";
        private const string m_ticketAnimation03Snd = "ticket_machine_03";
        private const string m_ticketAnimation04Snd = "ticket_machine_04";
        private const string m_ticketAnimation05Snd = "ticket_machine_05";
        private const string m_ticketAnimationMultiSnd = "ticket_machine_multi";


        /// <summary>
        /// Shown only through the isBlockingWindow setter while the tab is open; Show and Hide
        /// switch it off.
        /// </summary>
        [SerializeField]
        private GameObject m_touchBlock;

        [SerializeField]
        private TextMeshProUGUI m_earnedTicketsText;
        [SerializeField]
        private TextMeshProUGUI m_ticketsIconText;

        [SerializeField]
        private Button m_tab;
        [SerializeField]
		private Button m_playAgain;
        [SerializeField]
		private Button m_favorite;
        [SerializeField]
		private Button m_shopping;
        [SerializeField]
		private Button m_learningPath;
        [SerializeField]
		private Button m_morePuzzles;
        [SerializeField]
		private Button m_continue;

        [SerializeField]
		private Image m_chevron;

        [SerializeField]
		private GAFMovieClip m_gafMovieClip;

        [SerializeField]
		private SiteAreaMetatypeMap[] areaMap;

		// Ticket machine data
        [SerializeField]
		private TicketMachineData m_ticketMachineData;

		/// <summary>
		/// m_buttonsAttached makes Show() attach the button controllers once. m_animationStopped is
		/// never reset on this instance once set. m_awardingTickets makes TabClicked return early.
		/// </summary>
		private bool m_buttonsAttached		= false;
        private bool m_animationStopped		= false;
        private bool m_tabOpen				= false;
        private bool m_awardingTickets		= false;

        private FavoritesPopupModal m_favModal;
        /// <summary>
        /// Null until the audio callback or the failure handler builds it; PlaySound logs an error
        /// for every id while it is null.
        /// </summary>
        private Dictionary<string, SoundConfigParamObject> m_audioMap = null;

		// Text translation
		[SerializeField]
		private TextMeshProUGUI m_continueText;
		[SerializeField]
		private TextMeshProUGUI m_favoriteText;
		[SerializeField]
		private TextMeshProUGUI m_moreText;
		[SerializeField]
		private Image m_moreImage;
		
		[SerializeField]
		private TextMeshProUGUI m_goShoppingText;
		[SerializeField]
		private TextMeshProUGUI m_learningPathText;
		[SerializeField]
		private TextMeshProUGUI m_playAgainText;

		private string m_audio_assets_key;
        /// <summary>
        /// Stored by InitializeAudio and invoked by whichever of the success or failure handlers
        /// runs.
        /// </summary>
        private Action OnAudioInitialized;

        private bool m_isBlockingWindow;
		#endregion

		#region PROPERTIES
		public TextMeshProUGUI ticketsText { get { return m_earnedTicketsText; } }
		public TextMeshProUGUI iconText { get { return m_ticketsIconText; } }
		
		public Button tab { get { return m_tab; } }
		public Button playAgain { get { return m_playAgain; } }
		public Button favorite { get {return m_favorite; } }
        public Button shopping { get { return m_shopping; } }
        public Button learningPath { get { return m_learningPath; } }
        public Button morePuzzles { get { return m_morePuzzles; } }
        public Button continueButton { get { return m_continue; } }
        public Image chevron { get { return m_chevron; } }

		public bool isTabOpen { get { return m_tabOpen; } }
		/// <summary>
		/// The public setter lets outside code lock or unlock the tab the same way the count-up
		/// does.
		/// </summary>
		public bool awardingTickets { get { return m_awardingTickets; } set { m_awardingTickets = value; } }

		public TicketMachineData ticketMachineData 
		{ 
			get { return m_ticketMachineData; } 
			set { m_ticketMachineData = value; }
		}

		/// <summary>
		/// Setting true shows the touch block only if the tab is already open; setting false leaves
		/// the block as it is, and only Show or Hide turn it off.
		/// </summary>
		public bool isBlockingWindow 
		{
			get { return m_isBlockingWindow; }
			set 
			{
				m_isBlockingWindow = value;
				if (m_isBlockingWindow && isTabOpen)
				{
					m_touchBlock.SetActive(m_isBlockingWindow);
				}
			}
		}
		#endregion

		#region CREATION / INITIALIZATION
		/// <summary>
		/// Any existing object with the prefab name is destroyed first, so Find resolves to the new
		/// instance. Loading is asynchronous, and onFinish runs after both the load and the audio
		/// fetch complete.
		/// </summary>
		public static void Create(Transform parent, OnTMCreateFinish onFinish, TicketMachineSettings settings)
		{
			GameObject ticketMachine = GameObject.Find(PREFAB_NAME); 
			if (ticketMachine != null) 
				GameObject.Destroy(ticketMachine);

			ResourceLoader loader = new ResourceLoader(PREFAB_NAME);
			loader.LoadResource
			((UnityEngine.Object resource) =>
			{
				OnLoadFinish(resource, parent, onFinish, settings);
			});
		}

		private static void OnLoadFinish(UnityEngine.Object resource, Transform parent, OnTMCreateFinish onFinish, TicketMachineSettings settings)
		{
			GameObject instance = Instantiate(resource) as GameObject;
			instance.name = PREFAB_NAME;
            instance.transform.SetParent(parent, false);

			// Adding the component when it is missing is the only path that calls Initialize,
			// which wires the button listeners and raises the init event.
			TicketMachine work = instance.GetComponent(typeof(TicketMachine)) as TicketMachine;
			if (work == null)
			{
				work = instance.AddComponent(typeof(TicketMachine)) as TicketMachine;
				work.Initialize();
			}
			
			// Sorting is applied before the audio fetch, so the caller receives an instance whose
			// canvas order is already set.
			work.ApplySettings(settings);

			work.InitializeAudio(() =>
			{
				onFinish(work);
			});
		}

        public static TicketMachine Find()
        {
            GameObject tmObj = GameObject.Find(PREFAB_NAME);
            TicketMachine work = null;
            if (tmObj != null)
            {
                work = tmObj.GetComponent<TicketMachine>();
            }
            return work;
        }

		/// <summary>
		/// Uses the Canvas on this object, or the nearest one above it, and copies the sorting
		/// values from settings. It also resets the blocking flag to false.
		/// </summary>
		public void ApplySettings(TicketMachineSettings settings)
		{
			Canvas canvas = GetComponent<Canvas>();

			if(canvas == null)
			{
				canvas = GetComponentInParent<Canvas>();
			}

			canvas.overrideSorting = settings.overrideSorting;
			canvas.sortingOrder = settings.sortingOrder;
			isBlockingWindow = false;
		}

        private void Awake()
        {
            // Set before base.Awake runs. The in and out directions chosen below decide which
            // override, InFromRight or OutToRight, moves the panel.
            m_isCloseButtonRequired = false;

            base.Awake();

            DOTween.Init();

            m_inDirection = Direction.IN_FROM_RIGHT;
            m_outDirection = Direction.OUT_TO_RIGHT;

            m_isInitialized = true;

			// Hooking these makes every tab toggle slide the panel, including the toggle that
			// opens it from ButtonsAnimation.
			TabOpened += Show;
			TabClosed += Hide;
		}

        #region AUDIO
        private void InitializeAudio(Action onInitialized)
        {
			// The stored user language code is converted to a language and then to an ISO code,
			// e.g. "en" gives the key "TicketMachine_en". The same key later indexes
			// payload.assetInfo.
			string language = LanguageConverter.ToIsoCode(LanguageConverter.ToLanguageFromCydavikCode(UserDataManager.instance.selectedUserLanguage));
			m_audio_assets_key = "TicketMachine_" + language;

			print(m_audio_assets_key);
            OnAudioInitialized = onInitialized;
			WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPathPayload>>(
				m_audio_assets_key, 
				OnAudioInitializedCallback,
				OnGetAssetsFailed);
        }

		/// <summary>
		/// Leaves an empty map so that PlaySound only logs errors, and still invokes the completion
		/// callback so Create's onFinish runs without audio.
		/// </summary>
		protected void OnGetAssetsFailed()
		{
			Debug.LogError("Failed to get assets for TicketMachine");
			m_audioMap = new Dictionary<string, SoundConfigParamObject>();
			if (OnAudioInitialized != null)
					OnAudioInitialized();
		}

		/***
		 * Loads the audio into a MapList for use across the TicketMachine
		 * Uses the CDN URL
		 */
		private void OnAudioInitializedCallback(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
		{
            // The map is rebuilt from scratch on each callback, so it holds only the latest
            // payload.
            m_audioMap = new Dictionary<string, SoundConfigParamObject>();

			// Each entry maps a sound name, used as the map key and the name checked for rollover,
			// to a path relative to the CDN root.
			foreach(var kvp in payload.m_payload.assetInfo[m_audio_assets_key])
			{
                SoundConfigParamObject config = new SoundConfigParamObject();
                config.m_uniqueId = UNIQUE_ID_PREPEND + kvp.Key;

				Debug.Log("OnAudioInitializedCallback name, kvp.Key" + kvp.Key);

				// Rolllover assets are organized under the folder SFX_Ticket_Machine_Rollovers
				// and all of their asset keys have "rover_" prepended onto their audio file name (PX_UU_rover_OnClick.mp3).
				// Because of this a stripped-down version of the key is used, and paths are pasted together.

				if (IsRolloverAudio(kvp.Key))
				{
					Debug.Log ("OnAudioInitializedCallback name, IS AUDIOOO ROLLOVEERRR!");
					config.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				}
				else 
				{
					config.m_groupType = AudioGroupType.EFFECT_AUDIO;
				}

 				// Full clip URL is the CDN content root followed by the relative path from the
 				// payload.
 				config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + kvp.Value;
                
				// Each clip is registered under its plain key, without the prefix, and preloaded
				// straight away so that later PlaySound calls hit an already loaded clip.
				m_audioMap.Add(kvp.Key, config);
                UnityAudioPlayerController.instance.PreloadSound(config);
			}

			if (OnAudioInitialized != null)
                OnAudioInitialized();
		}

		/***
		 * Pass it the rollover audio asset key without the "rollover_" prepended
		 */
		private bool IsRolloverAudio(string key)
		{
			// Matching is exact and case-sensitive against this fixed list; any other key is
			// treated as an effect sound.
			string[] rolloverAudioKeys = 
			{
				"moreart",
				"goshopping",
				"addtofavorites",
				"continuenextactivity",
				"moregames",
				"morepuzzles",
				"playagain",
				"stayonlearningpath"
			};

			foreach (string k in rolloverAudioKeys)
			{
				if (k == key)
					return true;
			}

			return false;
		}

        /// <summary>
        /// soundId must be a map key. In the four listed markets, when master settings exist and
        /// audioTicketEffects is off, only rollover sounds play. Everywhere else, or with no
        /// settings, any sound found in the map plays.
        /// </summary>
        public void PlaySound(string soundId)
        {
			if (m_audioMap != null && m_audioMap.ContainsKey(soundId))
			{
				//handles markets without TM sfx - only plays rollover sfx
				if(
					MarketAndLanguage.GetMarketInfoString() == "CN" ||
		            MarketAndLanguage.GetMarketInfoString() == "US" ||
		            MarketAndLanguage.GetMarketInfoString() == "JP" ||
		            MarketAndLanguage.GetMarketInfoString() == "TW" )
		        {
		            if(UserDataManager.instance.CurrentMasterUserSettings != null && !UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects )
		            {
						// With a count of 1, Split returns the whole id as its only element, so
						// the rollover check runs on soundId as given. That matches the map keys,
						// which are stored without the prefix.
						string strippedSoundId = soundId.Split(new string[] { UNIQUE_ID_PREPEND }, 1, StringSplitOptions.RemoveEmptyEntries)[0];
						if(!string.IsNullOrEmpty(strippedSoundId))
						{
							if(!IsRolloverAudio(strippedSoundId))
							{
								return;
							}
						}
		            }
		        }

		        UnityAudioPlayerController.instance.PlaySound(m_audioMap[soundId]);
			}
			else
			{
				Debug.LogErrorFormat("can't find sound with soundId = {0}", soundId);
			}
        }
        #endregion

        /// <summary>
        /// Wires every button to its handler and hides Play Again and Continue until their pop-in
        /// animations show them.
        /// </summary>
        private void Initialize()
        {
            tab.onClick.AddListener(TabClicked);
            playAgain.onClick.AddListener(PlayAgainButtonClicked);
            shopping.onClick.AddListener(ShoppingButtonClicked);
            learningPath.onClick.AddListener(LearningPathButtonClicked);
            morePuzzles.onClick.AddListener(MorePuzzlesButtonClicked);
            continueButton.onClick.AddListener(ContinueButtonClicked);
            favorite.onClick.AddListener(FavoriteButtonClicked);

            m_playAgain.gameObject.SetActive(false);
            m_continue.gameObject.SetActive(false);

			RaiseEvent_TicketMachineInit();
		}
        
        // ' icon ' parameter = sprites for the learning path button
        //=======================================================================================================
        public void Show(TicketMachineData tmData, Sprite icon = null, Vector2? ticketDestination = null)
        
        {

			
            // The data is kept on the instance because the coroutines and the click analytics read
            // it later. An empty moreType hides the More button for this showing.
            m_ticketMachineData = tmData;
			if(!string.IsNullOrEmpty(m_ticketMachineData.moreType)){
				m_morePuzzles.gameObject.SetActive(true);
				m_moreText.text = tmData.moreText;

				// force auto-update of TextToTranslate_TicketMachine_ToggleAreas
				TextToTranslate_TicketMachine translationComp = m_moreText.GetComponent<TextToTranslate_TicketMachine>();
				// The More text is set at run time, so its translation component is told to
				// refresh its key and translate again.
				if(translationComp != null){ translationComp.RefreshDumpKeyAndTranslate();}
			
				// CUSTOM SPRITE FOR MORE BUTTON 
				m_moreImage.sprite = m_MoreButtonIcons.GetSprite(tmData.moreImage);
			}else{
				m_morePuzzles.gameObject.SetActive(false);
			}
			

            // Uses the smaller text size until ShowFallingTickets switches to the number size.
            ticketsText.fontSize = TICKETS_EARNED_TEXT_SIZE;
            ticketsText.text = tmData.numberOfTickets.ToString();
            iconText.text = string.Empty;

			int totalCount = m_ticketMachineData.totalNumOfTickets;
			// A total of zero is treated as unset and replaced by the user's stored points when
			// present. The fallback is kept in the data, so the count-up in ShowTicketNumbers
			// reaches the same total.
			if(totalCount == 0)
			{
				if(UserDataManager.instance.GetCurrentUser().m_points.HasValue)
				{
					totalCount = UserDataManager.instance.GetCurrentUser().m_points.Value;
					m_ticketMachineData.totalNumOfTickets = totalCount;
				}
			}

			// Shows the total before this award, so the count-up ends on the full total. E.g. a
			// total of 1234 with 4 new tickets shows "1,230" in an en-US culture.
			m_earnedTicketsText.text = (totalCount - m_ticketMachineData.numberOfTickets).ToString("N0", CultureInfo.CurrentCulture);

			if (icon != null)
			{
				learningPath.image.sprite = icon;
			}

            m_playAgain.gameObject.SetActive(false);
            m_continue.gameObject.SetActive(false);

            // Play Again and Continue are hidden again here so their scale tweens start from a
            // hidden state on each showing.
            favorite.gameObject.SetActive(tmData.hasFavoritesButton);

            // BeforeShow is sent before the coroutine starts; the Show mode follows when
            // ButtonsAnimation toggles the tab open.
            Transmitter.instance.Send(new TicketMachineShowModeChangedSC(TicketMachineShowModeChangedSC.ShowModeEnum.BeforeShow));
            StartCoroutine(ButtonsAnimation(tmData));
        }
		//=======================================================================================================
		//end of show function 


        IEnumerator ButtonsAnimation(TicketMachineData tmData)
        {
            // The fades and scale-ups below are scheduled as delayed tweens, so they all start
            // together and line up with the clip's frames.
            m_gafMovieClip.setAnimationWrapMode(GAFWrapMode.Once);
            m_gafMovieClip.settings.playAutomatically = true;

            Button[] buttons = new Button[] { m_favorite, m_shopping, m_learningPath, m_morePuzzles };
            int arrLen = buttons.Length;
            for (int i = 0; i < arrLen; i++)
            {
                ShowButton(buttons[i]);
            }

            ShowContinueButton();
            ShowAvatar();
			
			// The tab is toggled before m_awardingTickets is set, because TabClicked returns
			// without toggling while that flag is true.
			TabClicked();

			m_awardingTickets = true;

            SendTicketMachineBaseAnalytics(tmData.numberOfTickets);

            // Skips the clip when Continue or More has already stopped this instance.
            if (!m_animationStopped)
            {
                // Animate buttons appearance
                List<string> sequenceIDs = m_gafMovieClip.asset.getSequenceIDs(m_gafMovieClip.timelineID);
                // Plays the first sequence of the timeline here; ShowFallingTickets later picks a
                // sequence by ticket count.
                m_gafMovieClip.setSequence(sequenceIDs[0]);

                PlaySound(m_ticketMachineWinSnd);

                // Zero tickets plays the five-times sound only when the activity was completed and
                // that sound is not suppressed. Counts 1 to 5 each have their own sound, and 6 or
                // more share the multi sound.
                switch(tmData.numberOfTickets)
				{
					case 0:
						if (tmData.activityCompleted && !tmData.doNotPlayFiveTimeAudio)
						{
							PlaySound(m_ticketFiveTimesTodaySnd);
						}
						break;

					case 1:
						PlaySound(m_ticketAnimation01Snd);
						break;

					case 2:	
						PlaySound(m_ticketAnimation02Snd);
						break;

					case 3:
						PlaySound(m_ticketAnimation03Snd);
						break;

					case 4:
						PlaySound(m_ticketAnimation04Snd);
						break;

					case 5:
						PlaySound(m_ticketAnimation05Snd);
						break;

					default:
						PlaySound(m_ticketAnimationMultiSnd);
						break;
				}
	
                // The flag is checked again after the wait because Continue or More can be pressed
                // while the intro clip plays.
                yield return new WaitForSeconds(m_gafMovieClip.duration());

                // Show very final animation of tickets falling off
	            if (!m_animationStopped)
	            { 
		            StartCoroutine(ShowFallingTickets(tmData.numberOfTickets));
		        }
            }
            yield return null;
        }

        void SendTicketMachineBaseAnalytics(int ticketsReceived)
        {
        }

        /// <summary>
        /// Negative counts skip everything. The sequence index is capped at 6, so 9 tickets plays
        /// sequence 6, and the timeline needs at least seven sequences. Above five tickets the icon
        /// counter jumps straight to the final number.
        /// </summary>
        IEnumerator ShowFallingTickets(int ticketsReceived)
        {
            if(ticketsReceived >= 0)
            {
                int animationNum = ticketsReceived;

                if(animationNum > TicketMachine.MAX_NUM_OF_TICKET_ANIMATIONS)
				{
                    animationNum = TicketMachine.MAX_NUM_OF_TICKET_ANIMATIONS;
				}

	            List<string> sequenceIDs = m_gafMovieClip.asset.getSequenceIDs(m_gafMovieClip.timelineID);
                m_gafMovieClip.setSequence(sequenceIDs[animationNum]);

                // The duration is read after the sequence is set, so it is the length of the
                // falling-ticket sequence.
                float clipLength = m_gafMovieClip.duration();

                m_gafMovieClip.play();

                float delay = 0.2f;
                yield return new WaitForSeconds(delay);

	            if (!m_animationStopped)
	            { 
					ticketsText.fontSize = TICKETS_EARNED_NUM_SIZE;

					int ticketSteps = ticketsReceived;
					if(ticketsReceived > MAX_NUM_OF_SEPARATE_TICKETS)
					{
						ticketSteps = 1;
					}

					StartCoroutine(ShowTicketsCounter(ticketSteps, ticketsReceived));

                    // Resumes half a second before the clip ends, e.g. a 4 s clip waits 4 - 0.2 -
                    // 0.5 = 3.3 s.
                    yield return new WaitForSeconds(clipLength - delay - 0.5f);

					if (!m_ticketMachineData.hidePlayAgainButton) {
						ShowPlayAgainButton ();
					}

		            // The total count-up starts last; its end clears m_awardingTickets and unlocks
		            // the tab.
		            StartCoroutine(ShowTicketNumbers(ticketsReceived));
		        }
            }
            yield return null;
        }
        
        /// <summary>
        /// When steps equal the count, the icon shows 0 through n inclusive, 0.4 s apart. E.g. 3
        /// tickets shows 0, 1, 2, 3 over 1.6 s after the first 0.2 s. Otherwise it shows the count
        /// at once.
        /// </summary>
        IEnumerator ShowTicketsCounter(int ticketSteps, int ticketsReceived)
        {
	            yield return new WaitForSeconds(0.2f);
                float delay = 0.4f;
	            Boolean lessThanSixTickets = (ticketSteps == ticketsReceived);
                if(lessThanSixTickets){
                    for(int i = 0; i <= ticketSteps; i++)
                    {
						m_ticketsIconText.text = i.ToString();
						yield return new WaitForSeconds(delay);
                    }
                 } else {
                    m_ticketsIconText.text = ticketsReceived.ToString();
                }

                yield break;
        }

        /// <summary>
        /// Counts from the total minus the award up to the total inclusive, 0.08 s per value. E.g.
        /// a total of 120 with 3 tickets shows 117 to 120 in about 0.32 s, and 1000 tickets take
        /// about 80 s. The tab stays locked until the loop ends.
        /// </summary>
        IEnumerator ShowTicketNumbers(int ticketsReceived)
		{
            int startFrom = m_ticketMachineData.totalNumOfTickets - ticketsReceived;

			// how fast the points are added
			for(int i = startFrom; i <= m_ticketMachineData.totalNumOfTickets; i++)
			{
				m_earnedTicketsText.text = i.ToString("N0", CultureInfo.CurrentCulture);
				yield return new WaitForSeconds(TicketMachine.DELAY_BETWEEN_NUMBERS);				
			}

			m_awardingTickets = false;


            yield return null;
        }

        void ShowAvatar()
        {
        }

        void ShowButton(Button btn)
        {
            // Only the first text child of each button is faded, found also on a button hidden for this
            // activity (the More button without a more type).
            TextMeshProUGUI txt = btn.GetComponentsInChildren<TextMeshProUGUI>(true)[0];
            // Without the includeInactive argument this collects only active images, while the
            // text lookup above also finds inactive children.
            Image[] buttonImgs = btn.GetComponentsInChildren<Image>();

            // 8 / 25 = 0.32 s to fade in, starting after 22 / 25 = 0.88 s.
            float showTime = BUTTONS_APPEARANCE_TIME / FPS;
            float delay = BUTTONS_APPEARANCE_DELAY / FPS;

            // Button text always has one Image component and stays on top of it
            Color endColor = txt.color;
            Color startColor = endColor;
            startColor.a = 0;
            txt.color = startColor;
            // The end alpha is forced to 1, whatever alpha the element had in the prefab.
            endColor.a = 1;
            txt.DOColor(endColor, showTime).SetDelay (delay);

            for(int i = 0; i < buttonImgs.Length; i++)
            {
                Image currImg = buttonImgs [i];

                startColor = currImg.color;
                endColor = startColor;
                startColor.a = 0;
                currImg.color = startColor;
                endColor.a = 1;
                currImg.DOColor (endColor, showTime).SetDelay (delay);
            }
        }

        void ShowContinueButton()
        {
            m_continue.gameObject.SetActive(true);

            // The resting scale is captured before zeroing, so the settle tween returns to it. The
            // width overshoots by 1.15 first.
            Vector3 startScale = m_continue.transform.localScale;
            Vector3 endScale = startScale;
            endScale.x *= (BUTTON_DISTORTION_X);

            m_continue.transform.localScale = Vector3.zero;
            RectTransform rectTransf = m_continue.GetComponent<RectTransform>();
            // Grows for 8 / 25 = 0.32 s after 19 / 25 = 0.76 s, then settles back over 3 / 25 =
            // 0.12 s.
            rectTransf.DOScale(endScale, CONTINUE_BTN_GROW / FPS).SetDelay(CONTINUE_BTN_APPEARANCE_DELAY / FPS).OnComplete(() =>
            {
                rectTransf.DOScale(startScale, CONTINUE_BTN_SETTLING / FPS);
            });

            Color endColor = m_earnedTicketsText.color;
            Color startColor = endColor;
            startColor.a = 0;
            m_earnedTicketsText.color = startColor;
            endColor.a = 1;
            // The earned-tickets text fades in over 11 / 25 = 0.44 s, starting 20 / 25 = 0.8 s in.
            m_earnedTicketsText.DOColor(endColor, TICKETS_TEXT_APPEARANCE_TIME / FPS).SetDelay(TICKETS_TEXT_APPEARANCE_DELAY / FPS);
        }

        void ShowPlayAgainButton()
        {
			m_playAgain.gameObject.SetActive(true);

            Vector3 startScale = m_playAgain.transform.localScale;
            Vector3 endScale = startScale;
            endScale.x *= (BUTTON_DISTORTION_X);

            m_playAgain.transform.localScale = Vector3.zero;
            RectTransform rectTransf = m_playAgain.GetComponent<RectTransform>();
            // Grows with no delay over 5 / 25 = 0.2 s, then settles back to its resting scale in
            // DELAY_BETWEEN_NUMBERS, 0.08 s.
            rectTransf.DOScale(endScale, PLAY_AGAIN_BTN_GROW / FPS).OnComplete(() =>
            { 
                rectTransf.DOScale(startScale, DELAY_BETWEEN_NUMBERS);
            });
        }

        /// <summary>
        /// Ignored while tickets are being awarded. Each accepted call flips the tab state, raises
        /// the matching event, and mirrors the chevron by negating its x scale, so the chevron
        /// tracks the state only while every toggle passes through here.
        /// </summary>
        public void TabClicked()
        {
            if (awardingTickets)
            {
                return;
            }

            string analytics = string.Empty;

            if (isTabOpen)
            {
                analytics = "native ticket machine:collapse";
                m_tabOpen = false;
                RaiseEvent_TabClosed();
            }
            else
            {
                analytics =  "native ticket machine:expand";
                m_tabOpen = true;
                RaiseEvent_TabOpened();
            }
            CallAnalytics(analytics);
            
            Vector3 localScale = chevron.transform.localScale;
            localScale.x *= -1;
            chevron.transform.localScale = localScale;
        }

        /// <summary>
        /// Subscribers are notified before the analytics string is built from the current activity
        /// type and content id.
        /// </summary>
        public void PlayAgainButtonClicked()
        {
            RaiseEvent_PlayAgain();

            CallAnalytics(string.Format("native ticket machine:play again:native {0}:native {1}", 
				m_ticketMachineData.activityType, m_ticketMachineData.currentCid));
        }

        public void FavoriteButtonClicked()
        {
            CallAnalytics(string.Format("native ticket machine:play again:native {0}:native {1}", 
				m_ticketMachineData.activityType, m_ticketMachineData.currentCid));
        }

        public void ShoppingButtonClicked()
        {
            CallAnalytics ("native ticket machine:native go shopping");
        }

        public void LearningPathButtonClicked()
        {
            CallAnalytics ("native ticket machine:native learning path");
        }

        public void MorePuzzlesButtonClicked()
        {
            CallAnalytics(string.Format("native ticket machine:more {0}", 
				m_ticketMachineData.activityType));
            StopAnimation();
        }

        public void ContinueButtonClicked()
        {
            RaiseEvent_Continue();

            CallAnalytics("native ticket machine:native continue");
            StopAnimation();
        }

        /// <summary>
        /// The first call freezes the clip on its current frame and clears the awarding flag, so
        /// the TabClicked that follows is not blocked. Every call toggles the tab, so calling it
        /// with the tab open closes it.
        /// </summary>
        void StopAnimation()
        {
            if (!m_animationStopped)
            {
                m_animationStopped = true;
                m_gafMovieClip.gotoAndStop(m_gafMovieClip.internalFrameNumber);
                m_awardingTickets = false;
            }
            TabClicked();
        }

        void AttachButtonControllers()
		{
			m_buttonsAttached = true;
			// GetComponentInChildren without includeInactive skips inactive objects, so these
			// controllers must be on active objects when Show() first runs.
			AttachButtonController(gameObject.GetComponentInChildren<ContinueButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<FavoritesButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<LearningPathButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<MoreButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<ShoppingButtonController>());
            // Play Again is inactive until ShowPlayAgainButton runs, so its lookup includes
            // inactive children.
            AttachButtonController(gameObject.GetComponentInChildren<PlayAgainButtonController>(true));
		}

		void AttachButtonController<T>(T btnController)
		{
			// Lookups that found nothing, or controllers that are not
			// TicketMachineButtonController, are skipped silently.
			var controller = btnController as TicketMachineButtonController;
			if(controller != null)
			{
				controller.AttachToTM(this);
			}
		}

		/// <summary>
		/// Controllers are attached on the first slide-in, and the touch block is cleared before
		/// the base class animates.
		/// </summary>
		public override void Show()
		{
            if(!m_buttonsAttached)
            {
                AttachButtonControllers ();
            }
			m_touchBlock.SetActive(false);
            base.Show();
		}

		public override void Hide()
		{
			m_touchBlock.SetActive(false);
            base.Hide();
		}

        protected override void InFromRight()
        {
            base.InFromRight();

            RectTransform tm_window = GetComponent<RectTransform>();
            
            // On 19:9 screens the panel stops 100 units left of its anchor; otherwise at 0, over
            // 0.5 s.
            Vector2 pos = Core.V1.Settings.QualityManager.GetAspect() == AspectRatio.WIDE_19_9? 
                new Vector2(-100.0f, 0.0f) : new Vector2(0.0f, 0.0f);

            tm_window.DOAnchorPos(pos, TWEEN_IN_DURATION);
        }

        protected override void OutToRight()
        {
            base.OutToRight();

            RectTransform tm_window = GetComponent<RectTransform>();
            
            // Subtracting 100 on 19:9 keeps the travel equal to the panel width. E.g. a 400-wide
            // panel moves from -100 to 300, the same 400 as from 0 to 400.
            float offset = Core.V1.Settings.QualityManager.GetAspect() == AspectRatio.WIDE_19_9? 
                (tm_window.rect.width - 100f) : tm_window.rect.width;
            
            Vector2 pos = new Vector2(offset, 0.0f);
            
            tm_window.DOAnchorPos(pos, TWEEN_OUT_DURATION);
        }
        void OnDestroy()
        {
            // The tab handlers are unhooked and the textures released before the closing and
            // destroy events are raised.
            m_audioMap = null;
            m_tabOpen = false;
            TabOpened -= Show;
            TabClosed -= Hide;
            DestroySprites ();
			m_gafMovieClip.asset.dropLoadedTexturesReferences ();
			RaiseEvent_TabClosed();
			RaiseEvent_TicketMachineDestroy();
		}

        private void DestroySprites()
        {
            // For each SpriteRenderer below this object, destroys and unloads the main texture of
            // its shared material, then clears the material and sprite references.
            SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer> ();

            for(int i = 0; i < sprites.Length; i++)
            {
                Destroy(sprites[i].sharedMaterial.mainTexture);
                Resources.UnloadAsset(sprites[i].sharedMaterial.mainTexture);
                
                sprites [i].sharedMaterial = null;
                sprites[i].sprite = null;
            }
        }

        void CallAnalytics(string contextValue)
        {

        }
		#endregion
	}
}
