/*
 * Base MonoBehaviour for art activity scenes. Awake builds the shared map of common bundles on
 * first use and starts a load timer. Start creates the API handler, hides the shell panel, passes
 * the scene's navigate parameters to OnActivityStarting and subscribes to five commands, which
 * OnDestroy unsubscribes. Subclasses choose bundles through m_bundlesMask and call InitializeAudio
 * for looping background music. Ending goes HandleEndActivity, then the end request, then
 * OnEndActivityRequestComplete, which picks the next URL and sends ticket machine data at end of
 * frame; m_startActivityPayload must be set before that first call.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Popups;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.SceneManagement;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.DalneTia.Webview;

namespace CYDAVIK.Art.V1
{
    public class ActivityControllerBase : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Each member after NoType is its own bit, so m_bundlesMask can combine several; for
        /// example ArtToolbox | Background is 2 | 4 = 6, and GetCommonRequests then requests
        /// exactly those two bundles.
        /// </summary>
        [Flags]
        public enum BundleType
        {
            NoType = 1,
            ArtToolbox = 1 << 1,
            Background = 1 << 2,
            EndDialog = 1 << 3,
            ToolMasks = 1 << 4,
            LevelSelector = 1 << 5
        }

        /// <summary>
        /// Awake uses only the id constructor, so url stays null for every entry of the common map;
        /// only bundleId reaches the load requests.
        /// </summary>
        public class BundleData
        {
            public string bundleId;
            public string url;

            public BundleData(string bundleId)
            {
                this.bundleId = bundleId;
            }

            public BundleData(string bundleId, string url)
            {
                this.bundleId = bundleId;
                this.url = url;
            }
        }

        /// <summary>
        /// Name of a TextAsset loaded through Resources that lists the mask texture paths read by
        /// InitializeToolMasksController.
        /// </summary>
        private const string JSON_TOOLMASKS = "toolMasks";
        /// <summary>
        /// Becomes true only after the level selector sound map arrives and is preloaded; until
        /// then m_soundMap is null, so both level selector audio players check this first.
        /// </summary>
        protected bool isLevelSelectorAudioInitialized = false;
        /// <summary>
        /// Appended to level selector audio ids so they stay distinct from background music ids
        /// built with the same prefix.
        /// </summary>
        private const string LEVELSELECT_SUFFIX = "_levelselector";
        /// <summary>
        /// Tag on every sound preloaded or queued here; OnDestroy releases them all at once by this
        /// tag.
        /// </summary>
        public const string AUDIO_TAG = "activitycontrolleraudio";
        #endregion

        #region Class Properties
        /// <summary>
        /// Read fresh on every access; relative audio paths from the asset service and from
        /// InitializeAudio are appended directly to it.
        /// </summary>
        public static string contentUrl
        {
            get
            {
                return WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
            }
        }
        public string cidBundleKey
        {
            get
            {
                return m_cidBundleKey;
            }
        }
        public HandheldType deviceType
        {
            get
            {
                return m_deviceType;
            }
        }
        /// <summary>
        /// Starts true in Awake, becomes false while the ticket machine is shown and true again
        /// when it hides.
        /// </summary>
        protected bool canShowLevelSelector { get; private set; }
        #endregion

        #region Protected/Private Member Variables
        protected HandheldType m_deviceType;
        /// <summary>
        /// Variant passed with every common bundle request from GetCommonRequests.
        /// </summary>
        protected string m_bundleVariant = "NoVariant";
        protected string m_cidBundleVariant = "sdpi";
        /// <summary>
        /// Set in OnActivityStarting from the scene loader; reused for start, cancel and end API
        /// calls, for restarting, and for building the next activity URL.
        /// </summary>
        protected Dictionary<string, string> m_navigateParameters;
        protected Dictionary<string, string> m_analyticsParameters;
        protected List<SoundConfigParamObject> m_bgMusic;
        protected Dictionary<string, string> m_soundMap;

        protected string m_cidBundleKey;
        protected BundleType m_bundlesMask;
        protected ActivityApiHandler m_apiHandler;
        protected StartActivityPayload m_startActivityPayload;
        //bundle declarations
        protected static Dictionary<BundleType, BundleData> m_commonBundlesMap = null;
        protected bool m_isDebugManifestsUsed = true;
        #endregion

        #region Public Methods

        virtual protected void Awake()
        {
            canShowLevelSelector = true;
            if (m_commonBundlesMap == null)
                m_commonBundlesMap = new Dictionary<BundleType, BundleData> { {BundleType.ArtToolbox, new BundleData(ArtToolBox.BundleId) },
                                                                              {BundleType.Background,  new BundleData("activitiesbg") },
                                                                              {BundleType.EndDialog, new BundleData(ArtActivityEndDilaog.BUNDLE_KEY) },
                                                                              {BundleType.ToolMasks, new BundleData("toolmasks") },
                                                                              {BundleType.LevelSelector, new BundleData(LevelSelector.LEVEL_SELECTOR_BUNDLE_ID) } };
            
            // Starts a timer named LoadActivity; nothing in this class stops it.
            CYDAVIK.Core.V1.Utils.TimeTracker.Start("LoadActivity", false);
        }

        // Use this for initialization
        private void Start()
        {
            // Created before OnActivityStarting runs, so an override of that method can already
            // call CallStartActivityApi.
            m_apiHandler = new ActivityApiHandler();
            Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));
            OnActivityStarting(SceneLoader.instance.navigateParameters);
            // These five subscriptions are mirrored by the removals in OnDestroy; adding one here
            // needs a matching removal there.
            Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
            Transmitter.instance.AddListener<SwapHandSC>(HandleSC);
            Transmitter.instance.AddListener<ArtActivityStartingSC>(HandleSC);
            Transmitter.instance.AddListener<ArtActivityStartedSC>(HandleSC);
            Transmitter.instance.AddListener<TicketMachineShowModeChangedSC>(HandleSC);
        }

        protected virtual void InitializeLevelSelectorAudio()
        {
            // Requests asset paths under the key Level_Selector; success leads to
            // OnLevelSelectorAssetsReceived, failure only logs an error.
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPathPayload>>("Level_Selector", OnLevelSelectorAssetsReceived, OnGetAssetsFailed);
        }

        protected void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for ActivityControllerBase");
        }
        protected void OnLevelSelectorAssetsReceived(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
        {
            // Maps audio keys to relative paths; the keys used elsewhere are difficulty levels as
            // strings and lefthanded or righthanded.
            m_soundMap = payload.m_payload.assetInfo["Level_Selector"];
            foreach (KeyValuePair<string, string> soundObj in m_soundMap)
            {
                SoundConfigParamObject newSound = new SoundConfigParamObject();
                newSound.m_tag = AUDIO_TAG;
                // For key "2" this builds the id activitycontrolleraudio_2_levelselector, the same
                // id PlaySelectDifficultySound builds for level 2.
                newSound.m_uniqueId = BuildAudioUniqueId(soundObj.Key) + LEVELSELECT_SUFFIX;
                newSound.m_pathToClip = contentUrl + soundObj.Value;
                UnityAudioPlayerController.instance.PreloadSound(newSound);
            }

            isLevelSelectorAudioInitialized = true;
        }

        /// <summary>
        /// Reads the path list from the JSON resource, loads each texture in list order and hands
        /// the list with the icing mask to a newly created ToolMasksController.
        /// </summary>
        protected void InitializeToolMasksController()
        {
            List<string> maskPath = new List<string>();
            List<Texture2D> maskTextureList = new List<Texture2D>();
            Texture2D icingMask = null;

            TextAsset jsonMaskNames = null;
            // Needs a TextAsset named toolMasks in a Resources folder; if it is absent, Load
            // returns null and reading text on the next line throws.
            jsonMaskNames = Resources.Load<TextAsset>(JSON_TOOLMASKS);

            ToolMasks data = JsonConvert.DeserializeObject<ToolMasks>(jsonMaskNames.text);

            maskPath = data.mask_textures;

            foreach (string path in maskPath)
            {
                Texture2D texture = Resources.Load<Texture2D>(path);

                icingMask = Resources.Load(maskPath[5]) as Texture2D;
                // Keeps the JSON order; a path with no matching texture adds null, because
                // Resources.Load returns null for it.
                maskTextureList.Add(texture);
            }

            ToolMasksController toolMaskController = ToolMasksController.Create();
            toolMaskController.Initialize(maskTextureList, icingMask);
        }

        /// <summary>
        /// Builds one non-streamed background entry per path. Each entry's finish callback picks
        /// another random track, so music keeps playing for as long as the scene does.
        /// </summary>
        protected virtual void InitializeAudio(string[] backgroundMusicPathes, bool initializeLevelSelectorAudio = false)
        {
            if (initializeLevelSelectorAudio)
                InitializeLevelSelectorAudio();

            m_bgMusic = new List<SoundConfigParamObject>();

            foreach (string pathStr in backgroundMusicPathes)
            {
                SoundConfigParamObject newSound = new SoundConfigParamObject();
                newSound.m_tag = AUDIO_TAG;
                newSound.m_uniqueId = BuildAudioUniqueId(pathStr);
                newSound.m_pathToClip = contentUrl + pathStr;
                newSound.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
                newSound.m_finishedPlayingCallback = PlayRandomBackgroundMusic;
                newSound.m_isStreamed = false;
                m_bgMusic.Add(newSound);
            }

            // Null stands in for the finished clip id, since this first call is not triggered by a
            // clip ending.
            PlayRandomBackgroundMusic(null);
        }

        protected void PlayRandomBackgroundMusic(string id)
        {
            // The integer overload excludes the upper bound, so with three tracks it picks 0, 1 or
            // 2, and the same track can repeat.
            int rand = UnityEngine.Random.Range(0, m_bgMusic.Count);
            UnityAudioPlayerController.instance.PlaySound(m_bgMusic[rand]);
        }

         /// <summary>
         /// Walks the shared map and returns one load request per bundle whose bit is set in
         /// m_bundlesMask, all using the same variant.
         /// </summary>
         public virtual List<BundleLoadRequest> GetCommonRequests()
        {
            List<BundleLoadRequest> loadRequests = new List<BundleLoadRequest>();
            foreach (KeyValuePair<BundleType, BundleData> pair in m_commonBundlesMap)
            {
                // True only when the key's bit is set in the mask; with a mask of 6, EndDialog (8)
                // gives 6 & 8 = 0 and is skipped.
                if ((m_bundlesMask & pair.Key) == pair.Key)
                {
                    loadRequests.Add(new BundleLoadRequest(pair.Value.bundleId, m_bundleVariant));
                }
            }
            return loadRequests;
        }

        public virtual void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        {
            // The progress indicator stays visible until OnActivityStarted or OnErrorOccured hides
            // it.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            m_navigateParameters = activityStartParameters;
            m_analyticsParameters = null;
        }

        public virtual void OnActivityStarted()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

        }

        public void RestartActivity()
        {
            // Unloads the active scene and navigates back to the same scene name with the original
            // navigate parameters, so the new instance starts from the same inputs.
            string activeSceneName = SceneManager.GetActiveScene().name;
            SceneManager.UnloadScene(activeSceneName);
            NavigationEventRequestedSC command = new NavigationEventRequestedSC(activeSceneName, m_navigateParameters, false);
            command.m_doNotStack = true;
            Transmitter.instance.Send(command);
        }

        public virtual void CallStartActivityApi<T>(Action<T> onComplete, string activityType) where T : WebServicesResponse
        {
            Dictionary<string, string> tempParams = m_navigateParameters;

            // Copies the dictionary only when a key must be added, so the stored navigate
            // parameters stay unchanged; for activityType "coloring" the value becomes "native
            // member::native activities::native coloring".
            if (!tempParams.ContainsKey("pageDetail"))
            {
                tempParams = new Dictionary<string, string>(tempParams);
                tempParams["pageDetail"] = string.Format("native member::native activities::native {0}", activityType);
            }
            m_apiHandler.StartActivity<T>(tempParams, onComplete);
        }

        public virtual void SendCancelActivityRequest(string gameResultId, Action<CYDAVIKWebServicesResponse<Payload>> callback)
        {
            // gameResultId must hold a whole number; long.Parse throws FormatException otherwise.
            m_apiHandler.CancelActivity<CYDAVIKWebServicesResponse<Payload>>(long.Parse(gameResultId), m_navigateParameters, callback);
        }

        public virtual void SendEndActivityRequest(string gameResultId, Action<CYDAVIKWebServicesResponse<EndArtActivityPayload>> callback)
        {
            m_apiHandler.EndActivity<CYDAVIKWebServicesResponse<EndArtActivityPayload>>(long.Parse(gameResultId), m_navigateParameters, callback);
        }

        /// <summary>
        /// For the path "music/a.mp3" this gives activitycontrolleraudio_music/a.mp3; background
        /// ids are built the same way from their paths.
        /// </summary>
        public static string BuildAudioUniqueId(string key)
        {
            return "activitycontrolleraudio_" + key;
        }

        public virtual void OnDestroy()
        {
            // The memory release command runs through the facade before Facade.instance.Release
            // below.
            Facade.instance.Run(new ReleaseLayerMemoryIC());
            
            m_bgMusic = null;
            m_soundMap = null;
            UnityAudioPlayerController.instance.ReleaseByTag(AUDIO_TAG);
            Facade.instance.Release();
            Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
            Transmitter.instance.RemoveListener<SwapHandSC>(HandleSC);
            Transmitter.instance.RemoveListener<ArtActivityStartingSC>(HandleSC);
            Transmitter.instance.RemoveListener<ArtActivityStartedSC>(HandleSC);
            Transmitter.instance.RemoveListener<TicketMachineShowModeChangedSC>(HandleSC);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Logs the error only if there is text, hides the loading indicator and opens the popup
        /// registered under the POPUP_ERROR_OCCURED key.
        /// </summary>
        protected virtual void OnErrorOccured(string errorInfo)
        {
            if (!string.IsNullOrEmpty(errorInfo))
            {
                Debug.LogError(errorInfo);
            }
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            Transmitter.instance.Send(new OpenPopupSC("POPUP_ERROR_OCCURED"));
        }

        public void PlaySelectDifficultySound(int level)
        {
            // Level 3 looks up key "3"; a level with no entry plays nothing.
            if (isLevelSelectorAudioInitialized && m_soundMap.ContainsKey(level.ToString()))
            {
                string path = contentUrl + m_soundMap[level.ToString()];
                UnityAudioPlayerController.instance.PlaySound(path, BuildAudioUniqueId(level.ToString()) + LEVELSELECT_SUFFIX);
            }
        }
        #endregion

        #region Event Handlers
        public void HandleSC(TicketMachineShowModeChangedSC command)
        {
            switch (command.showMode)
            {
                // Any show mode other than Show and Hide leaves the flag unchanged.
                case TicketMachineShowModeChangedSC.ShowModeEnum.Show:
                    canShowLevelSelector = false;
                    break;
                case TicketMachineShowModeChangedSC.ShowModeEnum.Hide:
                    canShowLevelSelector = true;
                    break;
            }
        }

        public void HandleSC(ArtActivityStartingSC command)
        {
            // Shows the loading indicator, which OnActivityStarted hides once ArtActivityStartedSC
            // arrives.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            StartActivityWaiter.BeginWait(this, Facade.instance.currentView);
        }

        public void HandleSC(ArtActivityStartedSC command)
        {
            OnActivityStarted();
        }

        public void HandleSC(PlayAgainSC command)
        {
            RestartActivity();
        }

        public void HandleSC(SwapHandSC command)
        {
            if (isLevelSelectorAudioInitialized)
            {
                // The flag picks the lefthanded or righthanded key, and the id matches the level
                // selector naming used when preloading.
                string audioKey = command.isLefthanded ? "lefthanded" : "righthanded";
                string path = contentUrl + m_soundMap[audioKey];
                UnityAudioPlayerController.instance.PlaySound(path, BuildAudioUniqueId(audioKey) + LEVELSELECT_SUFFIX);
            }
        }
        #endregion

        /// <summary>
        /// Guards HandleEndActivity so each instance sends at most one end request; later calls
        /// only return 0.
        /// </summary>
        private bool isActivityEnd = false;
        public virtual float HandleEndActivity()
        {
            if (isActivityEnd == false)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                // The game id is turned into a string here and parsed back to a long in
                // SendEndActivityRequest.
                SendEndActivityRequest(m_startActivityPayload.m_game.ToString(), OnEndActivityRequestComplete);
                isActivityEnd = true;
            }
            return 0f;
        }

        /// <summary>
        /// Picks the next URL in priority order: a non-empty continueTo parameter, then the
        /// activity info entry for nextCidInBlock, then the entry for nextMemberLessonActivityId.
        /// If none applies, the URL stays empty. A null response sends no ticket machine data.
        /// </summary>
        void OnEndActivityRequestComplete(CYDAVIKWebServicesResponse<EndArtActivityPayload> apiResponse)
        {
            Debug.Log("GameController OnEndActivityRequestComplete: " + JsonConvert.SerializeObject(apiResponse));
            if (apiResponse != null)
            {
                string nextCid = String.Empty;
                if (SceneLoader.instance.navigateParameters.ContainsKey("continueTo") && !string.IsNullOrEmpty(SceneLoader.instance.navigateParameters["continueTo"]))
                {
                    nextCid = SceneLoader.instance.navigateParameters["continueTo"];
                }
                else if (apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextCidInBlock))
                {
                    nextCid = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;
                    nextCid = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;
                    // This is a plain substring check. "page?cid=5" with a bid parameter of 12
                    // becomes "page?cid=5&bid=12", while a URL already containing bid is left as
                    // is.
                    if (!nextCid.Contains("bid") && m_navigateParameters.ContainsKey("bid"))
                    {
                        nextCid += "&bid=" + m_navigateParameters["bid"];
                    }
                }
                else if (apiResponse.m_payload.nextMemberLessonActivityId != 0 && apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextMemberLessonActivityId))
                {
                    nextCid = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextMemberLessonActivityId].m_url;
                    // Also stores the member_lesson_id navigate parameter as a cookie on the site
                    // root domain; this branch reads that key directly, so it must be present.
                    UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "member_lesson_id", m_navigateParameters["member_lesson_id"], UnityWebviewController.m_primaryDomain);
                }
                // Uses the first entry of a comma list, so a cid of "12,34" becomes "12"; with no
                // cid it stays "0", and a non-numeric value makes int.Parse below throw.
                string nextcIdResult = "0";
                if (m_navigateParameters.ContainsKey("cid"))
                {
                    nextcIdResult = m_navigateParameters["cid"];
                    if (nextcIdResult.Contains(","))
                    {
                        nextcIdResult = nextcIdResult.Substring(0, nextcIdResult.IndexOf(","));
                    }
                }

                //Construct the data packet for Ticket Machine
                TicketMachineData pObject = new TicketMachineData();
                pObject.numberOfTickets = apiResponse.m_payload.points;
                pObject.totalNumOfTickets = apiResponse.m_payload.total_points;
                pObject.continueImg = string.Empty;
                pObject.continueSound = string.Empty;
                pObject.continueUrl = nextCid;
                pObject.currentCid = int.Parse(nextcIdResult);
                pObject.activityType = apiResponse.m_payload.meta_type;
                pObject.moreImage = "art";
                pObject.moreSound = string.Empty;
                pObject.moreText = "More " + apiResponse.m_payload.meta_type;
                pObject.moreType = "Art";
                pObject.moreUrl = string.Empty;

                //Invoke TM.
                InvokeTM(pObject);
            }
        }

        protected void InvokeTM(TicketMachineData data)
        {
            // The data is sent through a coroutine, which waits for the end of the current frame
            // before sending TicketMachineDataSC.
            StartCoroutine(CallTicketMachine(data));
        }

        IEnumerator<YieldInstruction> CallTicketMachine(TicketMachineData ticketMachineData)
        {
            yield return new WaitForEndOfFrame();
            var sc = new TicketMachineDataSC(ticketMachineData);
            Transmitter.instance.Send(sc);
            yield return null;
        }
    }
}
