/*
 * Unity scene controller that starts the dot-to-dot activity by running input commands through the
 * Facade in a fixed order. A model-creation command runs first, then a document command built from
 * a payload, from streaming assets or from a given texture. Board scaling by device type follows,
 * and last an activity-starting signal goes out through the Transmitter. It also toggles the
 * end-dialog blocker, moves the modal object to the front and hands end-of-activity output to the
 * activity controller.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotSceneController : DrawingSceneController
    {
        /// <summary>
        /// When set, Start builds the test model and document.
        /// </summary>
        [HideInInspector]
        public bool createTestMVCInstance;

        [HideInInspector]
        private bool emulateSmartphone;


        [SerializeField]
        private Image m_endDialogBlocker;
        [SerializeField]
        private GameObject m_modalAndTicketMachine;

        /// <summary>
        /// Cached activity controller, filled on first use by the bridge property.
        /// </summary>
        protected DotToDotActivityController m_bridge;
        public DotToDotSceneController() { }


        /// <summary>
        /// Looks up the activity controller lazily and caches it, so later reads skip the Find
        /// call.
        /// </summary>
        public DotToDotActivityController bridge
        {
            get
            {
                if (m_bridge == null)
                {
                    m_bridge = DotToDotActivityController.Find();
                }
                return m_bridge;
            }
        }

        private void Awake()
        {
            Init();
        }

        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Start runs after Awake, so Init has finished before any test model is built.
        /// </summary>
        private void Start()
        {
            if (createTestMVCInstance)
            {
                CreateTestModelAndDocument();
            }
        }

        public void SetModalAndTickectMachineAsLast()
        {
            // Moving it to the last sibling makes it render above the other UI siblings.
            m_modalAndTicketMachine.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Logs an error instead of throwing when the blocker reference is not assigned.
        /// </summary>
        public void SetEndDialogBlocker(bool active)
        {
            if (m_endDialogBlocker != null)
            {
                m_endDialogBlocker.gameObject.SetActive(active);
            }
            else
            {
                Debug.LogError("endDialogBlocker was not found");
            }
        }

        /// <summary>
        /// The model command runs first so the document command has a model to attach its document
        /// to; scaling follows once the document exists.
        /// </summary>
        public void CreateModelAndDocumentUsingJSON(StartDotsActivityPayload<DotsLevel> dotsPayload)
        {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new DotToDotLoadDocumentFromPayloadIC(dotsPayload));
            BoardScale();
            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void CreateModelAndDocumentUsingStreamingAssets()
        {
            // Loads the model and document from named files in streaming assets rather than from a
            // payload.
            Facade.instance.Run(new LoadModelIC(DocumentFolderType.STREAMING_ASSETS, "dottodotmodel", typeof(DotToDotModel)));
            Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1", typeof(DotToDotDocument)));
            BoardScale();
            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void CreateModelAndDocumentUsingResources(StartDotsActivityPayload<DotsLevel> dotsPayload, Texture2D mainTexture)
        {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new DotToDotLoadDocumentFromPayloadIC(dotsPayload, mainTexture));
            BoardScale();
            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        /// <summary>
        /// The test path skips board scaling.
        /// </summary>
        public void CreateTestModelAndDocument()
        {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new DotToDotCreateNewDocumentIC());
            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        /// <summary>
        /// Phones, or any device while emulateSmartphone is set, get phone scaling; tablets get
        /// tablet scaling; any other device type gets none.
        /// </summary>
        private void BoardScale()
        {
            if (QualityManager.GetDeviceType() == HandheldType.PHONE ||
                emulateSmartphone)
            {
                Facade.instance.Run(new ScaleBoardForPhonesIC());
            }
            else if (QualityManager.GetDeviceType() == HandheldType.TABLET)
            {
                Facade.instance.Run(new ScaleBoardForTabletsIC());
            }
        }

        /// <summary>
        /// Hands the end of the activity to the activity controller and returns 0.
        /// </summary>
        public override float HandleOC(EndActivityOC command)
        {
            bridge.HandleEndActivity();
            return 0f;
        }
    }
}
