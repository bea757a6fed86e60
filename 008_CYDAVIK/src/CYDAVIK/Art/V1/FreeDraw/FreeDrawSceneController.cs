/*
 * Scene controller for free draw, reachable through a static instance set in Awake.
 * CreateModelAndDocument takes the document size from the user texture, or a default of 533 by
 * 457, and stores how far it can be scaled to fit the free canvas area. It then runs the model and
 * document commands and signals that the art activity is starting. It also toggles the end dialog
 * blocker and enables the done button after each finished stroke.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawSceneController : DrawingSceneController, IMonoListener<FreeDrawEndDrawingOC>
    {
        public const float PICTURE_OFFSET_X = 32.0f;
        public const float PICTURE_OFFSET_Y = 30.0f;
        private const float DRAW_SIZE_WIDTH = 533;
        private const float DRAW_SIZE_HEIGHT = 457;
        /// <summary>
        /// Assigned in Awake, so when several instances exist the last one awakened is returned.
        /// </summary>
        private static FreeDrawSceneController m_instance = null;
        /// <summary>
        /// Fit factor read by FreeDrawScaleAndPosition; it stays 1 until a document is created.
        /// </summary>
        private float m_maxSizeCoef = 1.0f;

        [HideInInspector]
        public bool createTestMVCInstance = false;

        [HideInInspector]
        public bool emulateSmartphone = false;

        [SerializeField]
        private Image m_endDialogBlocker;

        public float maxSizeCoef { get { return m_maxSizeCoef; } }
        
        public static FreeDrawSceneController instance
        {
            get { return m_instance; }
        }

        void Awake()
        {
            m_instance = this;
            // automatically sets up this scene in Awake
            Init();
        }

        public override void Init()
        {
            base.Init();
        }

        void Start()
        {
            // Builds an empty default document without going through the activity controller.
            if (createTestMVCInstance)
            {
                CreateModelAndDocument();
            }
        }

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
        /// If userArtTexture is null, will create empty document with white background.
        /// </summary>
        /// <param name="userArtTexture"></param>
        public void CreateModelAndDocument(Texture2D userArtTexture = null)
        {
            Vector2 documentSize = GetDrawingSurfaceAspectSize(userArtTexture);

            // The model is created first, because the document command sets activeDocument on the
            // current model.
            Facade.instance.Run(new FreeDrawCreateNewModelIC());
            Facade.instance.Run(new FreeDrawCreateNewDocumentIC(documentSize, userArtTexture));

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        /// <summary>
        /// Calculates size of the drawing surface. Keepes aspect ratio. Takes into account size of ArtToolBox element so drawing surface is always visible.
        /// </summary>
        /// <param name="userArtTexture">Artist image.</param>
        /// <returns>Drawing surface size.</returns>
        private Vector2 GetDrawingSurfaceAspectSize(Texture2D userArtTexture)
        {
            Vector2 documentSize = Vector2.zero;

            if (userArtTexture == null)
            {
                documentSize = new Vector2(DRAW_SIZE_WIDTH, DRAW_SIZE_HEIGHT);
            }
            else
            {
                documentSize = new Vector2(userArtTexture.width, userArtTexture.height);
            }

            // Requires a child named "BackButton" under the UI layer; its width is reserved both
            // across and down.
            var backButtonTransform = UILayer.Find().transform.Find("BackButton");
            var backButtonRectTransform = backButtonTransform.GetComponent<RectTransform>();
            float backButtonWidth = backButtonRectTransform.sizeDelta.x;

            var rootCanvasRectTransform = UILayer.Find().gameObject.GetComponent<RectTransform>();
            float canvasHeigth = rootCanvasRectTransform.sizeDelta.y;
            float canvasWidth = rootCanvasRectTransform.sizeDelta.x;

            // Example: a 1024 by 768 canvas, a 200 toolbox and an 80 back button leave 744 by 688.
            // For 533 by 457 the ratios are about 1.396 and 1.505, so maxSizeCoef is 1.396.
            float availableWidth = canvasWidth - ArtToolBox.GetWidth() - backButtonWidth;
            float availableHeigth = canvasHeigth - backButtonWidth;

            float aspectWidth = availableWidth / documentSize.x;
            float aspectHeigth = availableHeigth / documentSize.y;

            m_maxSizeCoef = Mathf.Min(aspectWidth, aspectHeigth);


            // The unscaled size is returned; the fit factor is only stored.
            return documentSize;
        }

        /// <summary>
        /// Replaces the base handler with one that does nothing and asks for no wait.
        /// </summary>
        public override float HandleOC(EndActivityOC command)
        {
            return 0f;
        }

        public float HandleOC(FreeDrawEndDrawingOC command)
        {
            ArtToolBox.Find().doneButtonEnable = true;
            return 0f;
        }
    } // end of class FreeDrawSceneController

} // end of namespace CYDAVIK.Art.V1.FreeDraw
