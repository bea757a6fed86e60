using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByViewBuilder : DrawingViewBuilder
    {
        const string BACKGROUND_PARENT_NAME = "BackgroundParent";

        [SerializeField]
        protected Transform m_LayerViewParent;

        // Position of m_LayerViewParent at the beggining of the activity
        private float m_defaultPositionZ;
        private GameObject m_background;

        private const float INVISIBLE_POSITION_Z = 150.0f;

        protected Vector2 m_docSize;


        private void Awake()
        {
            // Read before the canvas is hidden, which overwrites z.
            m_defaultPositionZ = m_LayerViewParent.localPosition.z;
            CreateWhiteBackground();           
            setCanvasVisibility(false);
        }

        public override float HandleOC(SetLevelDifficultyOC command)
        {
            return 0.0f;
        }

        public override float HandleOC(StartActivityOC command)
        {
            base.HandleOC(command);

            return 0.0f;
        }

        override public void BuildNewDocument(Document docBase)
        {
            PaintByDocument doc = docBase as PaintByDocument;

            base.BuildNewDocument(docBase);

            PaintByActivityController controller = PaintByActivityController.Find();

            // Taken from the document before the UI exists; ScaleUI later sizes the drawing with
            // it.
            m_docSize = new Vector2(doc.width, doc.height);

            // ScaleUI must be subscribed before CreateUIControls, which may raise
            // OnUICreatedEvent.
            controller.OnUICreatedEvent += ScaleUI;
            controller.CreateUIControls(doc.levelDifficultiesCount);
        }

        private void setCanvasVisibility(bool isVisible)
        {
            Vector3 newLocalPosition = Vector3.zero;

            if (isVisible)
            {
                // set visible
                newLocalPosition = new Vector3(m_LayerViewParent.localPosition.x,
                                                     m_LayerViewParent.localPosition.y,
                                                     m_defaultPositionZ);
                StartCoroutine(SetCanvasVisible(newLocalPosition));
            }
            else
            {
                // set invisible
                newLocalPosition = new Vector3( m_LayerViewParent.localPosition.x,
                                                     m_LayerViewParent.localPosition.y,
                                                     INVISIBLE_POSITION_Z );
                // set it directly because no need to wait for end of frame for that
                m_LayerViewParent.localPosition = newLocalPosition;
            }
        }

        /// <summary>
        /// The visible position is applied at end of frame so the content drawn that frame is
        /// already laid out.
        /// </summary>
        private IEnumerator SetCanvasVisible(Vector3 position)
        {
            yield return new WaitForEndOfFrame();
            m_LayerViewParent.localPosition = position;
        }

        private void ScaleUI()
        {
            // 1) get sidetray
            SideTray sideTray = SideTray.Find();
            bool bSidetrayFound = sideTray ? true : false;

            if (bSidetrayFound)
            {
                // 2) scale sidetray
                RectTransform sidetrayRect = sideTray.GetComponent<RectTransform>();

                switch (Core.V1.Settings.QualityManager.GetDeviceType())
                {
                    case Core.V1.Settings.HandheldType.PHONE:
                        sidetrayRect.sizeDelta = new Vector2(SideTray.PHONE_WIDTH, sidetrayRect.sizeDelta.y);
                        break;
                    case Core.V1.Settings.HandheldType.TABLET:
                        sidetrayRect.sizeDelta = new Vector2(SideTray.TABLET_WIDTH, sidetrayRect.sizeDelta.y);
                        break;
                    default:
                        Debug.Log("Unknown device type");
                        break;
                }

                // 3) scale drawing
                RectTransform rect = m_LayerViewParent.gameObject.GetComponent<RectTransform>();

                // 3-1) set image to full doc size
                rect.sizeDelta = m_docSize;

                // 3-2) size the image to fit inside the UI
                // to do that, we need the UILayer's canvas size
                Core.V1.UI.UILayer uiLayer = Core.V1.UI.UILayer.Find();
                
                if (uiLayer != null)
                {
                    RectTransform canvasRect = uiLayer.GetComponent<Canvas>().GetComponent<RectTransform>();
					if (canvasRect != null)
					{
						// UIlayer size - sideTray width - backButtonWidth / docWitdh 
						Transform backButtonTransform = canvasRect.transform.Find("BackButton");
						RectTransform backButtonRect = backButtonTransform.GetComponent<RectTransform>();
						// Fits the document into the canvas minus tray and back button; e.g.
						// canvas 1920, tray 250, button 100, doc 1000 gives 1.57.
						float scaleWidth = (canvasRect.sizeDelta.x - sidetrayRect.sizeDelta.x - backButtonRect.sizeDelta.x) / m_docSize.x;
						float scaleHeight = (canvasRect.sizeDelta.y - backButtonRect.sizeDelta.y) / m_docSize.y;

						// take the minimum screen ratio so the image can fit the screen regardless of its orientation
						float scale = Mathf.Min(scaleWidth, scaleHeight);

						rect.localScale = new Vector3(scale, scale, 1.0f);
					}
                }
                // Moves the drawing left by half the tray width so it is centred in the space
                // beside the tray.
                rect.anchoredPosition = new Vector2(-sidetrayRect.sizeDelta.x / 2, 0.0f);
            }

            // to avoid weird color blinking when activity start
            // set canvas visible AFTER all it's contents has been created
            // so it appears only when we are ready to play the activity
            ScaleWhiteBackground();
            // Runs even when the tray is missing, so the canvas still becomes visible unscaled.
            setCanvasVisibility(true);
        }

        private void CreateWhiteBackground()
        {
            Debug.Log("Create white background");
            var layerViewSet = GameObject.FindObjectOfType<LayerViewSet>();

            if (layerViewSet == null)
            {
                Debug.LogError("Cannot find LayerViewSet!");
                return ;
            }

            var backgroundParent = layerViewSet.gameObject.transform.Find(BACKGROUND_PARENT_NAME);

            if (backgroundParent != null)
            {
                // Background exists
                Debug.Log("Background exists creating calncelled");
                // The background is created once per LayerViewSet parent.
                return ;
            }

            // Parent of LayerViewSet who does NOT have any size
            // Need it to copy LayerViewSet's position and scale to our game object
            var layerViewSetParent = layerViewSet.transform.parent.gameObject;

            // Background container
            var newParent = new GameObject();
            newParent.transform.SetParent(layerViewSetParent.transform);

            // Background container name
            newParent.name = BACKGROUND_PARENT_NAME;

            // Always first
            newParent.transform.SetAsFirstSibling();

            // Position layerViewSet and it's parent
            newParent.transform.localPosition = layerViewSet.transform.localPosition;
            newParent.transform.localRotation = layerViewSet.transform.localRotation;
            newParent.transform.localScale = layerViewSet.transform.localScale;

            // Reference to set background
            m_background = new GameObject();
            m_background.name = "WhiteBackground";
            m_background.transform.SetParent(newParent.transform);
            m_background.AddComponent<Image>();
        }

        private void ScaleWhiteBackground()
        {
            // LayerViewParent who is already scaled
            var layerViewParent = GameObject.FindObjectOfType<LayerViewParent>();

            // Our white background's rectTransform
            var layerViewRect = layerViewParent.GetComponent<RectTransform>();
            var backgroundRect = m_background.GetComponent<RectTransform>();
                
            // Copy all rect properties from following rect because it's already scaled
            backgroundRect.anchoredPosition3D = Vector3.zero;
            backgroundRect.sizeDelta = layerViewRect.sizeDelta;
            backgroundRect.anchorMax = layerViewRect.anchorMax;
            backgroundRect.anchorMin = layerViewRect.anchorMin;
            backgroundRect.pivot = layerViewRect.pivot;
            backgroundRect.localScale = Vector3.one;
        }

        public override void OnLevelDifficultyChanged(int levelDifficulty)
        {
            base.OnLevelDifficultyChanged(levelDifficulty);
        }
    }
}
