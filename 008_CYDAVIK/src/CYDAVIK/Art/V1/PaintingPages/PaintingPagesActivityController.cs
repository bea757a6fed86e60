/*
 * Drives startup of the painting activity through a chain of callbacks. OnActivityStarting turns
 * off multi-touch and requests the start payload. A successful response logs analytics, stores the
 * activity and payload, and requests the common, UI and content bundles. Once the bundles are
 * loaded, the UI prefab is instantiated, the scene controller builds its document from the payload
 * and content bundle, and the instructions and audio begin. The payload in m_startActivityPayload
 * and the bundle key m_cidBundleKey are set in earlier callbacks and read in later ones.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Art.V1.InstructionDialog;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesActivityController : ActivityControllerBase
    {
        /// <summary>
        /// Loaded from Resources in CreateRootUI, while BUNDLE_ID names the UI asset bundle
        /// requested next to the content bundle.
        /// </summary>
        private const string MAIN_PREFAB_NAME = "ColoringPagesUI";
        private const string BUNDLE_ID = "coloringpagesui";
        public const string WRITE_ACTIVITY_TYPE = "write_color";
        public const string INTRO_AUDIO_ID = "intro_audio";

        private GameObject m_uiLayerRootObject;

        private Button m_backButton;

        /// <summary>
        /// Set only after a successful payload response; until then it is null.
        /// </summary>
        private PaintActivity m_activity;

        public PaintActivity paintActivity
        {
            get { return m_activity; }
        }

        /// <summary>
        /// Null until OnStartActivityPayloadComplete stores the payload, or if the stored payload
        /// is of a different type.
        /// </summary>
        public StartPaintingActivityPayload coloringPayload
        {
            get { return m_startActivityPayload as StartPaintingActivityPayload; }
        }

        public static PaintingPagesActivityController Create(Transform parent)
        {
            // The new GameObject is named after the controller type, gets the component, and is
            // parented under the given transform.
            var aControllerObject = new GameObject(typeof(PaintingPagesActivityController).ToString());
            var aController = aControllerObject.AddComponent<PaintingPagesActivityController>();
            aControllerObject.transform.SetParent(parent);

            return aController;
        }

        public static PaintingPagesActivityController Find()
        {
            var controller = FindObjectOfType<PaintingPagesActivityController>();

            // Returns null after logging an error when no controller exists in the scene.
            if (controller == null)
            {
                Debug.LogError("Can't find instance of PaintingPagesActivityController!");
            }

            return controller;
        }

        public override void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        {
            base.OnActivityStarting(activityStartParameters);
            // With multi-touch disabled, Unity reports at most one touch while painting.
            Input.multiTouchEnabled = false;
            // The response is handled by OnStartActivityPayloadComplete.
            CallStartActivityApi<CYDAVIKWebServicesResponse<StartPaintingActivityPayload>>(OnStartActivityPayloadComplete, "painting");
        }

        public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartPaintingActivityPayload> response)
        {
            var startPaintingResponse = response;
            // A failed response stops the flow before any activity or payload state is stored.
            if (!startPaintingResponse.m_success)
            {
                OnErrorOccured("Payload reasponse failed");
                return;
            }
            UnityAnalyticsHandler.LogActivityStart(response.m_payload.m_engineInfo.m_activityInfo.m_id, response.m_payload.m_game, response.m_payload.m_engineInfo.m_activityInfo.m_type, null);

            m_activity = new PaintActivity(startPaintingResponse.m_payload);
            // Stored before MakeBundleRequests, which reads it back through coloringPayload.
            m_startActivityPayload = startPaintingResponse.m_payload;
            MakeBundleRequests();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void MakeBundleRequests()
        {
            // The content bundle key is the first key of the payload's bundle map; an empty map
            // makes the [0] index throw.
            m_cidBundleKey = coloringPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList<string>()[0];
            // The mask is set before GetCommonRequests is called.
            m_bundlesMask = BundleType.ArtToolbox | BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks;
            List<BundleLoadRequest> bundleRequests = GetCommonRequests();
            bundleRequests.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant));
            bundleRequests.Add(new BundleLoadRequest(m_cidBundleKey, m_cidBundleVariant));
            ActivityBundleLoader.Instance.LoadBundles(bundleRequests, OnBundlesLoadComplete);
        }

        private void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
        {
            // Only FAILED aborts; every other status continues with the UI setup.
            if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED)
            {
                OnErrorOccured("Bundle download failed");
                return;
            }

            InitializeToolMasksController();

            m_uiLayerRootObject = CreateRootUI();
            // Takes the first scene controller found under the instantiated prefab; [0] throws if
            // there is none.
            var paintingController = m_uiLayerRootObject.GetComponentsInChildren<PaintingPagesSceneController>()[0];
            // Fetches the content bundle by the key chosen in MakeBundleRequests.
            paintingController.CreateModelAndDocumentUsingJSON(coloringPayload, ActivityBundleLoader.Instance.GetAssetBundle(m_cidBundleKey));

            m_deviceType = QualityManager.GetDeviceType();

            string infoSound = coloringPayload.m_engineInfo.m_activityInfo.m_sound;
            string infoText = coloringPayload.m_engineInfo.m_activityInfo.m_description;

            InitializeInstructionPopup(infoText, infoSound, INTRO_AUDIO_ID);
        }

        private void InitializeInstructionPopup(string infoText, string infoSound, string introAudioId)
        {
            //Show text
            if (!string.IsNullOrEmpty(infoText))
            {
                // Accept and cancel both close the same way, and background music waits until the
                // popup closes; without text, the else branch starts the music at once.
                ShowInstructionPopup("Instructions", infoText,
                    () =>
                    {
                        OnInstructionPopupClose();
                    },
                    () =>
                    {
                        OnInstructionPopupClose();
                    });
            }
            else
            {
                InitializeAudio(coloringPayload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths);
            }

            //Play voice instruction if non empty
            if (!string.IsNullOrEmpty(infoSound))
            {
                var soundConfig = new SoundConfigParamObject();
                soundConfig.m_uniqueId = coloringPayload.m_engineInfo.m_activityInfo.m_sound;
                // The clip URL joins contentUrl with the start-audio path, so infoSound only
                // decides whether the clip plays.
                soundConfig.m_pathToClip = contentUrl + coloringPayload.m_engineInfo.m_contentInfo.m_activityStartAudioPath;
                // The final id is introAudioId, the same id that OnInstructionPopupClose stops.
                soundConfig.m_uniqueId = introAudioId;
                UnityAudioPlayerController.instance.PlaySound(soundConfig, null, null);
            }
        }

        /// <summary>
        /// Stops the voice instruction before the background music starts, so the two do not
        /// overlap.
        /// </summary>
        private void OnInstructionPopupClose()
        {
            UnityAudioPlayerController.instance.StopSound(INTRO_AUDIO_ID);
            InitializeAudio(coloringPayload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths);
        }

        private void ShowInstructionPopup(string title, string message, System.Action Accept, System.Action Cancel)
        {
            var parameters = new InstructionPopup.Parameters
            {
                m_title = title,
                m_message = message,
                m_acceptCallback = Accept,
                m_cancelCallback = Cancel
            };

            UILayer instructionLayer = UILayer.Find();
            InstructionPopup popup = InstructionPopup.Create(instructionLayer, parameters);
            // The popup is shown modally on the UI layer first and then asked to show itself.
            instructionLayer.ShowModal(popup);
            popup.Show();
        }

        private GameObject CreateRootUI()
        {
            GameObject prefab = null;
            GameObject instantiated = null;
            prefab = Resources.Load<GameObject>(MAIN_PREFAB_NAME);
            instantiated = Instantiate(prefab);
            // The camera's UI canvas is initialised after the prefab is instantiated, and then the
            // scaler is set up on the new instance.
            ActivityCameraController.Find().InitializeUILayerCanvas();
            CanvasScalerInitialization.Init(instantiated);
            return instantiated;
        }
    }
}
