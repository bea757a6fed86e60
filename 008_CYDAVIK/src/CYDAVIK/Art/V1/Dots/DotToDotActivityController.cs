/*
 * Runs a dot-to-dot activity. On start it requests the activity payload from the web service,
 * stores it, starts audio and analytics, and loads asset bundles. Once the bundles load, it
 * instantiates the root UI and gives the payload to the scene controller. CreateLevelSelector must
 * run before ChangeUItoPaintingPages, because it picks the phone or tablet holder that the toolbox
 * animation later hides. Confirming a different level cancels the running activity and requests
 * the start payload again. Board helpers size the board from screen height, texture size and
 * canvas scale, and level-end coroutines animate the board before the switch to painting pages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.ArtActivities.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotActivityController : ActivityControllerBase
    {
        private const string MAIN_PREFAB_NAME = "DotToDotUI";
        private const string BACK_BUTTON_NAME = "BackButton";
        private const string BUNDLE_ID = "dottodotui";
        private const string LEVEL_SELECT_BUTTON_PHONE = "PhoneUI";
        private const string LEVEL_SELECT_BUTTON_TABLET = "TabletUI";
        private const int DEFAULT_DIFFICULTY_LEVEL = 1;
        /// <summary>
        /// Squared-distance threshold between current and target scale; once the gap is at or below
        /// it, ScaleBoardSmoothly stops lerping and fires its callback.
        /// </summary>
        private const float FLOAT_RESTRICTOR = 0.00001f;
        private const float MOVE_IN_DURATION = 0.8f;
        /// <summary>
        /// Local z that setCanvasVisibility(false) gives this GameObject; showing it again restores
        /// m_defaultPositionZ.
        /// </summary>
        private const float INVISIBLE_POSITION_Z = 150f;
        /// <summary>
        /// Margin subtracted from the free space beside the board in ScaleBoardForPhones; a
        /// shortfall below this margin shrinks the board.
        /// </summary>
        public static readonly float TEXTURE_OFFSET_FROM_SCREE_BOARDS = 60.0f;

        private Transform m_uiParent;
        private LevelSelector m_levelSelector;
        private UILayer m_uiLayer;
        private DotToDotDrawingController m_ddDrawController;
        private DotToDotViewBuilder m_ddViewBuilder;
        private Button m_levelSelectButton;
        private Text m_titleText;
        private Transform m_holderUIForPhoneTablet;
        private float m_defaultPositionZ;

        /// <summary>
        /// Copied into the drawing controller and view builder on each level confirm; while true,
        /// OnLevelConfirm also scales the board at level begin.
        /// </summary>
        private bool m_isScalingNeededOnTheStart = true;

        /// <summary>
        /// Last confirmed level, 1-based; OnLevelConfirm compares it with the new pick to decide
        /// whether to restart the activity, and passes level - 1 to SetLevelDifficultyIC.
        /// </summary>
        private int m_level = DEFAULT_DIFFICULTY_LEVEL;

        /// <summary>
        /// Null until OnStartActivityPayloadComplete or OnChangeLevelStartActivityPayloadComplete
        /// stores a payload of this exact generic type.
        /// </summary>
        public StartDotsActivityPayload<DotsLevel> dotsPayload { get { return m_startActivityPayload as StartDotsActivityPayload<DotsLevel>; } }
        public Button levelSelectButton { get { return m_levelSelectButton; } }

        /// <summary>
        /// AddComponent runs Awake on an active GameObject straight away, so multi-touch is already
        /// off before the object is parented.
        /// </summary>
        public static DotToDotActivityController Create(Transform parent)
        {
            GameObject go = new GameObject(typeof(DotToDotActivityController).ToString());
            DotToDotActivityController instance = go.AddComponent<DotToDotActivityController>();
            go.transform.SetParent(parent);

            return instance;
        }

        /// <summary>
        /// Returns the first active instance in the scene, or logs an error and returns null, which
        /// callers must handle.
        /// </summary>
        public static DotToDotActivityController Find()
        {
            DotToDotActivityController controller = GameObject.FindObjectOfType<DotToDotActivityController>();
            if (controller == null)
            {
                Debug.LogError("Can't find instance of DotToDotActivityController!");
            }
            return controller;
        }

        /// <summary>
        /// Falls back to level 1 when the dictionary is null or has no "level" key; {"level":"3"}
        /// gives 3, and a non-numeric value makes int.Parse throw.
        /// </summary>
        private static int ParseForCurrentLevel(Dictionary<string, string> navigationParameters)
        {
            int level = DEFAULT_DIFFICULTY_LEVEL;
            if (navigationParameters != null)
            {
                if (navigationParameters.ContainsKey("level"))
                {
                    level = int.Parse(navigationParameters["level"]);
                }
            }

            return level;
        }

        
        protected override void Awake()
        {
            base.Awake();
            //Block multi touch
            Input.multiTouchEnabled = false;
        }

        public override void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        { 
            base.OnActivityStarting(activityStartParameters);

            // The response goes to OnStartActivityPayloadComplete, which continues the start-up
            // chain.
            CallStartActivityApi<CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>>>(response => OnStartActivityPayloadComplete(response), "dot to dot");
        }

        /// <summary>
        /// On failure it reports the error and returns before any payload, audio or bundle work, so
        /// the UI is never built.
        /// </summary>
        public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>> response)
        {
            CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>> webResponse = response;

            if (!webResponse.m_success)
            {
                OnErrorOccured("Payload response failed!");
                return;
            }

            // Save payload
            m_startActivityPayload = webResponse.m_payload;

            InitializeAudio(webResponse.m_payload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths);

            // Takes the first key in the bundle-info dictionary's enumeration order as the content
            // bundle key; an empty dictionary makes the [0] index throw.
            m_cidBundleKey = webResponse.m_payload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList()[0];

            // Bundle types are combined with bitwise OR and assigned before GetCommonRequests is
            // called on the next line.
            m_bundlesMask = BundleType.ArtToolbox | BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks | BundleType.LevelSelector;
            // Set up the requests
            List<BundleLoadRequest> bundleRequests = GetCommonRequests();

            // Log Analytics
            UnityAnalyticsHandler.LogActivityStart(webResponse.m_payload.m_engineInfo.m_activityInfo.m_id,
                webResponse.m_payload.m_game, webResponse.m_payload.m_engineInfo.m_activityInfo.m_type, webResponse.m_payload.m_engineInfo.m_contentInfo.m_level);

            // Load the things we need
            bundleRequests.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant));
            // The content bundle is queued after the UI bundle; OnBundlesLoadComplete runs when
            // the loader finishes.
            bundleRequests.Add(new BundleLoadRequest(m_cidBundleKey, m_cidBundleVariant));
            
            ActivityBundleLoader.Instance.LoadBundles(bundleRequests, OnBundlesLoadComplete);
        }

        /// <summary>
        /// Handles the restart after a level change. Unlike the first-start handler, it also guards
        /// against a null response or payload, and it only replaces the stored payload: no bundles
        /// are reloaded and no UI is rebuilt.
        /// </summary>
        public void OnChangeLevelStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>> response)
        {
            CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>> webResponse = response;

            if (webResponse == null || !webResponse.m_success || webResponse.m_payload == null)
            {
                OnErrorOccured("Payload response failed!");
                return;
            }

            m_startActivityPayload = webResponse.m_payload;
        }

        /// <summary>
        /// Only FAILED counts as an error; any other status initialises the tool masks and then
        /// builds the UI from the stored payload.
        /// </summary>
        void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
        {
            if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED)
            {
                OnErrorOccured("BundleDownloadFailed");
                return;
            }

            InitializeToolMasksController();
            Initialize(dotsPayload);
        }

        void Initialize(StartDotsActivityPayload<DotsLevel> payload)
        {
            GameObject dotToDoUI = CreateRootUI();

            m_deviceType = QualityManager.GetDeviceType();

            // Hands the payload to the first active DotToDotSceneController under the new root; if
            // there is none, the [0] index throws.
            dotToDoUI.GetComponentsInChildren<DotToDotSceneController>()[0].CreateModelAndDocumentUsingJSON(payload);

            m_titleText = dotToDoUI.transform.Find("Title").GetComponent<Text>();

            //Deactivate title text for phone 
            if (deviceType == HandheldType.PHONE)
            {
                m_titleText.gameObject.SetActive(false);
            }
            
        }

        /// <summary>
        /// Loads the prefab from Resources by name, then sets up the camera's UI layer canvas
        /// before the scaler adapts the new root to the device profile.
        /// </summary>
        GameObject CreateRootUI()
        {
            GameObject dotToDotUIPrefab = null;
            dotToDotUIPrefab = Resources.Load<GameObject>(MAIN_PREFAB_NAME);

            GameObject uiRoot = GameObject.Instantiate(dotToDotUIPrefab);
            ActivityCameraController.Find().InitializeUILayerCanvas();

            // Scale UI to match device profile
            CanvasScalerInitialization.Init(uiRoot);

            return uiRoot;
        }   

        public override void OnActivityStarted()
        {
            base.OnActivityStarted();

            // engineType stays null if any link in the payload chain is missing, and the load
            // event is logged anyway.
            string engineType = null;
            StartDotsActivityPayload<DotsLevel> payload = m_startActivityPayload as StartDotsActivityPayload<DotsLevel>;
            if (payload != null && payload.m_engineInfo != null && payload.m_engineInfo.m_activityInfo != null)
                engineType = payload.m_engineInfo.m_activityInfo.m_engineType;

            UnityAnalyticsHandler.LogActivityLoaded("LoadActivity", engineType);
        }

        /// <summary>
        /// Needs InitializeSelector to have run first, because the coroutine hides
        /// m_holderUIForPhoneTablet, which is set there.
        /// </summary>
        public void ChangeUItoPaintingPages(RectTransform artToolboxHolder, System.Action callback = null)
        {
            m_titleText.gameObject.SetActive(false);
            StartCoroutine(ShiftArtToolboxAnimation(artToolboxHolder, callback));
        }

        /// <summary>
        /// The 0.5 s wait outlasts the 0.4 s slide-out, so the holder is hidden only after the
        /// toolbox has moved; the second 0.4 s wait lets the slide-back finish before the callback.
        /// </summary>
        IEnumerator ShiftArtToolboxAnimation(RectTransform artToolboxHolder, System.Action callback = null)
        {
            //wait because of the error with RectTransform - "Attempting to access local rect of object that is not a RectTransform"
            yield return new WaitForFixedUpdate();
            // DOKill stops any running tween on the holder so it does not fight the new move.
            artToolboxHolder.DOKill();
            artToolboxHolder.DOLocalMoveX(ArtToolBox.GetWidth(), 0.4f);
            yield return new WaitForSeconds(0.5f);

            m_holderUIForPhoneTablet.gameObject.SetActive(false);
            yield return null;
            // The third argument turns on DOTween snapping, so the holder ends on whole-number
            // positions.
            artToolboxHolder.DOLocalMoveX(0f, 0.4f, true);
            yield return new WaitForSeconds(0.4f);
            if (callback != null)
                callback();
            yield return null;
        }

        public void CreateLevelSelector(int maxLevelsNumber)
        {
            InitializeSelector(maxLevelsNumber);
        }

        /// <summary>
        /// Moves the back button to the top first, then builds the selector and subscribes
        /// OnLevelConfirm. It activates every child of the holder that matches the device type,
        /// hides the other holder, and wires the first Button found to show the selector. The saved
        /// level is applied one frame later.
        /// </summary>
        public void InitializeSelector(int maxLevel)
        {
            ChangeBackButtonLayerPosition();
            m_levelSelector = LevelSelector.Create();
            m_levelSelector.Initialize(maxLevel, false);
            m_levelSelector.ConfirmLevel += OnLevelConfirm;
            if (m_deviceType == HandheldType.PHONE)
            {
                // GameObject.Find only sees active objects, so both holders must be active here,
                // or Find returns null and the following calls throw.
                m_holderUIForPhoneTablet = GameObject.Find(LEVEL_SELECT_BUTTON_PHONE).transform;
                GameObject.Find(LEVEL_SELECT_BUTTON_TABLET).SetActive(false);
                for (int i = 0; i < m_holderUIForPhoneTablet.childCount; i++)
                {
                    m_holderUIForPhoneTablet.GetChild(i).gameObject.SetActive(true);
                }
                // The first Button among the holder's active children becomes the level-select
                // button that OnLevelConfirm later relabels.
                m_levelSelectButton = m_holderUIForPhoneTablet.GetComponentsInChildren<Button>()[0];
            }
            else
            {
                m_holderUIForPhoneTablet = GameObject.Find(LEVEL_SELECT_BUTTON_TABLET).transform;
                GameObject.Find(LEVEL_SELECT_BUTTON_PHONE).SetActive(false);
                for (int i = 0; i < m_holderUIForPhoneTablet.childCount; i++)
                {
                    Transform holder = m_holderUIForPhoneTablet.GetChild(i);
                    holder.gameObject.SetActive(true);
                }
                m_levelSelectButton = m_holderUIForPhoneTablet.GetComponentsInChildren<Button>()[0];
            }

            m_levelSelectButton.onClick.AddListener(m_levelSelector.RequestShow);

            StartCoroutine(DelayedSetLevel());
        }

        /// <summary>
        /// Caches the UILayer on first use; SetAsLastSibling puts the back button last among its
        /// siblings, so it draws over UI added before it, such as the selector.
        /// </summary>
        private void ChangeBackButtonLayerPosition()
        {
            if (m_uiLayer == null)
            {
                m_uiLayer = UILayer.Find();
            }

            GameObject backButton = m_uiLayer.gameObject.transform.Find(BACK_BUTTON_NAME).gameObject;
            if (backButton != null)
                backButton.GetComponent<RectTransform>().SetAsLastSibling();
        }

        /// <summary>
        /// Fits the texture height to the screen and takes 0.04 off. With a screen height of 1536,
        /// a texture height of 768 and a canvas scale factor of 1, the scale is 2 - 0.04 = 1.96.
        /// The scale is animated, and OnBoardScaled then switches to painting pages.
        /// </summary>
        public void ScaleBoardAtLevelEnd(GameObject board, Texture2D texture)
        {
             float designScaleFactor = UILayer.Find().gameObject.GetComponent<Canvas>().scaleFactor;
             float scaleFactorTexture = Screen.height / (texture.height * designScaleFactor) - 0.04f;
             Vector3 scaleOfBoard = new Vector3(scaleFactorTexture, scaleFactorTexture, 1f);
             StartCoroutine(ScaleBoardSmoothly(board.transform, scaleOfBoard, OnBoardScaled));
        }

        /// <summary>
        /// Moves the board over MOVE_IN_DURATION and then calls OnBoardRepositioned.
        /// </summary>
        public void RepositionBoardAtLevelEnd(GameObject board, Vector3 targetPosition)
        {
            StartCoroutine(PositionBoardSmoothly(board.transform, targetPosition, OnBoardRepositioned));
        }

        /// <summary>
        /// Fits the texture height to the screen. If the free width beside the board is below the
        /// margin, the scale shrinks by the shortfall. Example: width 1000 at scale 1.5 gives
        /// wBoard 1500; free space 20 with margin 60 gives wScreen 1460, so the scale becomes 1.5 ×
        /// 1460/1500 = 1.46. The board's z scale is kept.
        /// </summary>
        public void ScaleBoardForPhones(GameObject board, Texture2D texture)
        {
            float designScaleFactor = UILayer.Find().gameObject.GetComponent<Canvas>().scaleFactor;
            float scaleFactorTexture = Screen.height / (texture.height * designScaleFactor);
            float freeSpace = GetFreeSpaceBetweenBoardAndToolbox(texture);

           
            if (freeSpace - TEXTURE_OFFSET_FROM_SCREE_BOARDS < 0)
            {
                float wBoard = texture.width * scaleFactorTexture;
                float wScreen = texture.width * scaleFactorTexture + freeSpace - TEXTURE_OFFSET_FROM_SCREE_BOARDS;
                scaleFactorTexture *= wScreen / wBoard;
            }
            
            Vector3 scaleOfBoard = new Vector3(scaleFactorTexture, scaleFactorTexture, board.transform.localScale.z);
            board.transform.localScale = scaleOfBoard;

            if (m_ddViewBuilder == null)
            {
                m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
            }
        }

        /// <summary>
        /// Width left after the toolbox and the height-fitted texture. Example: a UI layer 2048
        /// wide, a 300-wide toolbox and a 1000-wide texture at scale 1.5 give 2048 - 300 - 1500 =
        /// 248; a negative result means overlap.
        /// </summary>
        public float GetFreeSpaceBetweenBoardAndToolbox(Texture2D texture)
        {
            if (m_uiLayer == null)
            {
                m_uiLayer = UILayer.Find();
            }

            float uiLayerText = m_uiLayer.GetComponent<RectTransform>().sizeDelta.x;
            float designScaleFactor = m_uiLayer.gameObject.GetComponent<Canvas>().scaleFactor;
            float scaleFactorTexture = Screen.height / (texture.height * designScaleFactor);
            float freeSpace = uiLayerText - ArtToolBox.GetWidth() - texture.width * scaleFactorTexture;

            return freeSpace;
        }

        /// <summary>
        /// Uses a fixed uniform 1.2 scale whatever the texture size, then caches the view builder
        /// as the phone path does.
        /// </summary>
        public void ScaleBoardForTablets(GameObject board, Texture2D texture)
        {
            Vector3 scaleOfBoard = new Vector3(1.2f, 1.2f, 1);
            board.transform.localScale = scaleOfBoard;

            if (m_ddViewBuilder == null)
            {
                m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
            }
        }

        /// <summary>
        /// A different level sends a cancel request, whose completion requests the start payload
        /// again, and stores the level in the navigation parameters. Every confirm then plays the
        /// sound, fetches the drawing controller and view builder singletons on first use, passes
        /// the scaling flag on, hides the active layer, and runs the difficulty command with a
        /// 0-based index (level 3 → 2).
        /// </summary>
        protected void OnLevelConfirm(int level)
        {
            if (level != m_level)
            {
                SendCancelActivityRequest(m_startActivityPayload.m_game.ToString(), OnCancelComplete);

                // The indexer adds or overwrites the key, so a later ParseForCurrentLevel reads
                // the new level; m_navigateParameters must not be null here.
                m_navigateParameters["level"] = level.ToString();
            }

            m_level = level;

            PlaySelectDifficultySound(level);

            if (m_ddDrawController == null)
            {
                m_ddDrawController = DotToDotDrawingController.instance;
            }

            m_ddDrawController.isScalingNeededOnTheStart = m_isScalingNeededOnTheStart;

            if (m_ddViewBuilder == null)
            {
                m_ddViewBuilder = DrawingViewBuilder.instance as DotToDotViewBuilder;
            }
            m_ddViewBuilder.isScalingNeeded = m_isScalingNeededOnTheStart;

            if (m_isScalingNeededOnTheStart)
            {
                DotToDotDrawingController.instance.ScaleBoardOnLevelBegin();
            }
            m_ddViewBuilder.DeactiveActiveLayerGameObject();
            Facade.instance.Run(new SetLevelDifficultyIC(level - 1));

            // Writes the number into the second TextMeshProUGUI under the button; the button needs
            // at least two of them or this throws.
            levelSelectButton.GetComponentsInChildren<TextMeshProUGUI>()[1].text = level.ToString();
        }

        /// <summary>
        /// Ignores the cancel response and always requests the start payload again, which
        /// OnChangeLevelStartActivityPayloadComplete stores.
        /// </summary>
        private void OnCancelComplete(CYDAVIKWebServicesResponse<Payload> payload)
        {
            CallStartActivityApi<CYDAVIKWebServicesResponse<StartDotsActivityPayload<DotsLevel>>>(response =>
                   OnChangeLevelStartActivityPayloadComplete(response), "dot to dot");
        }

        void OnLevelAccepted(int level)
        {
            // Writes into the second legacy Text under the button, not a TextMeshProUGUI as
            // OnLevelConfirm does.
            levelSelectButton.GetComponentsInChildren<Text>()[1].text = level.ToString();
        }

        /// <summary>
        /// Callback of ScaleBoardAtLevelEnd: starts the painting-pages conversion and hides the
        /// title.
        /// </summary>
        public void OnBoardScaled()
        {
            DotToPaintingPagesConverter.Find().ChangeActivityToPaintingPages();
            m_titleText.gameObject.SetActive(false);
        }

        public void OnBoardRepositioned()
        {
        }

        public void OnAcceptButtonPressed()
        {
            m_levelSelector.RequestHide();
        }

        public void OnCancelButtonPressed()
        {
            m_levelSelector.RequestHide();
        }

        /// <summary>
        /// Moves this controller's own GameObject along z: hiding happens at once, while showing
        /// waits until the end of the frame.
        /// </summary>
        void setCanvasVisibility(bool isVisible)
        {
            Vector3 newPosition = Vector3.zero;
            if (isVisible)
            {
                newPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, m_defaultPositionZ);
                StartCoroutine(SetCanvasVisible(newPosition));
            }
            else
            {
                newPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, INVISIBLE_POSITION_Z);
                gameObject.transform.localPosition = newPosition;
            }
        }

        IEnumerator SetCanvasVisible(Vector3 position)
        {
            yield return new WaitForEndOfFrame();
            gameObject.transform.localPosition = position;
        }

        /// <summary>
        /// Each frame closes a fraction 8 × deltaTime of the remaining gap (about 13% at 60 fps),
        /// an exponential approach that ends within FLOAT_RESTRICTOR; the board must stay alive
        /// until then, or the loop throws.
        /// </summary>
        IEnumerator ScaleBoardSmoothly(Transform board, Vector3 targetScale, System.Action callback)
        {
            yield return new WaitForFixedUpdate();
            float speed = 8; 
            while ((board.localScale - targetScale).sqrMagnitude > FLOAT_RESTRICTOR)
            {
                board.localScale = Vector3.Lerp(board.localScale, targetScale, speed * Time.deltaTime);
                
                yield return null;
            }

            callback();
            yield return null;
        }

         /// <summary>
         /// DOMove sets the world position, not the local one; the wait matches the tween length,
         /// so the callback runs once the move has finished.
         /// </summary>
         IEnumerator PositionBoardSmoothly(Transform board, Vector3 targetPosition, System.Action callback)
        {
            yield return new WaitForFixedUpdate();
            board.DOKill();
            board.DOMove(targetPosition, MOVE_IN_DURATION);
            yield return new WaitForSeconds(MOVE_IN_DURATION);

            callback();
            yield return null;
        }

        /// <summary>
        /// Runs a frame after InitializeSelector, so the selector is used only after its creation
        /// frame has passed.
        /// </summary>
        private IEnumerator DelayedSetLevel()
        {
            // Wait a frame then set the level
            yield return null;

            int level = ParseForCurrentLevel(m_navigateParameters);
            m_levelSelector.SetLevel(level);
        }
    }
}
