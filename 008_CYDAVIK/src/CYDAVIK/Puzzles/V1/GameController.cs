/*
 * Abstract base for a puzzle game's controller. It builds the phone or tablet UI, prepares the
 * board for each level, and plays background, piece-placed and completion audio. After the
 * activity ends, it turns the server's end-of-activity response into ticket machine data sent
 * through the Transmitter. Subclasses supply board lookup, piece creation, hint and listen
 * handling and the completion callback. Awake registers the back-button listener that OnDestroy
 * removes. Initialize sets m_toolBox and m_uiLayer, which SetupLevel, InitializeListenButton and
 * OnActivityEnd read. m_levelSelector and m_navigationParameters are not assigned in this class,
 * so they must be set before the methods that read them.
 */
using UnityEngine;
using CYDAVIK.Art.V1.UI;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.Puzzles.V1.UI;
using CYDAVIK.UnityAudio.V1;
using System;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.Puzzles.V1
{
    public abstract class GameController : MonoBehaviour
    {
        public static readonly string CONTAINER_NAME = "GameControl";

        /// <summary>
        /// GetCommonBundleKey and GetMainBundleKey choose between these: PHONE gets the phone key
        /// and any other device type gets the tablet key.
        /// </summary>
        public static readonly string BUNDLE_KEY_PHONE = "commonpuzzlesuiphone";
        public static readonly string BUNDLE_KEY_TABLET = "commonpuzzlesuitablet";
        public static readonly string BACKGROUND_BUNDLE_KEY = "activitiesbg";
        public static readonly string PHONE_PREFAB_NAME = "puzzleuiphone";
        public static readonly string TABLET_PREFAB_NAME = "puzzleuitablet";
        public static readonly string BG_TEXTURE_NAME = "bg_pattern_icons";
        public static readonly string BACKBUTTON_TEXTURE_NAME = "backbutton_puzzle";
        public static readonly string BOARD_PARENT_NAME = "PuzzleArea";

        /// <summary>
        /// ASSETS_KEY names the asset request and is also the outer key of the returned asset map;
        /// PIECE_SNAP_AUDIO_KEY is the inner key read in OnGetAssetsCallback.
        /// </summary>
        public static readonly string ASSETS_KEY = "Activity_Assets";
        public static readonly string PIECE_SNAP_AUDIO_KEY = "puzzlepiece5";
        /// <summary>
        /// Every sound this class builds carries this tag, so OnDestroy can release them all with a
        /// single ReleaseByTag call.
        /// </summary>
        public static readonly string SOUND_TAG = "puzzle";

        public static readonly string UI_VARIANT = "NoVariant";
        public static readonly string CID_VARIANT = "sdpi";

        public delegate void GameEventHandler();

        protected ToolBox m_toolBox;
        protected LevelSelector m_levelSelector;
        protected ActivityApiHandler m_apiHandler;

        [SerializeField]
        protected int m_levels;
        [SerializeField]
        protected Transform m_uiParent;

        /// <summary>
        /// SetupLevel resets the count to 0 at each level start; Initialize and OnLevelConfirm set
        /// m_currentLevel.
        /// </summary>
        protected int m_piecesPlaced;
        protected int m_currentLevel;

        protected UILayer m_uiLayer;

        protected Board m_board;

        [SerializeField]
        protected bool m_isSandbox = false;

        /// <summary>
        /// Set by the preload callback in InitializeAudio and false until that callback reports
        /// success; while it is false, OnActivityEnd skips the completion sound and calls
        /// OnCompletionAudioEnd at once.
        /// </summary>
        protected bool m_isCompletionAudioLoaded;

        protected Dictionary<string, string> m_navigationParameters;
        protected long m_gameResultId;

        protected List<SoundConfigParamObject> m_bgMusic;
        protected SoundConfigParamObject m_puzzleCompletedSound;
        protected SoundConfigParamObject m_piecePlacedSound;

        protected abstract void OnHintButtonClick();
        protected abstract void FindBoard();
        protected abstract void CreatePieces();
        protected abstract void OnCompletionAudioEnd(string id);
        protected abstract void OnListenButtonClick();

        protected string m_platform = "android";

        #region Properties
        /// <summary>
        /// Read from the web services wrapper on every access and put in front of each relative
        /// audio path in this class.
        /// </summary>
        public static string contentUrl
        {
            get
            {
                return WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
            }
        }

        public Transform uiParent
        {
            get
            {
                return m_uiParent;
            }
        }

        public ToolBox toolBox
        {
            get
            {
                return m_toolBox;
            }
        }

        public int levels
        {
            get
            {
                return m_levels;
            }
        }
        #endregion

        #region Unity Hooks
        /// <summary>
        /// Registers HandleSC for native back-button commands; OnDestroy removes the same handler.
        /// </summary>
        protected virtual void Awake()
        {
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);

            CYDAVIK.Core.V1.Utils.TimeTracker.Start("LoadActivity");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Records the chosen level and shows the loading indicator; OnErrorOccured is the place in
        /// this class that hides it again.
        /// </summary>
        protected virtual void OnLevelConfirm(int level)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            m_currentLevel = level;
        }

        /// <summary>
        /// Resets the placed-piece count, shows the level number on the header button, and looks up
        /// the board only on first use. FindBoard must assign m_board, or the SetLevel call throws.
        /// </summary>
        protected virtual void SetupLevel(int level, bool hideLevelselector = false)
        {
            m_piecesPlaced = 0;
            m_toolBox.headerButton.SetText(level.ToString());

            if (m_board == null)
            {
                FindBoard();
            }
            m_board.SetLevel(level);
            m_board.ClearPieces();

            if (FirstTimeModal.NeedsToShow())
            {
            }

            // The level selector is hidden only when the caller passes true; by default it is left
            // as it is.
            if (hideLevelselector)
            {
                m_levelSelector.RequestHide();
            }
        }

        /// <summary>
        /// Any device type other than PHONE, not only TABLET, gets the tablet bundle key;
        /// GetMainBundleKey gives the same results statically.
        /// </summary>
        public string GetCommonBundleKey()
        {
            if (CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                return BUNDLE_KEY_PHONE;
            }
            else
            {
                return BUNDLE_KEY_TABLET;
            }
        }

        /// <summary>
        /// The prefab name follows the PHONE check, and the folder is Tablet/ for a TABLET device
        /// and Phone/ otherwise; for example, a PHONE device loads Phone/puzzleuiphone. The new
        /// canvas renders through the activity camera, and the hint button is wired and then
        /// hidden.
        /// </summary>
        protected virtual void Initialize(int level = 1)
        {
            m_currentLevel = level;

            bool isPhone = CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType() == HandheldType.PHONE;
            GameObject uiPrefab;
            if (isPhone)
            {
                String prefabPath = "Phone/";
                if (QualityManager.GetDeviceType() == HandheldType.TABLET)
                {
                    prefabPath = "Tablet/";
                }
                uiPrefab = Instantiate(Resources.Load(prefabPath + PHONE_PREFAB_NAME)) as GameObject;
            }
            else
            {
                String prefabPath = "Phone/";
                if (QualityManager.GetDeviceType() == HandheldType.TABLET)
                {
                    prefabPath = "Tablet/";
                }
                uiPrefab = Instantiate(Resources.Load(prefabPath + TABLET_PREFAB_NAME)) as GameObject;
            }

            // Set here before InitializeListenButton runs, because that method reads m_uiLayer.
            m_uiLayer = UILayer.Find();
            m_uiParent = m_uiLayer.transform;

            uiPrefab.GetComponent<Canvas>().worldCamera = ActivityCameraController.Find().getCamera;

            m_toolBox = ToolBox.Find();

            m_toolBox.hintButton.onClick.AddListener(OnHintButtonClick);
            m_toolBox.hintButton.gameObject.SetActive(false);

            InitializeListenButton();
        }

        protected virtual void OnInitialized()
        {
        }

        /// <summary>
        /// Gets the level from navigation parameters. Returns currentLevel on failure.
        /// </summary>
        /// <param name="currentLevel">current level</param>
        protected int ParseForCurrentLevel(Dictionary<string, string> navigationParameters, int payloadLevel = 1)
        {
            // A parsable level parameter takes precedence, otherwise payloadLevel is used, and the
            // result is raised to at least 1. int.TryParse writes 0 on failure, which is why
            // payloadLevel is restored. Examples: level "4" gives 4; level "x" with payloadLevel 2
            // gives 2; level "-3" gives 1; a null dictionary with payloadLevel 0 gives 1.
            int currentLevel = payloadLevel;
            if (navigationParameters != null && navigationParameters.ContainsKey("level") &&
                !int.TryParse(navigationParameters["level"], out currentLevel))
            {
                currentLevel = payloadLevel;
            }

            if (currentLevel < 1)
            {
                currentLevel = 1;
            }

            return currentLevel;
        }

        /// <summary>
        /// Logs an error and returns when the UI layer has no PuzzleUiRoot or the root has no
        /// listen button. Otherwise it wires OnListenButtonClick and hides the button, which
        /// OnActivityEnd shows again once completion audio is loaded.
        /// </summary>
        protected virtual void InitializeListenButton()
        {
            PuzzleUiRoot roots = m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();
            if (roots == null || roots.listenButton == null)
            {
                Debug.LogError("PuzzleUiRoot or the ListenButton is null");
                return;
            }
            Button listenButton = roots.listenButton.GetComponent<Button>();
            if (listenButton != null)
            {
                listenButton.onClick.AddListener(OnListenButtonClick);
                listenButton.gameObject.SetActive(false);
            }
        }

        protected virtual void OnActivityStart(Dictionary<string, string> args, Dictionary<string, string> analyticsDict)
        {
        }

        /// <summary>
        /// With completion audio loaded, rollover audio stops, the completion sound plays,
        /// WaitCompletionAudioFinish calls OnCompletionAudioEnd after the clip's length, and the
        /// listen button is shown. Without it, OnCompletionAudioEnd runs immediately. In both cases
        /// the callback receives null as its id.
        /// </summary>
        protected virtual void OnActivityEnd()
        {
            m_levelSelector.HideOnEnd();
            if (m_isCompletionAudioLoaded)
            {
                UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.ROLLOVER_AUDIO);
                UnityAudioPlayerController.instance.PlaySound(m_puzzleCompletedSound);
                if (m_puzzleCompletedSound != null)
                {
                    StartCoroutine(WaitCompletionAudioFinish(m_puzzleCompletedSound.m_clip.length));
                }

                //enable listen button
                PuzzleUiRoot roots = m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();
                if (roots.listenButton != null)
                {
                    roots.listenButton.gameObject.SetActive(true);
                }

            }
            else
            {
                OnCompletionAudioEnd(null);
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled game time, so with Time.timeScale at 0 the callback does
        /// not arrive.
        /// </summary>
        protected IEnumerator WaitCompletionAudioFinish(float length)
        {
            yield return new WaitForSeconds(length);

            OnCompletionAudioEnd(null);
        }

        /// <summary>
        /// A null response does nothing. The continue URL comes, in order, from a non-empty
        /// continueTo navigation parameter, then from the activity info entry for nextCidInBlock,
        /// then from the entry for nextMemberLessonActivityId when that id is nonzero. If none of
        /// these applies, it stays empty.
        /// </summary>
        protected virtual void OnEndActivityRequestComplete(CYDAVIKWebServicesResponse<EndPuzzleActivityPayload> apiResponse)
        {
            UnityEngine.Debug.Log("GameController OnEndActivityRequestComplete: " + JsonConvert.SerializeObject(apiResponse));
            if (apiResponse != null)
            {
                string nextUrl = string.Empty;

                if (SceneLoader.instance.navigateParameters.ContainsKey("continueTo") && !string.IsNullOrEmpty(SceneLoader.instance.navigateParameters["continueTo"]))
                {
                    nextUrl = SceneLoader.instance.navigateParameters["continueTo"];
                }
                else if (apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextCidInBlock))
                {
                    nextUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;
                    //make sure to keep the bid in the url
                    if (!nextUrl.Contains("bid") && m_navigationParameters.ContainsKey("bid"))
                    {
                        nextUrl = nextUrl + "&bid=" + m_navigationParameters["bid"];
                    }
                }
                else if (apiResponse.m_payload.nextMemberLessonActivityId != 0 && apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextMemberLessonActivityId))
                {
                    // This branch also sets the member_lesson_id cookie on the site root domain
                    // from the navigation parameters; a missing member_lesson_id key makes that
                    // lookup throw KeyNotFoundException.
                    nextUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextMemberLessonActivityId].m_url;
                    //need to clear any extra member id information since the next cid is in a different lesson
                    UnityWebviewController.instance.m_Webview.SetCookie(WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "member_lesson_id", m_navigationParameters["member_lesson_id"], UnityWebviewController.m_primaryDomain);
                }

                //handle ticket machine
                string cid = "0";
                //get the cid of this instance that is running, this will be used to check favorites status
                if (m_navigationParameters.ContainsKey("cid"))
                {
                    cid = m_navigationParameters["cid"];
                    // Only the part before the first comma is kept, so "123,456" becomes "123".
                    // Without a cid parameter the value stays "0", and int.Parse below throws if
                    // what remains is not an integer.
                    if (cid.Contains(","))
                    {
                        cid = cid.Substring(0, cid.IndexOf(","));
                    }
                }

                // The favorites button appears only when currentCid is nonzero, and moreText joins
                // More with meta_type, so meta_type Puzzles gives More Puzzles.
                TicketMachineData tmd = new TicketMachineData();
                tmd.numberOfTickets = apiResponse.m_payload.points;
                tmd.totalNumOfTickets = apiResponse.m_payload.total_points;
                tmd.continueImg = string.Empty;
                tmd.continueSound = string.Empty;
                tmd.continueUrl = nextUrl;
                tmd.currentCid = int.Parse(cid);
                tmd.activityType = apiResponse.m_payload.meta_type;
                tmd.moreImage = string.Empty;
                tmd.moreSound = string.Empty;
                tmd.moreText = "More " + apiResponse.m_payload.meta_type;
                tmd.moreType = "Puzzles";
                tmd.moreUrl = string.Empty;
                tmd.hasFavoritesButton = tmd.currentCid == 0 ? false : true;
                InvokeTM(tmd);
            }
        }

        /// <summary>
        /// A coroutine sends the command at the end of the current frame. If this object is
        /// destroyed first, the coroutine stops and nothing is sent.
        /// </summary>
        protected void InvokeTM(TicketMachineData data)
        {
            StartCoroutine(CallTicketMachine(data));
        }

        private IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
        {
            yield return new WaitForEndOfFrame();

            var openCommand = new TicketMachineDataSC(ticketMachineData);
            Transmitter.instance.Send(openCommand);
            yield return null;
        }

        protected virtual void OnGameOver()
        {
            OnActivityEnd();
        }

        /// <summary>
        /// Requests the shared asset paths. On success OnGetAssetsCallback preloads the
        /// piece-placed sound; on failure only an error is logged and m_piecePlacedSound stays
        /// null.
        /// </summary>
        protected void GetAssets()
        {
            CYDAVIK.WebServices.V1.WebservicesAssets.Get<CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.AssetPathPayload>>(ASSETS_KEY, OnGetAssetsCallback, OnGetAssetsFailed);
        }

        protected void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for GameController");
        }

        private void OnGetAssetsCallback(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
        {
            // Looks up ASSETS_KEY and then PIECE_SNAP_AUDIO_KEY, and a missing key throws
            // KeyNotFoundException. The returned path is relative, so contentUrl is put in front
            // of it for the clip path, while the raw path serves as the unique id.
            var piecePlacedAudio = payload.m_payload.assetInfo[ASSETS_KEY][PIECE_SNAP_AUDIO_KEY];

            m_piecePlacedSound = new SoundConfigParamObject();
            m_piecePlacedSound.m_tag = SOUND_TAG;
            m_piecePlacedSound.m_uniqueId = piecePlacedAudio;
            m_piecePlacedSound.m_pathToClip = contentUrl + piecePlacedAudio;
            m_piecePlacedSound.m_groupType = AudioGroupType.EFFECT_AUDIO;
            m_piecePlacedSound.m_playOneShot = true;

            UnityAudioPlayerController.instance.PreloadSound(m_piecePlacedSound);
        }

        /// <summary>
        /// Starts the asset request, builds one background sound per path, starts one at random
        /// right away, and then preloads the completion sound. Each background sound's finish
        /// callback is PlayRandomBackgroundMusic, so the tracks keep chaining at random and the
        /// same track can come twice in a row.
        /// </summary>
        protected virtual void InitializeAudio(string[] backgroundMusicPathes, string puzzleCompleteMusicPath)
        {
            GetAssets();

            m_bgMusic = new List<SoundConfigParamObject>();
            foreach (string path in backgroundMusicPathes)
            {
                SoundConfigParamObject volumeOff = new SoundConfigParamObject();
                volumeOff.m_tag = SOUND_TAG;
                volumeOff.m_uniqueId = path;
                volumeOff.m_pathToClip = contentUrl + path;
                volumeOff.m_groupType = AudioGroupType.BACKGROUND_AUDIO;

                //play random background music after finish
                volumeOff.m_finishedPlayingCallback = PlayRandomBackgroundMusic;
                volumeOff.m_isStreamed = false;

                m_bgMusic.Add(volumeOff);
            }

            //start background music
            PlayRandomBackgroundMusic(null);

            m_puzzleCompletedSound = new SoundConfigParamObject();
            m_puzzleCompletedSound.m_tag = SOUND_TAG;
            m_puzzleCompletedSound.m_uniqueId = puzzleCompleteMusicPath;
            m_puzzleCompletedSound.m_pathToClip = contentUrl + puzzleCompleteMusicPath;
            m_puzzleCompletedSound.m_groupType = AudioGroupType.CONTENT_AUDIO;

            //preload complete audio
            UnityAudioPlayerController.instance.PreloadSound(m_puzzleCompletedSound, (bool result, string stringId) =>
            {
                m_isCompletionAudioLoaded = result;
            });
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so three tracks give index 0, 1
        /// or 2. An empty list gives index 0, and the lookup throws. The id is ignored; the
        /// parameter only matches the finished-playing callback signature.
        /// </summary>
        protected void PlayRandomBackgroundMusic(string id)
        {
            int index = UnityEngine.Random.Range(0, m_bgMusic.Count);
            UnityAudioPlayerController.instance.PlaySound(m_bgMusic[index]);
        }

        /// <summary>
        /// Creates the modal, waits one frame, then hands it to the UI layer and shows it.
        /// </summary>
        protected virtual IEnumerator ShowFirstTimeModal()
        {
            var ftm = FirstTimeModal.Create(m_uiLayer);
            yield return null;
            m_uiLayer.ShowModal(ftm);
            ftm.Show();
        }

        /// <summary>
        /// Only updates the selector's current level; no board setup happens here.
        /// </summary>
        protected virtual void SwitchLevel(int newLevel)
        {
            m_levelSelector.currentLevel = newLevel;
        }

        public static string GetMainBundleKey()
        {
            if (CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                return GameController.BUNDLE_KEY_PHONE;
            }
            else
            {
                return GameController.BUNDLE_KEY_TABLET;
            }
        }

        /// <summary>
        /// Plays the sound built in OnGetAssetsCallback; before that callback has run,
        /// m_piecePlacedSound is still null.
        /// </summary>
        public void PlayPiecePlacedAudio()
        {
            UnityAudioPlayerController.instance.PlaySound(m_piecePlacedSound);
        }

        /// <summary>
        /// Logs a non-empty error, hides the loading indicator that OnLevelConfirm shows, and
        /// requests the generic error popup through the Transmitter.
        /// </summary>
        protected virtual void OnErrorOccured(string errorInfo)
        {
            if (!string.IsNullOrEmpty(errorInfo))
            {
                Debug.LogError(errorInfo);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            Transmitter.instance.Send<OpenPopupSC>(new OpenPopupSC("POPUP_ERROR_OCCURED"));
        }

        /// <summary>
        /// Stops all sounds when the device back button is pressed, with the flag false passed to
        /// StopAllSounds as it stands.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            UnityAudioPlayerController.instance.StopAllSounds(false);
        }

        /// <summary>
        /// Removes the back-button listener added in Awake, drops the sound references, and
        /// releases every sound carrying SOUND_TAG.
        /// </summary>
        public virtual void OnDestroy()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            m_bgMusic = null;
            m_piecePlacedSound = null;
            m_puzzleCompletedSound = null;
            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.ReleaseByTag(GameController.SOUND_TAG);
        }
        #endregion
    }
}
