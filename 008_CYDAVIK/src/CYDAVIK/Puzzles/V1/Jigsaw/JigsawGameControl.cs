/*
 * Runs a jigsaw puzzle session inside the shared GameController flow. On Start it reads the
 * navigation parameters and requests a start payload, either for regular content or for user art.
 * It downloads the content bundle when one is needed, then builds a JigsawBoard and cuts its
 * pieces. The chain runs OnActivityStart, OnStartActivityPayloadComplete, DownloadBundles,
 * OnBundlesDownloaded, Initialize, the InitializeBoard coroutine and finally OnInitialized, each
 * step starting the next from its callback. Changing level cancels the current server activity,
 * starts a new one and rebuilds the pieces; placing every piece raises GameOver, and the end of
 * the completion audio ends the activity. m_navigationParameters, m_gameResultId and m_fromUserArt
 * are shared across all these steps.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DG.Tweening;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Puzzles.V1.DataTypes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Scenes;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    // Class assumes that: 1. it is started from 'JigsawMain'
    // 2. Upon start  it reads start puzzle payload
    public class JigsawGameControl : GameController
    {
        public static readonly string JIGSAW_UI_BUNDLE_KEY = "jigsawpuzzlesui";
        /// <summary>
        /// Alpha the board image fades up to while a hint shows; OnHintButtonClick only starts a
        /// hint when the image is fully transparent.
        /// </summary>
        public static readonly float BOARD_HINT_ALPHA = 0.1f;
        /// <summary>
        /// If this key is present in the navigation parameters, the session runs in user-art mode;
        /// its value is the image path that LoadUserArtTexture appends to a domain root.
        /// </summary>
        protected const string USER_ART_PATH_KEY = "imgurl";
        /// <summary>
        /// Optional difficulty argument for user art; OnActivityStart falls back to "1" when it is
        /// absent.
        /// </summary>
        private const string USER_ART_DIFFICULTY_KEY = "userArtDifficulty";

        /// <summary>
        /// Raised by OnPiecePlaced once every cell of the board holds a piece; OnInitialized
        /// subscribes OnGameOver to it.
        /// </summary>
        public event GameEventHandler GameOver;

        /// <summary>
        /// Hides the base board with a typed view of m_board; the as-cast yields null if m_board is
        /// not a JigsawBoard.
        /// </summary>
        new public JigsawBoard board
        {
            get { return m_board as JigsawBoard; }
        }

        /// <summary>
        /// Helper created in InitializeHelperObjects; CreatePieces renders the per-edge curve masks
        /// through it.
        /// </summary>
        private JigsawCutMaskRenderer m_cutMaskRenderer;

        public JigsawCutMaskRenderer cutMaskRenderer
        {
            get { return m_cutMaskRenderer; }
        }

        /// <summary>
        /// Second helper, loaded from the JigsawCurves resource; this class only creates it and
        /// exposes it.
        /// </summary>
        private JigsawCutMaskRenderer m_curveRenderer;

        public JigsawCutMaskRenderer curveRenderer
        {
            get { return m_curveRenderer; }
        }

        /// <summary>
        /// Set from the navigation parameters in OnActivityStart and again in MakeFromUserArt; it
        /// decides whether a bundle is downloaded and where the puzzle texture comes from.
        /// </summary>
        private bool m_fromUserArt = false;

        public bool fromUserArt
        {
            get { return m_fromUserArt; }
        }

        //-----------------------------------------------------------------------
        private static JigsawGameControl m_instance;

        /// <summary>
        /// When nothing is cached, finds the controller lazily on the GameObject named
        /// CONTAINER_NAME and returns null if no such object exists; Awake sets the cache and
        /// OnDestroy clears it.
        /// </summary>
        public static JigsawGameControl instance
        {
            get {
                if (m_instance == null)
                {
                    GameObject go = GameObject.Find(GameController.CONTAINER_NAME);
                    if (go != null)
                    {
                        m_instance = go.GetComponent<JigsawGameControl>();
                    }

                }
                return m_instance;
            }
        }

        /// <summary>
        /// Gives the container GameObject the shared name so the instance lookup can find it later.
        /// </summary>
        public static JigsawGameControl Create(Transform parent)
        {
            GameObject go = new GameObject(GameController.CONTAINER_NAME);
            JigsawGameControl jigsawGame = go.AddComponent<JigsawGameControl>();
            go.transform.SetParent(parent);
            return jigsawGame;
        }
        /// <summary>
        /// Replays the puzzle by navigating back to JigsawMain with the same parameters, which
        /// still hold any user-art path and level written by MakeFromUserArt or OnLevelConfirm.
        /// </summary>
        public void HandleSC(PlayAgainSC command)
        {
            UnityAudioPlayerController.instance.StopAllSounds(false);
            NavigationEventRequestedSC req = new NavigationEventRequestedSC("JigsawMain", m_navigationParameters, false);
            req.m_doNotStack = true;
            Transmitter.instance.Send<NavigationEventRequestedSC>(req);
        }
        /// <summary>
        /// Registers the instance and the PlayAgainSC listener; OnDestroy removes that listener
        /// again.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_instance = this;
            m_platform = PlatformHelper.PlatformName;
            Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
            Transmitter.instance.Send(new ChangeShellPanelSC(false));
        }


        /// <summary>
        /// Start payload kept between the asynchronous steps: stored after a successful request,
        /// then read by OnBundlesDownloaded and by OnInitialized for analytics.
        /// </summary>
        private StartPuzzleActivityPayload<JigsawLevel> m_jigsawPayload;

        private void Start()
        {
            // The API handler must exist before OnActivityStart, which sends the first request
            // through it.
            m_apiHandler = new ActivityApiHandler();
            OnActivityStart(SceneLoader.instance.navigateParameters);
        }

        /// <summary>
        /// Chooses the request path: user art goes through MakeFromUserArt, anything else through
        /// StartActivity; both end in OnStartActivityPayloadComplete.
        /// </summary>
        protected override void OnActivityStart(Dictionary<string, string> args, Dictionary<string, string> analyticsDict = null)
        {
            // The loading indicator stays on until OnInitialized or SetupLevel hides it.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            m_navigationParameters = args;
            m_fromUserArt = args.ContainsKey(USER_ART_PATH_KEY) ? true : false;
            if(m_fromUserArt)
            {
                string url = args.ContainsKey(USER_ART_PATH_KEY) ? args[USER_ART_PATH_KEY] : string.Empty;
                if (url.Contains("userart"))
                {
                    // Drops everything up to and including the seven-character marker, so
                    // "/a/userart/b.png" becomes "/b.png".
                    url = url.Substring(url.IndexOf("userart") + 7);
                    Debug.Log("Trimming userart from url: " + url);
                }
                string difficultyLevel = args.ContainsKey(USER_ART_DIFFICULTY_KEY) ? args[USER_ART_DIFFICULTY_KEY] : "1";
                MakeFromUserArt(url, difficultyLevel, OnStartActivityPayloadComplete);
            }
            else
            {
                // Only the outgoing request gets the default page detail: args is cloned first, so
                // m_navigationParameters, assigned above, keeps pointing at the unmodified
                // dictionary.
                if(!args.ContainsKey("pageDetail"))
                {
                    //Clone parameters
                    args = new Dictionary<string, string>(args);
                    args["pageDetail"] = "native member::native activities::native jigsaw puzzle";
                }
                m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>>(args, OnStartActivityPayloadComplete);
            }
        }

        /// <summary>
        /// Logs analytics only for a successful response; failures still go on to
        /// OnJigsawPayloadRequestComplete, which reports them.
        /// </summary>
        public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> response)
        {
            // Log activity payload start time and activity info
            if (response.m_success)
            {
                UnityAnalyticsHandler.LogActivityStart(response.m_payload.m_engineInfo.m_activityInfo.m_id, response.m_payload.m_game, response.m_payload.m_engineInfo.m_activityInfo.m_type);
            }
            OnJigsawPayloadRequestComplete(response);
        }

        /// <summary>
        /// A failed response is serialized whole into the error report and stops the chain;
        /// otherwise the payload is stored for the later steps.
        /// </summary>
        private void OnJigsawPayloadRequestComplete(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> apiResponse)
        {
            if (!apiResponse.m_success)
            {
                OnErrorOccured(JsonConvert.SerializeObject(apiResponse));
                return;
            }

            m_jigsawPayload = apiResponse.m_payload;
            DownloadBundles();
        }

        /// <summary>
        /// In user-art mode the request list stays empty, but LoadBundles is still called so that
        /// both modes continue through OnBundlesDownloaded.
        /// </summary>
        private void DownloadBundles()
        {
            List<BundleLoadRequest> bundleRequests = new List<BundleLoadRequest>();

            // If normal activity, download bundle
            string bundleId = string.Empty;
            if(!m_fromUserArt)
            {
                // Takes the first key of the bundle dictionary, and CreateActivityFromPayload
                // picks the first key the same way, so both refer to one bundle; indexing throws
                // if the dictionary is empty.
                bundleId = m_jigsawPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToArray()[0];
                bundleRequests.Add(new BundleLoadRequest(bundleId, CID_VARIANT));
            }

            ActivityBundleLoader.Instance.LoadBundles(bundleRequests, this.OnBundlesDownloaded);
        }

        /// <summary>
        /// Any status other than SUCCESS ends start-up with an error; success builds the board from
        /// the stored payload.
        /// </summary>
        private void OnBundlesDownloaded(ActivityBundleLoader.DownloadStatus status)
        {
            if (status != ActivityBundleLoader.DownloadStatus.SUCCESS)
            {
                OnErrorOccured("Jigsaw Puzzles can't start. Bundles download status " + status.ToString());
                return;
            }

            Initialize(m_jigsawPayload);
        }

        /// <summary>
        /// Records the image path and level in m_navigationParameters so a later restart in
        /// OnCancelComplete or HandleSC reuses them, then requests a user-art start payload.
        /// </summary>
        public void MakeFromUserArt(string imageURL, string difficultyLevel, Action<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>> callback)
        {
            Debug.Log("MakeFromUserArt imageURL=" + imageURL);
            m_fromUserArt = true;
            m_navigationParameters[USER_ART_PATH_KEY] = imageURL;
            m_navigationParameters["level"] = difficultyLevel;
            m_apiHandler.StartJigsawFromUserArt(m_navigationParameters, callback);
        }

        /// <summary>
        /// Runs after the completion audio finishes and ends the activity recorded in
        /// m_gameResultId.
        /// </summary>
        protected override void OnCompletionAudioEnd(string id)
        {
            m_apiHandler.EndActivity<CYDAVIKWebServicesResponse<EndPuzzleActivityPayload>>(m_gameResultId, m_navigationParameters, OnEndActivityRequestComplete);
        }

        private void Initialize(StartPuzzleActivityPayload<JigsawLevel> puzzlePayload)
        {
            // A null payload stops start-up after logging, so the indicator stays shown and
            // OnInitialized never runs.
            if (puzzlePayload == null)
            {
                Debug.LogError("Empty Puzzle payload");
                return;
            }

            m_gameResultId = puzzlePayload.m_game;
            // ParseForCurrentLevel is given the payload's content level as the fallback.
            int level = ParseForCurrentLevel(m_navigationParameters, puzzlePayload.m_engineInfo.m_contentInfo.m_level);
            base.Initialize(level);

            // Instantiate sub-coomponents
            InitializeHelperObjects();
            InitializeAudio(puzzlePayload.m_engineInfo.m_contentInfo.m_genericPuzzleInfo.m_backgroundMusicPaths, puzzlePayload.m_engineInfo.m_contentInfo.m_puzzleCompletionAudioPath);

            // Instantiate Jigsaw Board
            PuzzleUiRoot uiRoot = m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();
            Transform m_puzzleArea = uiRoot.puzzleArea;

            // The board is created and parented here but only filled one frame later in
            // InitializeBoard.
            m_board = JigsawBoard.Create();
            m_board.transform.SetParent(m_puzzleArea, false);
            // OnInitialized is passed as the callback, so it runs only after the texture is ready
            // and board.Initialize has finished.
            StartCoroutine(InitializeBoard(puzzlePayload, OnInitialized));      
        }

        private IEnumerator InitializeBoard(StartPuzzleActivityPayload<JigsawLevel> puzzlePayload, Action onComplete)
        {
            yield return null;  // Must wait for next frame since all sub-components are initialized via Start()

            // Create puzzle activity from raw puzzle payload
            JigsawActivity activity = CreateActivityFromPayload(puzzlePayload);

            // Prepare texture (from user art or bundle)
            Texture2D puzzleTexture = null; 
            if (fromUserArt)
            {
                // Iterator methods cannot take ref or out parameters, so the loaded texture comes
                // back through a Ref holder.
                Ref<Texture2D> puzzleTextureRef = new Ref<Texture2D>();
                yield return StartCoroutine(LoadUserArtTexture(activity.m_backgroundImagePath, puzzleTextureRef));
                puzzleTexture = puzzleTextureRef.reference;
                if (puzzleTexture == null)
                {
                    // Stops without calling onComplete; LoadUserArtTexture has already reported
                    // the error.
                    yield break;
                }
            }
            else
            {
                // Bundle path: the texture is read from the bundle downloaded earlier, keyed by
                // the activity's cid and image path.
                puzzleTexture = ActivityBundleLoader.Instance.GetAsset<Texture2D>(activity.cid, activity.m_backgroundImagePath);
            }

            board.Initialize(activity, puzzleTexture);

            onComplete();
        }

        /// <summary>
        /// User-art activities get an empty bundle id and false as the third argument; bundle
        /// activities get the first bundle key and true.
        /// </summary>
        private JigsawActivity CreateActivityFromPayload(StartPuzzleActivityPayload<JigsawLevel> payload)
        {
            JigsawActivity activity = null;
            string bundleId = string.Empty;
            if (fromUserArt)
            {
                activity = new JigsawActivity(payload, bundleId, false);
            }
            else
            {
                foreach (KeyValuePair<string, UnityBundleInfoV2> entry in payload.m_engineInfo.m_unityBundleInfo.m_bundleInfo)
                {
                    bundleId = entry.Key;
                    break;
                }

                activity = new JigsawActivity(payload, bundleId, true);
            }

            return activity;
        }

        /// <summary>
        /// Mutable holder that lets a coroutine hand a value back to its caller.
        /// </summary>
        private class Ref<T>
        {
            public T reference;
        }

        private IEnumerator LoadUserArtTexture(string imagePath, Ref<Texture2D> textureRef)
        {
            // The URL is a plain concatenation of a domain root and imagePath: paths starting with
            // /av/ use the CDN root, and any other path uses the user-art root.
            string userArtRoot = imagePath.StartsWith("/av/") ? 
                WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) 
                : WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.UserartRootUrl);

            string fullPath = userArtRoot + imagePath;

            using (WWW www = new WWW(fullPath))
            {
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    // Reports the error and leaves the texture unset, so InitializeBoard stops
                    // before board.Initialize and onComplete.
                    OnErrorOccured(string.Format("www error: {0}", www.error));
                }
                else
                {
                    // Only on success does the holder get a texture, built from the downloaded
                    // data.
                    textureRef.reference = www.CreateTexture(false, TextureFormat.ARGB32, false);
                }
            }
        }
        /// <summary>
        /// Finishes start-up. The level count comes from the activity, and the level data and edge
        /// layout are set before SetupLevel because CreatePieces walks board.edges. The loading
        /// indicator is hidden once the pieces exist.
        /// </summary>
        protected override void OnInitialized()
        {
            m_levels = board.activity.numberOfLevels;

            // Instantiate Level Selector
            m_levelSelector = JigsawLevelSelector.Create();
            // Choosing a level in the selector goes through OnLevelConfirm, which restarts the
            // server activity.
            m_levelSelector.OnLevelAccept += this.OnLevelConfirm;

            // Early Board Setup
            Vector2Int dims = board.GetBoardColsRowsByLevel(m_currentLevel);
            EdgesConfiguration[,] edges = JigsawBoard.GenerateEdgesConfiguration(dims);
            board.SetLevelData(m_currentLevel, edges);

            board.backgroundImage.transform.SetAsFirstSibling();
            board.backgroundImage.SetActive(true);

            SetupLevel(m_currentLevel);

            GameOver += this.OnGameOver;

            // Announces the running game, with this controller and its board, to other listeners.
            Transmitter.instance.Send(new PuzzleGameplayStartedSc() { gameController = this, board = this.board });

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            base.OnInitialized();

            // Each level of the nested info is checked before logging, so a partial payload just
            // skips analytics.
            if (m_jigsawPayload != null && 
                m_jigsawPayload.m_engineInfo != null && 
                m_jigsawPayload.m_engineInfo.m_activityInfo != null)
            {
                UnityAnalyticsHandler.LogActivityLoaded("LoadActivity",
                                         m_jigsawPayload.m_engineInfo.m_activityInfo.m_engineType);
            }
        }

        /// <summary>
        /// Prepares the new level's dimensions and edges on the board, then reuses OnLevelConfirm
        /// to restart the activity and rebuild the pieces.
        /// </summary>
        protected override void SwitchLevel(int newLevel)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            base.SwitchLevel(newLevel);

            Vector2Int dims = board.GetBoardColsRowsByLevel(newLevel);
            EdgesConfiguration[,] edges = JigsawBoard.GenerateEdgesConfiguration(dims);
            board.SetLevelData(newLevel, edges);

            OnLevelConfirm(newLevel);
        }

        protected override void FindBoard()
        {
            m_board = JigsawBoard.Find();
        }

        /// <summary>
        /// Cancels the current server activity, and OnCancelComplete then starts a new one and
        /// rebuilds the board. The level is written into m_navigationParameters here so that the
        /// restart reads it.
        /// </summary>
        protected override void OnLevelConfirm(int level)
        {
            base.OnLevelConfirm(level);

            m_apiHandler.CancelActivity<CYDAVIKWebServicesResponse<Payload>>(m_gameResultId, m_navigationParameters, OnCancelComplete);

            m_navigationParameters["level"] = level.ToString();
            m_currentLevel = level;
        }

        /// <summary>
        /// Reads the level back from m_navigationParameters with 1 as the fallback. It requests a
        /// new start payload only to replace m_gameResultId, and rebuilds the board without waiting
        /// for that reply.
        /// </summary>
        private void OnCancelComplete(CYDAVIKWebServicesResponse<Payload> payload)
        {
            int level = ParseForCurrentLevel(m_navigationParameters, 1);

            // Send new request
            if (m_fromUserArt)
            {
                MakeFromUserArt(m_navigationParameters[USER_ART_PATH_KEY], level.ToString(), OnApiRequestUpdateGameResultId);
            }
            else
            {
                m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>>(m_navigationParameters, OnApiRequestUpdateGameResultId);
            }

            SetupLevel(level, true);
        }

        /// <summary>
        /// Rebuilds the board for a level: resets the placed counter, refreshes the board image,
        /// recreates the pieces, cancels any running hint and applies the level's opacity and hint
        /// settings.
        /// </summary>
        protected override void SetupLevel(int level, bool hideLevelselector = false)
        {
            // Must be reset before new pieces are placed, since OnPiecePlaced compares it against
            // the full piece count.
            m_piecesPlaced = 0;
            m_toolBox.headerButton.SetText(level.ToString());

            if (board == null)
            {
                FindBoard();
            }

            board.ClearPieces();

            // Copy the board picture into the board image
            Texture2D boardTexture = board.boardTexture;
            // Both branches copy the full board texture into the sprite texture; SetPixels needs
            // the sprite texture to have the same pixel count, and Apply uploads the change.
            JigsawLevel levelData = board.activity.GetLevel<JigsawLevel>(level);
            if (levelData.m_hasShapeOverlay)
            {
                board.image.sprite.texture.SetPixels(boardTexture.GetPixels());
                board.image.sprite.texture.Apply();
            }
            else
            {
                Color[] pixels = board.boardTexture.GetPixels();
                board.image.sprite.texture.SetPixels(pixels);
                board.image.sprite.texture.Apply();
            }

            CreatePieces();

            // Cancel a running hint
            if (m_restoreBoardVisibility != null)
            {
                // Stopping the coroutine skips its restore step, so the tween is killed and the
                // button re-enabled here instead.
                StopCoroutine(m_restoreBoardVisibility);
                if (m_boardVisibilityTweener != null)
                {
                    m_boardVisibilityTweener.Kill(false);
                    m_boardVisibilityTweener = null;
                }
                m_toolBox.hintButton.interactable = true;
                m_restoreBoardVisibility = null;
            }

            Color boardColor = board.image.color;
            // Opacity is inverted into alpha: a background opacity of 0.3 leaves the board image
            // at alpha 0.7.
            boardColor.a = 1f - levelData.m_backgroundOpacity;
            board.image.color = boardColor;

            if (board.activity.GetLevel<JigsawLevel>(level).m_hasHintButton)
            {
                m_toolBox.ActivateHintButt(m_toolBox.hintButton);
            }
            else
            {
                m_toolBox.DeactivateHintButt(m_toolBox.hintButton);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // Only a level change passes true, which hides the selector once the new board is
            // ready.
            if (hideLevelselector)
            {
                m_levelSelector.RequestHide();
            }
        }

        /// <summary>
        /// Keeps the board as built and only replaces m_gameResultId, so later end or cancel calls
        /// target the new activity.
        /// </summary>
        protected void OnApiRequestUpdateGameResultId(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> apiResponse)
        {
            if (!apiResponse.m_success)
            {
                OnErrorOccured(JsonConvert.SerializeObject(apiResponse));
                return;
            }

            m_gameResultId = apiResponse.m_payload.m_game;
        }

        /// <summary>
        /// Builds one shared mask texture for all pieces and creates one JigsawPiece per edge cell.
        /// It then links neighbours, shuffles the preview list and scrolls it to the top.
        /// </summary>
        protected override void CreatePieces()
        {
            Texture2D puzzleTexture = new Texture2D(board.boardTexture.width, board.boardTexture.height, TextureFormat.ARGB32, false);
            puzzleTexture.filterMode = FilterMode.Point;
            Blitter.Blit(Blitter.ClearTexture, puzzleTexture);
            // Each piece gets an equal slice of the board texture: a 1024 by 768 texture with
            // boardX 4 and boardY 3 gives 256 by 256 pieces, and integer division drops any
            // remainder pixels.
            Vector2Int pieceSize = new Vector2Int(board.boardTexture.width / board.boardX, board.boardTexture.height / board.boardY);
            EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition> curveData = new EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition>();
            // For each edge direction, a curve mask is rendered, copied and blurred, and the sharp
            // copy is added back on top, giving a solid shape with a soft rim.
            foreach (EdgeEnum dir in curveData.AllEdges)
            {
                curveData[dir] = JigsawGameControl.instance.cutMaskRenderer.RenderToTexture(pieceSize, dir);
                RenderTexture blitTemp = RenderTexture.GetTemporary(curveData[dir].texture.width, curveData[dir].texture.height, 0, curveData[dir].texture.format);
                Graphics.Blit(curveData[dir].texture, blitTemp);
                curveData[dir].texture.Blur(0, 0.25f, 1, Blitter.BlurType.SgxGauss);
                Graphics.Blit(blitTemp, curveData[dir].texture, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.OneOne));
                RenderTexture.ReleaseTemporary(blitTemp);
            }

            // Row i runs over the first dimension of board.edges and column j over the second.
            for (int i = 0, i_max = board.edges.GetLength(0); i < i_max; ++i)
            {
                for (int j = 0, j_max = board.edges.GetLength(1); j < j_max; ++j)
                {
                    JigsawPiece piece = null;
                    GameObject go = new GameObject(string.Format("Piece R{0} C{1}", i, j));
                    piece = go.AddComponent<JigsawPiece>();
                    piece.PieceCreated += this.OnPieceCreated;

                    PieceSize extents = new PieceSize(pieceSize);
                    EdgesConfiguration configuration = board.edges[i, j];
                    // Rows are counted from the top but texture y grows upward, so with 3 rows of
                    // 256 pixels, row 0 lands at y = 512 and row 2 at y = 0.
                    Vector2Int pieceOffset = new Vector2Int(j * pieceSize.x, (i_max - 1 - i) * pieceSize.y);

                    // Each piece's mask starts cleared; CutIn edges add their curve mask, while
                    // CutOut edges only widen the piece's extents by the drawn curve size.
                    RenderTexture maskTemp = RenderTexture.GetTemporary(pieceSize.x, pieceSize.y, 0, RenderTextureFormat.ARGB32);
                    Graphics.Blit(Blitter.ClearTexture, maskTemp);

                    foreach (EdgeEnum dir in curveData.AllEdges)
                    {
                        if (configuration[dir] == EdgeTypeEnum.CutOut)
                        {
                            extents.extents[dir] = curveData[dir].drawnSize;
                        }
                        if (configuration[dir] == EdgeTypeEnum.CutIn)
                        {
                            Graphics.Blit(curveData[dir].texture, maskTemp, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.OneOne));
                        }
                    }

                    // ReadPixels copies from the active render target, so the mask is made active,
                    // copied into the piece's slot of the shared texture, and the target is then
                    // reset.
                    RenderTexture.active = maskTemp;
                    puzzleTexture.ReadPixels(new Rect(0, 0, maskTemp.width, maskTemp.height), pieceOffset.x, pieceOffset.y);
                    puzzleTexture.Apply();
                    RenderTexture.active = null;

                    RenderTexture.ReleaseTemporary(maskTemp);

                    piece.Initialize(board, configuration, new Vector2Int(j, i), extents, puzzleTexture, pieceOffset);
                }
            }

            // The curve textures are only needed while masks are drawn, so they are destroyed once
            // every piece is built.
            foreach (EdgeEnum dir in curveData.AllEdges)
            {
                UnityEngine.Object.Destroy(curveData[dir].texture);
            }

            // Setup Neighbors
            for (int index = 0; index < board.pieces.Count; ++index)
            {
                // Treats board.pieces as row-major with boardX per row: with boardX 4, index 5 is
                // row 1 and links to 1 above, 6 right, 9 below and 4 left. The row checks stop
                // index 3 from linking to index 4 on the next row.
                int row = index / board.boardX;
                if (index - board.boardX >= 0)
                {
                    board.pieces[index].SetNeighbor(board.pieces[index - board.boardX]);
                }
                if ((index < board.pieces.Count - 1) && ((index + 1) / board.boardX == row))
                {
                    board.pieces[index].SetNeighbor(board.pieces[index + 1]);
                }
                if (index + board.boardX <= board.pieces.Count - 1)
                {
                    board.pieces[index].SetNeighbor(board.pieces[index + board.boardX]);
                }
                if ((index > 0) && ((index - 1) / board.boardX == row))
                {
                    board.pieces[index].SetNeighbor(board.pieces[index - 1]);
                }
            }

            // These previews were added to the toolbox container by OnPieceCreated while the
            // pieces were initialized.
            var jigsawPieces = m_toolBox.GetContainer().GetComponentsInChildren<DragItem>();

            List<int> jigsawOrder = new List<int>();
            // Uh oh!  We need to display and shuffle the puzzle so it resizes so the jigsaw pieces are only so big.
            foreach (var item in jigsawPieces)
            {
                // Each preview gets a 130 by 130 minimum layout size, and its current sibling slot
                // is recorded for the shuffle.
                var le = item.gameObject.GetComponent<LayoutElement>();
                le.minHeight = 130;
                le.minWidth = 130;
                jigsawOrder.Add(item.gameObject.transform.GetSiblingIndex());
            }
            // Randomize placement
            int randomIndex = 0;
            List<int> shuffledOrder = new List<int>();
            // Draws the recorded slots without replacement, giving a random permutation of the
            // same slot numbers.
            while (jigsawOrder.Count > 0)
            {
                randomIndex = UnityEngine.Random.Range(0, jigsawOrder.Count);
                shuffledOrder.Add(jigsawOrder[randomIndex]);
                jigsawOrder.RemoveAt(randomIndex);
            }
            jigsawOrder = shuffledOrder;
            // Set index position
            for (int i = 0; i < jigsawPieces.Length - 1; ++i)
            {
                // Moves each preview to its drawn sibling slot, which reorders the scrolling list.
                jigsawPieces[i].transform.SetSiblingIndex(jigsawOrder[i]);
            }
            // hacky way to get this to scroll to the top of the list (to avoid weird visual bug inside of video player.
            if (m_toolBox != null)
            {
                var scrollRect = m_toolBox.GetComponentInChildren<ScrollRect>();
                if (scrollRect != null)
                {
                    // Layout is forced before and after setting the position, so the scroll rect
                    // measures the resized content and then shows its top.
                    Canvas.ForceUpdateCanvases();
                    scrollRect.verticalNormalizedPosition = 1;
                    Canvas.ForceUpdateCanvases();
                }
            }
        }


        /// <summary>
        /// A hint starts only when the board image is fully transparent. It fades to
        /// BOARD_HINT_ALPHA over half a second, locks the hint button and schedules the fade back
        /// after the level's hint duration. Because alpha must be 0 to get here,
        /// RestoreBoardVisibility returns it to 0.
        /// </summary>
        protected override void OnHintButtonClick()
        {
            float alpha = board.boardImage.color.a;
            if (alpha > 0)
            {
                return;
            }

            Color newAlpha = board.boardImage.color;
            newAlpha.a = JigsawGameControl.BOARD_HINT_ALPHA;
            m_boardVisibilityTweener = board.boardImage.DOColor(newAlpha, 0.5f);
            m_toolBox.hintButton.interactable = false;
            float timeDown = board.activity.GetLevel<JigsawLevel>(board.levelIndex).m_hintDuration;
            m_restoreBoardVisibility = RestoreBoardVisibility(alpha, timeDown);
            StartCoroutine(m_restoreBoardVisibility);
        }

        /// <summary>
        /// Does nothing when there is no completion sound or it is already playing; otherwise, once
        /// the sound is loaded, it silences rollover audio and plays it.
        /// </summary>
        protected override void OnListenButtonClick()
        {
            if ((m_puzzleCompletedSound == null) || (UnityAudioPlayerController.instance.IsPlaying(m_puzzleCompletedSound.m_uniqueId)))
            {
                return;
            }

            if (m_isCompletionAudioLoaded)
            {
                // Stop rollover audio and play puzzle completion audio
                UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.ROLLOVER_AUDIO);
                UnityAudioPlayerController.instance.PlaySound(m_puzzleCompletedSound, null, null);
            }
        }

        /// <summary>
        /// Handle of the pending restore, kept so SetupLevel can stop it if the level changes
        /// mid-hint.
        /// </summary>
        IEnumerator m_restoreBoardVisibility = null;
        Tweener m_boardVisibilityTweener = null; 
        /// <summary>
        /// Waits out the hint, re-enables the button and tweens the alpha back; clearing
        /// m_restoreBoardVisibility marks the hint as finished.
        /// </summary>
        IEnumerator RestoreBoardVisibility(float alpha, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            m_toolBox.hintButton.interactable = true;
            Color newAlpha = board.boardImage.color;
            newAlpha.a = alpha;
            m_boardVisibilityTweener = board.boardImage.DOColor(newAlpha, 0.5f);
            m_restoreBoardVisibility = null;
        }

        /// <summary>
        /// Called as each piece is built: its preview joins the toolbox list, and its placement is
        /// counted from then on.
        /// </summary>
        private void OnPieceCreated(JigsawPiece piece)
        {
            m_toolBox.AddToContainer(piece.previewDragItem.transform);
            piece.PiecePlaced += this.OnPiecePlaced;
        }

        private int m_piecesPlaced = 0;

        /// <summary>
        /// GameOver fires when the count equals the cell count, for example 12 on a 4 by 3 board,
        /// and only if a handler is subscribed.
        /// </summary>
        private void OnPiecePlaced(JigsawPiece piece)
        {
            m_piecesPlaced++;
            if (m_piecesPlaced == board.boardX * board.boardY && this.GameOver != null)
            {
                GameOver();
            }
        }

        /// <summary>
        /// Removes the listener added in Awake and clears the static cache so the instance property
        /// searches again.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
            m_instance = null;
        }

        /// <summary>
        /// Loads both helper prefabs from Resources, parents them under the controller and
        /// re-resolves their shaders before reading their renderers.
        /// </summary>
        private void InitializeHelperObjects()
        {
            var go = Instantiate(Resources.Load("JigsawCutMask")) as GameObject;
            go.transform.parent = this.transform;
            FixShaders(go);
            m_cutMaskRenderer = go.GetComponent<JigsawCutMaskRenderer>();

            go = Instantiate(Resources.Load("JigsawCurves")) as GameObject;
            go.transform.parent = this.transform;

            FixShaders(go);
            m_curveRenderer = go.GetComponent<JigsawCutMaskRenderer>();
        }

        /// <summary>
        /// Replaces each material's shader with the one Shader.Find returns for the same name, on
        /// every renderer in the hierarchy.
        /// </summary>
        private void FixShaders(GameObject go)
        {
            foreach (var transform in go.GetComponentsInChildren<Transform>())
            {
                if (transform.gameObject.GetComponent<Renderer>() != null)
                {
                    foreach (var material in transform.gameObject.GetComponent<Renderer>().materials)
                    {
                        material.shader = Shader.Find(material.shader.name);
                    }
                }
            }
        }
    }
}
