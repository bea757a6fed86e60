/*
 * Starts a paint-by activity and builds its UI. OnActivityStarting calls SendRequest, which stores
 * the difficulty and calls the start-activity API. The first successful response loads the audio
 * and bundles, then creates the UI once and initializes. Later responses skip straight to
 * Initialize. Initialize has the scene controller build the model and document and keeps drawing
 * blocked until CreateLevelSelector finishes wiring the side tray and level selector. Picking a
 * new level cancels the activity, and the cancel callback re-sends the request with the level
 * stored in m_navigateParameters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByActivityController : ActivityControllerBase
    {
        public delegate void OnUICreatedDelegate();
        public OnUICreatedDelegate OnUICreatedEvent;

        public const int ID_DRAWING_LAYER = 300;
        const string MAIN_PREFAB_NAME = "PaintByUI";
        const string BUNDLE_ID = "paintbyui";

        /// <summary>
        /// Cast with "as", so this is null until a payload of this exact generic type has been
        /// stored.
        /// </summary>
        public StartPaintByActivityPayload<PaintByLevel> paintbyPayload
        {
            get { return m_startActivityPayload as StartPaintByActivityPayload<PaintByLevel>; }
        }

        int m_levels;
        Transform m_uiParent;
        SideTray m_sideTray;
        LevelSelector m_levelSelector;
        PaintByDrawingController m_paintByDrawingController;
        /// <summary>
        /// Set to true before the bundles start loading, so any later response, such as after a
        /// level change, goes straight to Initialize instead of loading again.
        /// </summary>
        bool isBundleLoadCompleted;
        int m_difficultyLevel;
        UILayer m_uiLayer;
        
        public static PaintByActivityController Create(Transform parent)
        {
            var instance = new GameObject(typeof(PaintByActivityController).ToString());
            var activityController = instance.AddComponent<PaintByActivityController>();
            instance.transform.SetParent(parent);

            return activityController;
        }

        public static PaintByActivityController Find()
        {
            var activityController = FindObjectOfType<PaintByActivityController>();
            
            if (activityController == null)
            {
                Debug.LogError("Can't find instance of PaintByActivityController!");
            }

            return activityController;
        }
        
        protected override void Awake()
        {
            base.Awake();
            // The multi-touch setting is a Unity global, so it applies to the whole app from this
            // point on.
            UnityEngine.Input.multiTouchEnabled = false;
        }

        public override void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        {
            base.OnActivityStarting(activityStartParameters);
            SendRequest();
        }
        
        /// <summary>
        /// The level is kept both as an int and as a string in m_navigateParameters;
        /// OnCancelComplete parses the string back to resend the request.
        /// </summary>
        public void SendRequest(int difficulty = 1)
        {
            m_difficultyLevel = difficulty;
            m_navigateParameters["level"] = difficulty.ToString();
            CallStartActivityApi<CYDAVIKWebServicesResponse<StartPaintByActivityPayload<PaintByLevel>>>(OnStartActivityPayloadComplete, "paint by");
        }
        
        public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartPaintByActivityPayload<PaintByLevel>> response)
        {
            var cydavikResponse = response;

            if (!cydavikResponse.m_success)
            {
                OnErrorOccured("Payoad reasponse failed");
                return;
            }

            // Stored first because paintbyPayload reads it in the lines below and in Initialize.
            m_startActivityPayload = cydavikResponse.m_payload;
            UnityAnalyticsHandler.LogActivityStart(cydavikResponse.m_payload.m_engineInfo.m_activityInfo.m_id, cydavikResponse.m_payload.m_game, cydavikResponse.m_payload.m_engineInfo.m_activityInfo.m_type);

            
            if (!isBundleLoadCompleted)
            {
                isBundleLoadCompleted = true;
                InitializeAudio(paintbyPayload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths);

                // Uses the first key of the bundle-info dictionary; an empty dictionary makes the
                // indexer throw.
                m_cidBundleKey = paintbyPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList()[0];

                // The bit flags combine four bundle types for the shared requests built by
                // GetCommonRequests.
                m_bundlesMask = BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks | BundleType.LevelSelector;

                var bundlesToLoad = GetCommonRequests();
                // Two more requests join the common ones: this activity's UI bundle and the
                // content bundle named by the key above.
                bundlesToLoad.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant));
                bundlesToLoad.Add(new BundleLoadRequest(m_cidBundleKey, m_cidBundleVariant));
                ActivityBundleLoader.Instance.LoadBundles(bundlesToLoad, OnBundlesLoadComplete);
            }
            else
            {
                Initialize();
            }
        }

        void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
        {
            // On failure the error is reported and no UI is created or initialized.
            if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED)
            {
                OnErrorOccured("Bundle download failed");
                return;
            }
            
            CreateUI();
            Initialize();
        }
        
        void CreateUI()
        {
            // Guarded so the prefab is instantiated only once. Initialize reads m_uiLayer, so it
            // must not run before this has set it.
            if (m_uiLayer == null)
            {
                var doodleMain = Instantiate(Resources.Load(MAIN_PREFAB_NAME), Vector3.zero, Quaternion.identity);
                ActivityCameraController.Find().InitializeUILayerCanvas();
                m_uiLayer = UILayer.Find();
                m_uiParent = m_uiLayer.GetComponentInChildren<View>().transform;
            }
        }

        void Initialize()
        {
            //Create model and document with JSON
            PaintBySceneController paintBySceneController = m_uiLayer.GetComponentsInChildren<PaintBySceneController>()[0];
            if (paintBySceneController == null)
            {
                Debug.LogError("PaintBySceneController not found!");
            }
                
            // Passes the difficulty saved by the latest SendRequest call.
            paintBySceneController.CreateModelAndDocumentUsingJSON(paintbyPayload, m_difficultyLevel);
            m_paintByDrawingController = m_uiLayer.GetComponentInChildren<PaintByDrawingController>();
            // Drawing stays blocked until CreateLevelSelector clears the flag.
            m_paintByDrawingController.isBlocked = true;
            
            PlaySelectDifficultySound(m_difficultyLevel);
            // The coroutine unloads unused assets one frame later rather than during this call.
            StartCoroutine(UnoadUnusedAssets());
        }

        IEnumerator UnoadUnusedAssets()
        {
            // Yielding null defers the unload until the next frame.
            yield return null;
            Resources.UnloadUnusedAssets();
        }

        void m_sideTray_OnTabButtonClick()
        {
            // canShowLevelSelector is inherited; when it is false, tab clicks do nothing.
            if (canShowLevelSelector)
            {
                m_levelSelector.RequestShow();
            }
        }

        protected void OnLevelConfirm(int level)
        {
            m_sideTray.Show();

            // Confirming the current level only re-shows the tray. For example, moving from level
            // 1 to 3 cancels the activity and writes "3" to the parameters after the cancel call
            // is made; OnCancelComplete then calls SendRequest(3).
            if (level != m_difficultyLevel)
            {
                m_apiHandler.CancelActivity<CYDAVIKWebServicesResponse<Payload>>(paintbyPayload.m_game, m_navigateParameters, OnCancelComplete);
                m_navigateParameters["level"] = level.ToString();
                m_sideTray.ResetButtonDone();
            }
        }

        void OnCancelComplete(CYDAVIKWebServicesResponse<Payload> payload)
        {
            // int.Parse throws on a non-integer string; in this class the value is only ever
            // written from ints.
            SendRequest(int.Parse(m_navigateParameters["level"]));
        }

        public void CreateUIControls(int maxLevelsNumber)
        {
            // The side tray is created once and reused; the level selector step runs on every
            // call.
            if (m_sideTray == null)
            {
                m_sideTray = SideTray.Create(m_uiParent, ActivityBundleLoader.Instance.GetAssetBundle(BUNDLE_ID));
            }

            CreateLevelSelector(maxLevelsNumber);
        }

        public void CreateLevelSelector(int maxLevelsNumber)
        {
            // An existing selector is reused, and handlers are subscribed only when one is
            // created, so repeated calls do not double-subscribe.
            m_levelSelector = LevelSelector.Find();

            if (m_levelSelector == null)
            {
                m_levels = maxLevelsNumber;
                m_levelSelector = LevelSelector.Create();
                m_levelSelector.Initialize(m_levels, false);                
                m_levelSelector.ConfirmLevel += OnLevelConfirm;
                m_sideTray.OnTabButtonClick += m_sideTray_OnTabButtonClick;

                ActiveToolView.instance.isTapCenter = false;
                ActiveToolView.instance.SetCamera(ActivityCameraController.Find().getCamera);
            }

            // The selector and the tray both show the difficulty of the latest request.
            m_levelSelector.SetLevel(m_difficultyLevel);
            m_sideTray.SetLevel(m_difficultyLevel);
            // This clears the block set in Initialize, so taps only start counting once the
            // controls exist.
            m_paintByDrawingController.isBlocked = false;

            if (OnUICreatedEvent != null)
            {
                OnUICreatedEvent();
            }
        }

        public override void OnDestroy()
        {
            // Each handler is removed only if its source was created, mirroring the subscriptions
            // made in CreateLevelSelector.
            if (m_levelSelector != null)
            {
                m_levelSelector.ConfirmLevel -= OnLevelConfirm;
            }
            if (m_sideTray != null)
            {
                m_sideTray.OnTabButtonClick -= m_sideTray_OnTabButtonClick;
            }
            base.OnDestroy();
        }
    }
}
