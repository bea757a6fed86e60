/*
 * Runs one animal page in a Unity scene. It hides the shared background and wires the HUD buttons
 * found under fixed transform paths. It preloads narration and animal-sound clips, streams a
 * looping background video, and instantiates prefabs for a facts player and activity popups.
 * SetAnimalInfo, SetAudioMap and HandleParameters must have supplied the animal data, audio map
 * and prefab names before buttons are set up and before OnAllPendingContentInstantiated runs,
 * because both read them. Transmitter messages drive the rest: sound-load requests, activity-popup
 * requests, carousel moves and play-again. When the navigate parameters carry the activity key,
 * the page starts an activity on Awake, and when the facts player finishes it ends the activity
 * and passes points and a continue URL to the ticket machine.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Assets.V2;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Classroom.V1;
using Newtonsoft.Json;
using CYDAVIK.DalneTia.Popups;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.Pages.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using System.Linq;
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace CYDAVIK.DalneTia.AnimalPages
{
    /// <summary>
    /// One animal page, driven by DynamicBasePage callbacks and the message handlers registered in
    /// Awake.
    /// </summary>
    public class AnimalPage : DynamicBasePage
    {
        /// <summary>
        /// Navigate parameter whose presence marks the page as a tracked activity. Its value may be
        /// a comma-separated list; only the part before the first comma is parsed as the current
        /// cid when the activity ends.
        /// </summary>
        private const string ACTIVITY_KEY = "cid";
        /// <summary>
        /// Transform paths relative to this page, resolved with transform.Find. A path that does
        /// not exist makes Find return null.
        /// </summary>
        private const string POPUP_PLACEHOLDER = "Content/PopUpsPlaceholder";
        private const string FACTS_PLACEHOLDER = "Content/FactsPlayerPlaceholder";
        private const string MOVIE_PLACEHOLDER = "Content/BG_Placeholder/MovieTexture";
        private const string MOVIE_STATIC_IMAGE_PLACEHOLDER = "Content/BG_Placeholder/Thumbnail";
        private const string GLOW_OBJECT = "Glow";
        //Activities constants
        private const string ART_ACTIVITIES = "art_activities";
        /// <summary>
        /// These values serve two purposes. They are the exact child names of the activity buttons,
        /// and they are the m_activityType values carried by LoadActivityPopupSC. Removing the
        /// "_activities" suffix gives the analytics type, so "game_activities" becomes "game".
        /// </summary>
        private const string GAME_ACTIVITIES = "game_activities";
        private const string MUSIC_ACTIVITIES = "music_activities";
        private const string PUZZLE_ACTIVITIES = "puzzle_activities";
        private const string BOOK_ACTIVITIES = "book_activities";
        //Button names
        private const string ANIMATION_BUTTON = "AnimationButton";
        /// <summary>
        /// Matched exactly against child names in SetupPointerEventHandler. Map buttons are the
        /// exception: they are matched by the name containing "Map".
        /// </summary>
        private const string SOUND_BUTTON = "SoundButton";
        private const string FACTS_BUTTON = "FactsButton";
        private const string LEFT_CAROUSEL = "LeftCarouselButton";
        private const string RIGHT_CAROUSEL = "RightCarouselButton";
        private const string BACK_BUTTON = "BackButton";
        //Resources
        private const string AUDIO_PREFIX = "animal_pages_";
        /// <summary>
        /// Keys into m_audioAssets and suffixes of preloaded sound ids. A sound id is AUDIO_PREFIX
        /// + animal name + key, so animal "Lion" with key "sounds" gives "animal_pages_Lionsounds".
        /// </summary>
        private const string MAP_VO = "map";
        private const string SOUND_VO = "sounds";
        private const string ANIMATION_VO = "animation";

        /// <summary>
        /// Prefix and suffixes that HandleParameters combines into resource names for the popup and
        /// facts prefabs.
        /// </summary>
        private const string PREFAB_PREFIX = "PopUps/";
        private const string POPUP_PREFAB_NAME_SUFFIX = "PopupActivities";
        private const string FACTS_PREFAB_NAME_SUFFIX = "PopupFacts";
        /// <summary>
        /// Both names stay null until HandleParameters runs. LoadFactPlayer and the multi-activity
        /// popup path need them.
        /// </summary>
        private string m_popupPrefabName;
        private string m_factsPrefabName;

        private Transform m_popupPlaceholder;
        private Transform m_factsPlayerPlaceholder;
        /// <summary>
        /// Data of the animal currently shown. It is read by button setup, sound ids, facts,
        /// activities and the movie path.
        /// </summary>
        private AnimalInfo m_animalInfo;
        /// <summary>
        /// Ordered list of animal names that defines the carousel. ChangeAnimal looks up
        /// m_animalInfo.m_name in it and wraps at both ends.
        /// </summary>
        private List<string> m_animalList;
        private FactsPlayer m_factsPlayer;
        /// <summary>
        /// Replaced by the CDN content root in OnAllPendingContentInstantiated. It is prefixed to
        /// the relative movie and audio paths.
        /// </summary>
        private string m_contentURL = "https://www.learning-site.example";
        /// <summary>
        /// Activity group chosen by the last LoadActivityPopupSC. If the message names an unknown
        /// type, the previous selection is kept.
        /// </summary>
        private Dictionary<string, ActivityGroupInfo> m_activitiesToShow = new Dictionary<string, ActivityGroupInfo>();
        /// <summary>
        /// Each path is the parent of a set of HUD buttons and is handed to
        /// AddHandlerToAndRegisterButtons once per content instantiation.
        /// </summary>
        private readonly List<string> m_buttonParents = new List<string>
        {
            "Content/UIPanel/NavigationPanel/HUD/RightPanel",
            "Content/UIPanel/NavigationPanel/HUD/LeftPanel",
            "Content/UIPanel/NavigationPanel/HUD/CenterPanel/CarouselLeftPlaceholder/", 
            "Content/UIPanel/NavigationPanel/HUD/CenterPanel/CarouselRightPlaceholder/",
            "Content/UIPanel/BackButtonPlaceHolder/"
        };
        /// <summary>
        /// Maps a key to a clip path relative to m_contentURL. SetAudioMap replaces the whole
        /// dictionary, and SOUND_BUTTON setup adds the numbered keys "0", "1", and so on.
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        /// <summary>
        /// Full name of the child containing "Map". It doubles as an audio key and as the
        /// navigation target, and GetMapNameForAnalysis maps it to the analytics name.
        /// </summary>
        private string m_mapName = string.Empty;
        private string m_header = string.Empty;

        /// <summary>
        /// m_factsButton is the button object itself. m_soundsButton and m_watchButton hold each
        /// button's Glow child, which HighlightButton turns on and off.
        /// </summary>
        private GameObject m_factsButton;
        private GameObject m_soundsButton;
        private GameObject m_watchButton;
        private MediaPlayerCtrl m_moviePlayer;
        private string m_pageId;
        /// <summary>
        /// Movie path that is loaded or loading. The download is skipped when the new animal's path
        /// matches it.
        /// </summary>
        private string m_currentMovie = string.Empty;
        /// <summary>
        /// Tracks whether the animation button currently means pause or play. OnVideoReady sets it
        /// to true.
        /// </summary>
        private bool m_isAnimationPlaying = true;
        /// <summary>
        /// Index of the next animal sound to play. It cycles through m_soundList and is reset to 0
        /// by ResetPage.
        /// </summary>
        private int m_animalSoundIndex;
        /// <summary>
        /// Running video download coroutine. It is stopped before a new download starts and when
        /// the animal changes, so an old download cannot keep loading.
        /// </summary>
        private Coroutine m_movieCoroutine;

        private ActivityApiHandler m_activityApiHandler;
        /// <summary>
        /// Game id returned by the start-activity call. EndActivity sends it back.
        /// </summary>
        private long m_gameResultId;
        /// <summary>
        /// Activity type without the "_activities" suffix, for example "art". It is set when a
        /// popup is requested and used by CreateStringForActivityPopupButton.
        /// </summary>
        private string m_ActivityType = string.Empty;

        /// <summary>
        /// Shared background object, hidden while this page exists and re-shown in OnDestroy.
        /// </summary>
        private GameObject m_gameObjectToHide;
        /// <summary>
        /// Set by ChangeAnimal and cleared only by Initialize. While it is true, the back button is
        /// ignored.
        /// </summary>
        private bool m_isSwitching = false;

        protected override void Awake()
        {
            base.Awake();

            // Hide the Background while this Scene is Active.
            m_gameObjectToHide = BackgroundHandler.instance.gameObject;
            // The null check lets the page work without a background object.
            if (m_gameObjectToHide != null)
            {
                m_gameObjectToHide.SetActive(false);
            }

            // In activity mode the start call is made at once, so m_gameResultId can be filled in
            // before the facts player finishes.
            if (IsActivity())
            {
                m_activityApiHandler = new ActivityApiHandler();
                m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<StartActivityPayload>>(SceneLoader.instance.navigateParameters, OnStartActivityCallback);
            }
            

            // Each registration has a matching RemoveListener in OnDestroy with the same overload,
            // so the handlers do not outlive the page.
            Transmitter.instance.AddListener<DynamicPageLoadSoundSC>(HandleSC);
            Transmitter.instance.AddListener<LoadActivityPopupSC>(HandleSC);
            Transmitter.instance.AddListener<GoToPreviousAnimalPage>(HandleSC);
            Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
        }

        /// <summary>
        /// Play-again restarts the activity with the same navigate parameters. The new game id
        /// replaces m_gameResultId when the callback arrives, and the facts player then moves to
        /// its next item.
        /// </summary>
        public void HandleSC(PlayAgainSC command)
        {
            m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<StartActivityPayload>>(SceneLoader.instance.navigateParameters, OnStartActivityCallback);
            m_factsPlayer.PlayNext();
        }

        /// <summary>
        /// A null response or payload is logged and m_gameResultId is left as it was. An
        /// unsuccessful response with a payload still stores m_game after logging the error.
        /// </summary>
        private void OnStartActivityCallback(CYDAVIKWebServicesResponse<StartActivityPayload> response)
        {
            if (response == null || response.m_payload == null)
            {
                Debug.LogError("[AnimalPage]: empty start activity response");
                return;
            }
            if (response.m_success == false)
            {
                Debug.LogError("[AnimalPage]: " + response.m_payload.m_error);
            }
            m_gameResultId = response.m_payload.m_game;
        }

        /// <summary>
        /// True only when navigate parameters exist and contain the activity key. The key's value
        /// is not checked.
        /// </summary>
        public bool IsActivity()
        {
            return (SceneLoader.instance.navigateParameters != null && SceneLoader.instance.navigateParameters.ContainsKey(ACTIVITY_KEY));
        }

        /// <summary>
        /// Undoes Awake: it re-shows the background, unloads the movie and unregisters all four
        /// message handlers.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_gameObjectToHide != null)
            {
                m_gameObjectToHide.SetActive(true);
            }

            m_moviePlayer.UnLoad();

            Transmitter.instance.RemoveListener<DynamicPageLoadSoundSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadActivityPopupSC>(HandleSC);
            Transmitter.instance.RemoveListener<GoToPreviousAnimalPage>(HandleSC);
            Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
        }

        /// <summary>
        /// Prepares the page for a page id. The movie player stays inactive until
        /// OnAllPendingContentInstantiated and is placed as the first sibling so that later UI
        /// siblings draw over it. DoNotChange tells the player to leave the texture as it is when
        /// unloading.
        /// </summary>
        public void Initialize(string pageId)
        {
            m_isSwitching = false;
            m_pageId = pageId;
            m_moviePlayer = transform.Find(MOVIE_PLACEHOLDER).GetComponent<MediaPlayerCtrl>();
            m_moviePlayer.gameObject.SetActive(false);
            m_moviePlayer.transform.SetAsFirstSibling();
            m_moviePlayer.m_UnloadTextureType = MediaPlayerCtrl.UnloadTextureType.DoNotChange;
        }

        public string GetPageID()
        {
            return m_pageId;
        }

        public string GetMapName()
        {
            return m_mapName;
        }

        /// <summary>
        /// Runs once the dynamic content exists. It resolves the placeholders and buttons, then
        /// starts the video only if the movie path differs from the one already loaded. Last, it
        /// records the page for the webview.
        /// </summary>
        public override void OnAllPendingContentInstantiated()
        {
            m_moviePlayer.gameObject.SetActive(true);

            //Get Content URL
            m_contentURL = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);

            //Get reference to dynamic placeholders
            m_popupPlaceholder = transform.Find(POPUP_PLACEHOLDER);
            m_factsPlayerPlaceholder = transform.Find(FACTS_PLACEHOLDER);

            //Add handlers for all buttons
            foreach (string parent in m_buttonParents)
            {
                // Button setup for each child ends up in SetupPointerEventHandler, which needs
                // m_animalInfo and m_audioAssets to be set already.
                AddHandlerToAndRegisterButtons(parent);
            }

            // The player is looked up again here because the content has just been instantiated.
            // If it is missing, the method logs an error and returns before the video and cookie
            // steps.
            m_moviePlayer = transform.Find(MOVIE_PLACEHOLDER).GetComponent<MediaPlayerCtrl>();
            if (m_moviePlayer == null)
            {
                Debug.LogError("MoviePlayerCtrl component not found. Please attach to object: " + MOVIE_PLACEHOLDER);
                return;
            }
            else
			{
                m_moviePlayer.Stop();
            }

            // The player stays behind the static thumbnail until OnVideoReady confirms the same
            // page is still shown.
            m_moviePlayer.transform.SetAsFirstSibling();

            //Load video
            if (!m_currentMovie.Equals(m_animalInfo.m_moviePath))
            {
                // An empty movie path only logs a warning and leaves m_currentMovie unchanged.
                if (!string.IsNullOrEmpty(m_animalInfo.m_moviePath))
                {
                    m_currentMovie = m_animalInfo.m_moviePath;

                    // The movie path is relative; the CDN root is prepended to it.
                    var cdnURL = m_contentURL + m_animalInfo.m_moviePath;
                    // Any earlier download is stopped first, so only one video can load at a time.
                    if (m_movieCoroutine != null)
                    {
                        StopCoroutine(m_movieCoroutine);
                        m_movieCoroutine = null;
                    }

                    m_movieCoroutine = StartCoroutine(m_moviePlayer.DownloadStreamingVideoAndLoad(cdnURL));

                    //Show the static image until the video is ready to play
                    Texture2D texture = (Texture2D)transform.Find(MOVIE_STATIC_IMAGE_PLACEHOLDER).GetComponent<Image>().mainTexture;
                    // The thumbnail's texture is copied into the player's RawImage and into the
                    // player itself, so a still frame shows until the video is ready.
                    m_moviePlayer.GetComponent<RawImage>().texture = texture;
                    m_moviePlayer.SetTexture(texture);

                    // The page id is captured at this point. OnVideoReady compares it with the id
                    // current at ready time, and if the user has moved to another animal by then,
                    // the video is stopped instead of shown.
                    var current_pageId = m_pageId;

                    m_moviePlayer.OnReady = () =>
                    {
                        StartCoroutine(OnVideoReady(current_pageId));
                    };

                    // Replays the video when it ends, which makes the background animation loop.
                    m_moviePlayer.OnEnd = () =>
                    {
                        m_moviePlayer.Play();
                    };
                }
                else
				{
                    Debug.LogWarning("Video string is empty, can't play animal video");
                }
            }

            // The page URL is built from the map's analytics name and the page id. This means
            // m_mapName must already have been set by the map button setup.
            Transmitter.instance.Send(new SetWebviewCookieSC(GetPageURL()));
            // Stores the page id as the "lastactivityarea" cookie on the site root domain.
            UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "lastactivityarea",  GetPageID(), UnityWebviewController.m_primaryDomain);
        }

        /// <summary>
        /// Called for each registered button child. Names containing "Map" are handled first and
        /// never reach the switch. Activity buttons are destroyed only when their group is null; an
        /// empty group keeps the button.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (child.name.Contains("Map"))
            {
                m_mapName = child.name;
                // Requires an m_audioAssets entry keyed by the full map name. The dictionary
                // indexer in LoadAudioAsset throws if that key is absent.
                LoadAudioAsset(m_mapName);

                // Play Navigation VO
                pointerEventHandler.OnTapAction = OnMapButtonClicked;
                pointerEventHandler.OnHoldAction = OnMapButtonHold;
            }
            else
            {
                switch (child.name)
                {
                    //ACTIVITY BUTTONS
                    case ART_ACTIVITIES:
                        if (m_animalInfo.m_activities.m_artActivities == null)
                        {
                            Destroy(child);
                        }
                        break;
                    case BOOK_ACTIVITIES:
                        if (m_animalInfo.m_activities.m_bookActivities == null)
                        {
                            Destroy(child);
                        }
                        break;
                    case GAME_ACTIVITIES:
                        if (m_animalInfo.m_activities.m_gameActivities == null)
                        {
                            Destroy(child);
                        }
                        break;
                    case PUZZLE_ACTIVITIES:
                        if (m_animalInfo.m_activities.m_puzzleActivities == null)
                        {
                            Destroy(child);
                        }
                        break;
                    case MUSIC_ACTIVITIES:
                        if (m_animalInfo.m_activities.m_musicActivities == null)
                        {
                            Destroy(child);
                        }
                        break;

                    //PLAY BUTTONS
                    case ANIMATION_BUTTON:
                        // Keeps the Glow child rather than the button, so that highlighting shows
                        // whether the animation is playing.
                        m_watchButton = child.transform.Find(GLOW_OBJECT).gameObject;
                        LoadAudioAsset(ANIMATION_VO);
                        pointerEventHandler.OnTapAction = OnAnimationButtonClicked;
                        pointerEventHandler.OnHoldAction = OnAnimationButtonHold;
                        break;
                    case SOUND_BUTTON:
                        m_soundsButton = child.transform.Find(GLOW_OBJECT).gameObject;
                        LoadAudioAsset(SOUND_VO);
                        // Each animal sound is stored under a numbered key and preloaded with that
                        // key. With two sounds the keys are "0" and "1", and the ids are
                        // AUDIO_PREFIX + name + "0" and AUDIO_PREFIX + name + "1".
                        // OnSoundButtonClicked builds the same ids from m_animalSoundIndex.
                        int i = 0;
                        foreach (string sound in m_animalInfo.m_soundList)
                        {
                            m_audioAssets[i.ToString()] = sound;
                            // When an animal sound ends, the sound button's glow is turned off.
                            LoadAudioAsset(i.ToString(), OnAnimalSoundFinished);
                            i++;
                        }
                        pointerEventHandler.OnTapAction = OnSoundButtonClicked;
                        pointerEventHandler.OnHoldAction = OnSoundButtonHold;
                        break;
                    case FACTS_BUTTON:
                        // The facts player is loaded only when facts exist. The += keeps any tap
                        // action already on the handler and adds analytics and un-highlighting of
                        // the sound button.
                        if (m_animalInfo.m_facts.Length > 0)
                        {
                            pointerEventHandler.OnTapAction += () =>
                            {
                                SendAnalyticsButtonClick("animal fact");
                                HighlightButton(m_soundsButton, false);
                            };
                            m_factsButton = child;
                            LoadFactPlayer();
                        }
                        break;

                    //BACK AND CAROUSEL
                    case LEFT_CAROUSEL:
                        // Carousel taps log analytics, then change the animal. Right moves forward
                        // in m_animalList and left moves backward.
                        pointerEventHandler.OnTapAction = () => {
                            SendAnalyticsButtonClick("left arrow"); 
                            ChangeAnimal(false); };
                        break;
                    case RIGHT_CAROUSEL:
                        pointerEventHandler.OnTapAction = () => { 
                            SendAnalyticsButtonClick("right arrow"); 
                            ChangeAnimal(true); };
                        break;
                    case BACK_BUTTON:
                        pointerEventHandler.OnTapAction = OnBackButtonClicked;
                        break;
                }
            }
        }

        private void LoadFactPlayer()
        {
            // Asks BundleStorage for an instance of the facts prefab from built-in resources. The
            // result arrives in InitializeFactsPlayer.
            BundleStorage.instance.GetInstantiatedGameObject(m_factsPrefabName, InitializeFactsPlayer, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD, false);
        }

        /// <summary>
        /// On success, any previous facts player is destroyed and replaced by the new instance. The
        /// new player is then initialized with the animal data and the facts button.
        /// </summary>
        private void InitializeFactsPlayer(bool isSuccess, GameObject go, AssetBundleRequest request)
        {
            if (isSuccess)
            {
                // Passing false keeps the prefab's local layout inside the placeholder instead of
                // its world position.
                go.transform.SetParent(m_factsPlayerPlaceholder, false);
                if (m_factsPlayer != null)
                {
                    Destroy(m_factsPlayer.gameObject);
                }

                m_factsPlayer = go.GetComponent<FactsPlayer>();
                if (m_factsPlayer == null)
                {
                    Debug.LogError("FactsPlayer component missing. Please add FactsPlayer component to prefab " + m_factsPrefabName + " and assign references in inspector.");
                    return;
                }

                m_factsPlayer.Initialize(this, m_animalInfo, m_factsButton);
                // EndActivity is subscribed only in activity mode, so finishing the facts ends the
                // tracked activity.
                if (IsActivity())
                {
                    m_factsPlayer.OnFinishPlaying += EndActivity;
                }
            }
            else
            {
                Debug.LogError("Could not instantiate facts player prefab: " + m_factsPrefabName);
            }
        }

        /// <summary>
        /// Sends the stored game id with the navigate parameters. If no start response has stored
        /// an id, the default 0 is sent.
        /// </summary>
        private void EndActivity()
        {
            m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_gameResultId, SceneLoader.instance.navigateParameters, OnEndActivityCallback);
        }

        /// <summary>
        /// Picks the continue URL in priority order: an explicit non-empty "continueTo" parameter
        /// first, then the URL of the next cid in the block, then the next member-lesson activity.
        /// If none applies, the URL stays empty.
        /// </summary>
        private void OnEndActivityCallback(CYDAVIKWebServicesResponse<EndActivityPayload> apiResponse)
        {
            Debug.Log("GameController OnEndActivityRequestComplete: " + JsonConvert.SerializeObject(apiResponse));
            //if the api call returned, send the info to the Ticket Machine
            if (apiResponse != null)
            {
                string continueURL = string.Empty;

                if (SceneLoader.instance.navigateParameters.ContainsKey("continueTo") && !string.IsNullOrEmpty(SceneLoader.instance.navigateParameters["continueTo"]))
                {
                    continueURL = SceneLoader.instance.navigateParameters["continueTo"];
                }
                else if (apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextCidInBlock))
                {
                    continueURL = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;

                    // A "bid" parameter is appended when the URL lacks one. For example, a URL
                    // ending "cid=5" with bid "7" becomes one ending "cid=5&bid=7".
                    if (!continueURL.Contains("bid") && SceneLoader.instance.navigateParameters.ContainsKey("bid"))
                    {
                        continueURL += "&bid=" + SceneLoader.instance.navigateParameters["bid"];
                    }
                }
                else if (apiResponse.m_payload.nextMemberLessonActivityId != 0 && apiResponse.m_payload.activityInfo != null)
                {
                    // The member-lesson branch also sets the "member_lesson_id" cookie from the
                    // navigate parameters.
                    continueURL = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextMemberLessonActivityId].m_url;
                    UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "member_lesson_id", SceneLoader.instance.navigateParameters["member_lesson_id"], UnityWebviewController.m_primaryDomain);
                }

                // The cid is trimmed to its first entry, so "12,13" gives "12". Without the key, 0
                // is used. int.Parse throws if the value is not a number.
                string currentCid = "0";
                if (SceneLoader.instance.navigateParameters.ContainsKey(ACTIVITY_KEY))
                {
                    currentCid = SceneLoader.instance.navigateParameters[ACTIVITY_KEY];
                    if (currentCid.Contains(","))
                    {
                        currentCid = currentCid.Substring(0, currentCid.IndexOf(","));
                    }
                }


                // Points and totals come from the end-activity payload. The continue URL is chosen
                // above, and the "more" fields stay fixed.
                TicketMachineData ticketMachineData = new TicketMachineData
                {
                    numberOfTickets = apiResponse.m_payload.points,
                    totalNumOfTickets = apiResponse.m_payload.total_points,
                    continueImg = string.Empty,
                    continueSound = string.Empty,
                    continueUrl = continueURL,
                    currentCid = int.Parse(currentCid),
                    activityType = string.Empty,
                    moreImage = string.Empty,
                    moreSound = string.Empty,
                    moreText = "More",
                    moreType = string.Empty,
                    moreUrl = string.Empty
                };
                // Sending is deferred to a coroutine so that it happens after the current frame
                // has finished rendering.
                StartCoroutine(CallTicketMachine(ticketMachineData));
            }
        }

        IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
        {
            // Waits for the end of the frame before sending the ticket machine message.
            yield return new WaitForEndOfFrame();
            TicketMachineDataSC ticketMachineDataSC = new TicketMachineDataSC(ticketMachineData);
            Transmitter.instance.Send(ticketMachineDataSC);
            yield return null;
        }

        /// <summary>
        /// Called with the sound id when an animal sound finishes. The id is not used.
        /// </summary>
        private void OnAnimalSoundFinished(string id)
        {
            HighlightButton(m_soundsButton, false);
        }

        /// <summary>
        /// Tears down the current animal before asking for the neighbour. It stops the download,
        /// releases audio memory and freezes the last video frame on the thumbnail, then stops and
        /// unloads the player. It wraps the index and calls ResetPage with the new id.
        /// </summary>
        private void ChangeAnimal(bool isRightButtonClicked)
        {
            m_isSwitching = true;

            if (m_movieCoroutine != null)
            {
                StopCoroutine(m_movieCoroutine);
                m_movieCoroutine = null;
            }
            
            UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();
            
            // Only a playing or paused player has a frame worth keeping. Copying it to the static
            // image avoids a blank background during the switch.
            if (m_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING || m_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
            {
                Texture2D texture = m_moviePlayer.GetTexture();
                SetTexture(texture);
            }
            m_moviePlayer.Stop();
            m_moviePlayer.UnLoad();

            // The wrap works like this: with three animals, right from index 2 goes to 0, and left
            // from index 0 goes to 2.
            int index = m_animalList.FindIndex(animal => animal == m_animalInfo.m_name);

            if (isRightButtonClicked)
            {
                if (index == m_animalList.Count - 1)
                {
                    index = 0;
                } 
                else
                {
                    index++;
                }
                Debug.Log("Move to animal on the right");
            } 
            else
            {
                if (index == 0)
                {
                    index = m_animalList.Count - 1;
                }
                else
                {
                    index--;
                }
                Debug.Log("Move to animal on the left");
            }

            // m_pageId is updated before the reset. A pending OnVideoReady for the old animal then
            // sees a mismatch and hides its video.
            m_pageId = m_animalList[index];
            var parameters = new Dictionary<string, string>{
                { "id", m_animalList[index] }
            };

            ResetPage(parameters);
            // Clears the analytics-sent flag so the new animal page can report again.
            SetAnalyticsWasSent(false);
        }

        /// <summary>
        /// Logs the "&lt;zoo|farm&gt; nav" click, then requests navigation to the map button's own
        /// name.
        /// </summary>
        private void OnMapButtonClicked()
        {
            string pageNameForButton = GetMapNameForAnalysis();

            string eventName = string.Format("{0} nav", pageNameForButton);
            SendAnalyticsButtonClick(eventName);

            Transmitter.instance.Send(new NavigationEventRequestedSC(m_mapName));
        }

        /// <summary>
        /// Holding a button plays its narration after stopping other content audio. The id is built
        /// the same way LoadAudioAsset built it.
        /// </summary>
        private void OnMapButtonHold()
        {
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + m_mapName);
        }

        /// <summary>
        /// Toggles the video between paused and playing, but only when the player is in one of
        /// those two states. In any other state the tap only logs analytics. The glow then shows
        /// the new state.
        /// </summary>
        private void OnAnimationButtonClicked()
        {
            SendAnalyticsButtonClick(ANIMATION_VO);

            if (m_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING || m_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
            {
                if (m_isAnimationPlaying)
                {
                    m_moviePlayer.Pause();
                }
                else
                {
                    m_moviePlayer.Play();
                }

                m_isAnimationPlaying = !m_isAnimationPlaying;
                HighlightButton(m_watchButton, m_isAnimationPlaying);
            }
        }

        private void OnAnimationButtonHold()
        {
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + ANIMATION_VO);
        }

        /// <summary>
        /// Returns the movie to full volume. OnVideoReady lowers it to 0.1. The soundID parameter
        /// is not used.
        /// </summary>
        public void RestoreMediaPlayerVolume(string soundID=""){
            m_moviePlayer.SetVolume(1f);
        }

        /// <summary>
        /// Plays the next animal sound in turn and then advances the index with wrap-around. With
        /// three sounds, the taps play 0, 1, 2, 0 and so on. With no sounds, the index stays at 0.
        /// </summary>
        private void OnSoundButtonClicked()
        {
            Debug.Log("Play animal sound button clicked");
            SendAnalyticsButtonClick("animal sound");

            RestoreMediaPlayerVolume();
            
            //Play animal sound
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + m_animalSoundIndex.ToString());
            
            if (m_factsPlayer != null)
            {
                m_factsPlayer.FactFinishedPlaying();
            }
            HighlightButton(m_soundsButton, true);
            
            m_animalSoundIndex++;
            if (m_animalSoundIndex >= m_animalInfo.m_soundList.Length)
            {
                m_animalSoundIndex = 0;
            }
        }

        private void OnSoundButtonHold()
        {
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + SOUND_VO);
        }

        /// <summary>
        /// Ignored once a carousel switch has started; otherwise it forwards a native back-button
        /// message.
        /// </summary>
        private void OnBackButtonClicked()
        {
            if (m_isSwitching)
            {
                return;
            }
            
            SendAnalyticsButtonClick("return");
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// Preloads a clip on request and hides the loading indicator first. Unlike LoadAudioAsset,
        /// the unique id is the bare asset key without the prefix and animal name. An unknown key
        /// is only logged.
        /// </summary>
        public void HandleSC(DynamicPageLoadSoundSC command)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "MediaPlayerCtrl");

            if (m_audioAssets.ContainsKey(command.m_assetKey))
            {
                var config = new SoundConfigParamObject();

                config.m_pathToClip = m_contentURL + m_audioAssets[command.m_assetKey];
                config.m_tag = m_animalInfo.m_name;
                config.m_uniqueId = command.m_assetKey;
                config.m_isPlayOnAwake = false;
                config.m_groupType = AudioGroupType.CONTENT_AUDIO;
                UnityAudioPlayerController.instance.PreloadSound(config, null);
            }
            else
            {
                Debug.Log(command.m_assetKey + " key not found on m_audioMap");
            }
        }

        /// <summary>
        /// Clears per-animal state: the facts player, the sound index and content audio. It moves
        /// the movie behind the UI, asks for a memory release, and then sends the page-change
        /// message with the new id.
        /// </summary>
        public void ResetPage(Dictionary<string, string> parameters)
        {
            if (m_factsPlayer != null)
            {
                Destroy(m_factsPlayer.gameObject);
                m_factsPlayer = null;
            }

            m_animalSoundIndex = 0;
            m_moviePlayer.transform.SetAsFirstSibling();
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);

            Debug.LogWarning("--Release memory  sc false false false");
            Transmitter.instance.Send(new ReleaseMemorySC(false, false, false));

            Transmitter.instance.Send(new ChangeAnimalPageSC(parameters));
        }

        /// <summary>
        /// Selects the activity group and header for the pressed button type. With more than one
        /// activity it opens the popup prefab. With exactly one, it navigates directly to that
        /// activity's URL.
        /// </summary>
        public void HandleSC(LoadActivityPopupSC command)
        {
            //Check which button was pressed so right header and activities can be loaded
            switch(command.m_activityType)
            {
                case ART_ACTIVITIES:
                    m_activitiesToShow = m_animalInfo.m_activities.m_artActivities;
                    m_header = "Art Activities";
                    break;
                case BOOK_ACTIVITIES:
                    m_activitiesToShow = m_animalInfo.m_activities.m_bookActivities;
                    m_header = "Book Activities";
                    break;
                case GAME_ACTIVITIES:
                    m_activitiesToShow = m_animalInfo.m_activities.m_gameActivities;
                    m_header = "Game Activities";
                    break;
                case PUZZLE_ACTIVITIES:
                    m_activitiesToShow = m_animalInfo.m_activities.m_puzzleActivities;
                    m_header = "Puzzle Activities";
                    break;
                case MUSIC_ACTIVITIES:
                    m_activitiesToShow = m_animalInfo.m_activities.m_musicActivities;
                    m_header = "Music Activities";
                    break;
            }

            //if no activities, print warning, should not even show
            if (m_activitiesToShow == null || m_activitiesToShow.Count == 0)
            {
                Debug.LogWarning("No activities listed. Check why since button should not appear when there are no activities.");
                return;
            }

            //Send Analytics
            m_ActivityType = command.m_activityType.Replace("_activities", string.Empty);

            SendAnalyticsActivityPopup(m_ActivityType);
            
            // Only the multi-activity case needs m_popupPrefabName from HandleParameters.
            if (m_activitiesToShow.Count > 1)
			{
                BundleStorage.instance.GetInstantiatedGameObject(m_popupPrefabName, OnPopupLoaded, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD, false);
            }
            else
			{
                // The only entry in the dictionary, taken through its first key.
                ActivityGroupInfo activityPackage = m_activitiesToShow[m_activitiesToShow.Keys.ElementAt(0)];
                if (string.IsNullOrEmpty(activityPackage.m_url))
				{
                    Debug.LogError("Can't load activity without URL");
                    return;
                }

                // The shell panel is switched before navigating to the single activity's URL.
                Transmitter.instance.Send(new ChangeShellPanelSC(true));
                Transmitter.instance.Send(new NavigationEventRequestedSC(activityPackage.m_url));
            }
        }
        
        /// <summary>
        /// A left direction moves to the previous animal; any other direction moves to the next.
        /// </summary>
        public void HandleSC(GoToPreviousAnimalPage command)
        {
            ChangeAnimal(!command.m_isLeftDirection);
        }

        /// <summary>
        /// Parents the popup under its placeholder and fills it with the chosen activities and
        /// header. A failed load is not reported here.
        /// </summary>
        private void OnPopupLoaded(bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
        {
            if (isSuccess)
            {
                assetLoaded.transform.SetParent(m_popupPlaceholder, false);
                ActivitiesPopup activitiesPopup = assetLoaded.GetComponent<ActivitiesPopup>();
                if (activitiesPopup == null)
                {
                    Debug.LogError("AcitivitiesPopup component missing. Please add ActivitiesPopup component to prefab " + m_popupPrefabName + " and assign references in inspector.");
                    return;
                }

                activitiesPopup.Initialize(m_activitiesToShow, m_header);
            }
        }

		#region FlashSupport
        /// <summary>
        /// Waits 0.3 s, then checks whether the page id captured at load time is still current. If
        /// it is, the video moves in front, its glow turns on and the volume drops to 0.1 under the
        /// sounds. If not, the video is stopped and moved back behind the UI.
        /// </summary>
        IEnumerator OnVideoReady(string name) {
            yield return new WaitForSeconds(0.3f);
            Debug.LogError(m_pageId + " " + name);
            if(m_pageId == name) {
                m_moviePlayer.transform.SetAsLastSibling();
                HighlightButton(m_watchButton, true);
                m_isAnimationPlaying = true;

                m_moviePlayer.SetVolume(0.1f);

            }
            else{
                m_moviePlayer.Stop();
                m_moviePlayer.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Preloads a clip without playing it. The key must exist in m_audioAssets, and the unique
        /// id becomes AUDIO_PREFIX + animal name + key. The optional callback runs when the clip
        /// finishes.
        /// </summary>
        public void LoadAudioAsset(string key, Sound2D.SoundFinishedPlaying onFinishedPlayingCallback = null)
        {
            var config = new SoundConfigParamObject();

            config.m_pathToClip = m_contentURL + m_audioAssets[key];
            config.m_tag = m_animalInfo.m_name;
            config.m_uniqueId = AUDIO_PREFIX + m_animalInfo.m_name + key;
            config.m_isPlayOnAwake = false;
            config.m_groupType = AudioGroupType.CONTENT_AUDIO;
            config.m_finishedPlayingCallback = onFinishedPlayingCallback;
            UnityAudioPlayerController.instance.PreloadSound(config, null);
        }

        /// <summary>
        /// Sets the carousel order and the current animal. Both must be set before button setup or
        /// a carousel move.
        /// </summary>
        public void SetAnimalInfo(List<string> enumerator, AnimalInfo data)
        {
            m_animalList = enumerator;
            m_animalInfo = data;
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, so the numbered sound keys added during button
        /// setup are written into it.
        /// </summary>
        public void SetAudioMap(Dictionary<string, string> map)
        {
            m_audioAssets = map;
        }

        public void SetBundleName(string name){ }

        /// <summary>
        /// Highlighting means activating or deactivating the given object, usually a Glow child.
        /// Null is ignored.
        /// </summary>
        public void HighlightButton(GameObject go, bool highlight)
		{
            if (go != null)
			{
                go.SetActive(highlight);
            }
        }
        #endregion

        #region Analytics
        /// <summary>
        /// Requires the "page_style" and "animal_name" parameters; the dictionary indexer throws if
        /// either is missing.
        /// </summary>
        public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
        {
            base.HandleParameters(dynamic_parameters);

            var type = dynamic_parameters["page_style"];
            var animalName = dynamic_parameters["animal_name"];

            m_popupPrefabName = PREFAB_PREFIX + type + POPUP_PREFAB_NAME_SUFFIX; //e.g. PopUps/CommonAnimalPageSmallPopupActivities
            m_factsPrefabName = PREFAB_PREFIX + type + FACTS_PREFAB_NAME_SUFFIX + animalName; //e.g. PopUps/CommonAnimalPageSmallPopupFactsAardvark
        }

        /// <summary>
        /// With map "ZooMap", page "lion" and button "return", the event id is "native zoo:native
        /// lion:native return".
        /// </summary>
        private void SendAnalyticsButtonClick(string szButtonType)
        {
            string pageName = GetMapNameForAnalysis();
            string szSoundId = string.Format("native {0}:native {1}:native {2}", pageName, m_pageId, szButtonType);
            AnalyticsReceiver.instance.LogClickEvent(szSoundId);
        }

        /// <summary>
        /// With map "FarmMap", page "cow" and type "book", the event name is "farm:cow:bookPop".
        /// </summary>
        private void SendAnalyticsActivityPopup(string inActiviyType)
        {
            string pageName = GetMapNameForAnalysis();
            string szMouseId = m_pageId;
            
            string szEventName = string.Format("{0}:{1}:{2}Pop", pageName, szMouseId, inActiviyType);
            var customAnalytics = new CustomAnalyticsEvent(szEventName);
            AnalyticsReceiver.instance.LogEvent(customAnalytics);
        }

        /// <summary>
        /// Only "ZooMap" and "FarmMap" are recognized. Any other name logs an error and returns an
        /// empty string, which then leaves an empty segment in analytics ids and the page URL.
        /// </summary>
        public string GetMapNameForAnalysis()
        {
            switch (m_mapName)
            {
                case "ZooMap":
                    return "zoo";
                case "FarmMap":
                    return "farm";
                default:
                    Debug.LogError("No mappage setting for m_page.GetMapName() = " + m_mapName);
                    break;
            }

            return string.Empty;
        }

        #region Activity Popup
        /// <summary>
        /// With zoo, page "lion", type "art" and action "close", the result is "native zoo:native
        /// lion:native art pop:native close".
        /// </summary>
        public string CreateStringForActivityPopupButton(string szAction)
        {
            string pageName = GetMapNameForAnalysis();
            string szMouseId = m_pageId;

            string szActivityType = m_ActivityType;
            return string.Format("native {0}:native {1}:native {2} pop:native {3}", pageName, szMouseId, szActivityType, szAction);
        }
        #endregion
        #endregion

        /// <summary>
        /// Joins a fixed prefix, the map's analytics name and the page id with slashes, so zoo and
        /// "lion" end in "/zoo/lion".
        /// </summary>
        private string GetPageURL()
        {
            var builder = new StringBuilder();

            builder.Append("/html5/abc/");
            builder.Append(GetMapNameForAnalysis());
            builder.Append("/");
            builder.Append(m_pageId);

            var url = builder.ToString();
            Debug.Log("[AnimalPage] URL: " + url);

            return url;
        }

        /// <summary>
        /// Shows a texture in the thumbnail Image as a sprite covering the whole texture, with its
        /// pivot at the bottom-left. A null texture or a missing Image leaves the thumbnail
        /// unchanged.
        /// </summary>
        public void SetTexture(Texture2D texture)
        {
            Image uiImage = transform.Find(MOVIE_STATIC_IMAGE_PLACEHOLDER).GetComponent<Image>();
            if (uiImage != null && texture != null)
            {
                Rect rec = new Rect(0, 0, texture.width, texture.height);
                Vector2 pivot = new Vector2(0, 0);
                Sprite newSprite = Sprite.Create(texture, rec, pivot);
                uiImage.sprite = newSprite;
            }
        }
    }
}
