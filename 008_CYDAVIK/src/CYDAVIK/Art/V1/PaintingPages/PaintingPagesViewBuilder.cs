/*
 * Builds and manages the scene objects of the painting-pages activity by reacting to output
 * commands from the MonoMVC facade, and sends input commands back through Facade.instance.Run.
 * Command handlers record the ids and names of the two text layers, move those layers under the
 * text-input holder, size the board to the main layer texture and build the art toolbox. The board
 * is pushed back in z during Awake and brought forward only after scaling, one frame later. Text
 * typed in TextInput goes to the dynamic layer, and RasterizeLayers prints it into the rasterized
 * layer. The end dialog and the done button are linked through a PaintingPagesEndDrawingOC that
 * this class both sends and handles.
 */
using System.Collections;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using System;
using CYDAVIK.Art.V1.Dots;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// Reponsible for building the coloring activity elements after the doc is loaded.
    /// </summary>
    public class PaintingPagesViewBuilder : DrawingViewBuilder, IMonoListener<AddTextLayerOC>, IMonoListener<RelocateTextLayerOC>, IMonoListener<CreateAndInitArtToolboxOC>,
                                            IMonoListener<ScaleBoardOC>, IMonoListener<ConvertDrawingDocumentIntoPaintingPagesOC>, IMonoListener<EndActivityOC>,
                                            IMonoListener<PaintLoadDocumentFromPayloadOC>, IMonoListener<PaintingPagesEndDrawingOC>
    {
        /// <summary>
        /// Local z the scaled board is moved to while it is hidden; showing it restores
        /// m_defaultPositionZ instead.
        /// </summary>
        private const float INVISIBLE_POSITION_Z = 150;

        /// <summary>
        /// Cached after ChangeParentOfTextInputLayer finds the layers by name and moves them under
        /// m_textInputLayersHolder.
        /// </summary>
        private Transform m_dynamicLayerTransform;
        private Transform m_rasterizedLayerTransform;
        [SerializeField] private Transform m_parentToScale;
        [SerializeField] private RectTransform m_availableDrawingArea;

        /// <summary>
        /// Set by AddTextLayerOC and stay null until then, so ChangeParentOfTextInputLayer skips
        /// any layer not yet announced.
        /// </summary>
        private string m_dynamicLayerName;
        private string m_rasterizedLayerName;

        /// <summary>
        /// The dynamic layer takes the live typed text, the rasterized layer receives what
        /// RasterizeLayers prints into it, and the default layer is the document's selected layer
        /// when the toolbox is built or the layers are moved.
        /// </summary>
        private int m_defaultLayerId;
        private int m_dynamicLayerId;
        private int m_rasterizedLayerId;

        [SerializeField] private GameObject parentForArtToolbox;
        [SerializeField] private GameObject m_parentForDrawingSurface;
        [SerializeField] private TextInput textInput;

        private float m_defaultPositionZ;

        /// <summary>
        /// Parent for the two text layers; if it is left empty in the inspector, Awake fills it
        /// from the "Layers" child of the TextInput panel.
        /// </summary>
        public Transform m_textInputLayersHolder;
        public bool isTextInputNeeded;

        public int dynamicLayerId
        {
            get { return m_dynamicLayerId; }
            set { m_dynamicLayerId = value; }
        }
        public int rasterizedLayerId
        {
            get { return m_rasterizedLayerId; }
            set { m_rasterizedLayerId = value; }
        }
        public int defaultLayerId
        {
            get { return m_defaultLayerId;  }
            set { m_defaultLayerId = value; }
        }

        private void Awake()
        {
            // TextInput.Find creates the panel from its prefab when no object with that name is
            // found, so this lookup can instantiate it.
            if (m_textInputLayersHolder == null && isTextInputNeeded == true)
            {
                m_textInputLayersHolder = TextInput.Find().gameObject.transform.Find("Layers");
            }
            // The default z has to be read before setCanvasVisibility(false) overwrites it, or the
            // board could never return to its original depth.
            m_defaultPositionZ = m_parentToScale.localPosition.z;
            setCanvasVisibility(false);
        }

        private void Start()
        {
            // The panel starts inactive; ShowTextInputField reactivates it when text mode is
            // selected.
            textInput.gameObject.SetActive(false);
        }

        public override void BuildNewDocument(Document docBase)
        {
            // The cast gives null for any other document type, and that null is what the base
            // builder then receives.
            PaintingPagesDocument doc = docBase as PaintingPagesDocument;
            base.BuildNewDocument(doc);
        }

        public void EditTextLayer(string text)
        {
            // The failure callback lets TextInput drop the last typed character when the layer
            // cannot take it.
            Facade.instance.Run(new EditTextLayerIC(m_dynamicLayerId, text, false, TextInput.Find().OnFailedToPrintLatter));
        }

        public void ClearLayers()
        {
            // Sends an empty string to the rasterized layer; passing true instead of false as the
            // third argument is the only difference from the calls that target the dynamic layer.
            Facade.instance.Run(new EditTextLayerIC(m_rasterizedLayerId, string.Empty, true, null));
        }

        public void RasterizeLayers()
        {
            // The order matters: the dynamic layer is printed into the rasterized layer first and
            // only then emptied, so the typed text is kept rather than lost.
            Facade.instance.Run(new PrintLayerIC(m_dynamicLayerId, m_rasterizedLayerId));
            Facade.instance.Run(new EditTextLayerIC(m_dynamicLayerId, string.Empty, false, null));
        }

        public void SetToolbox(bool isLayerBlank, int layersCount)
        {
            InitArtToolbox(isLayerBlank, layersCount);
        }

        /// <summary>
        /// Sizes the board to the texture and scales it uniformly into the space left by the
        /// toolbox and back button. Example: UI 2048x1536, toolbox width 200, back button 100x100,
        /// texture 1024x768; the area is 1748x1536 (1748x1436 on a phone), scaleX = 1748/1024 ≈
        /// 1.71 and scaleY = 1536/768 = 2, so the scale is about 1.71.
        /// </summary>
        public void ScaleBoard(Texture2D texture)
        {
            Transform backButton = UILayer.Find().transform.Find("BackButton");
            RectTransform backButtonRectTransform = backButton.GetComponent<RectTransform>();
            float backButtonWidth = backButtonRectTransform.sizeDelta.x;
            float backButtonHeight = backButtonRectTransform.sizeDelta.y;

            RectTransform rectTransformToScale = m_parentToScale.GetComponent<RectTransform>();
            rectTransformToScale.sizeDelta = new Vector2(texture.width, texture.height);

            RectTransform uiLayerRectTransform = CYDAVIK.Core.V1.UI.UILayer.Find().gameObject.GetComponent<RectTransform>();
            float uiVerticalSize = uiLayerRectTransform.sizeDelta.y;
            float uiHorisonatlSize = uiLayerRectTransform.sizeDelta.x;

            float drawingAreaHorizontalSize = uiHorisonatlSize - ArtToolBox.GetWidth() - backButtonWidth;
            float drawingAreaVerticalSize = uiVerticalSize;

            // Only phones lose the back button's height as well as its width.
            if (CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType() == CYDAVIK.Core.V1.Settings.HandheldType.PHONE)
            {
                drawingAreaVerticalSize -= backButtonHeight;
            }

            m_availableDrawingArea.sizeDelta = new Vector2(drawingAreaHorizontalSize, drawingAreaVerticalSize);
            // Moves both the area and the board left by half the toolbox width, so they centre in
            // the space the toolbox leaves free.
            float x = ArtToolBox.GetWidth() / 2;
            float y = 0;

            Vector2 newAnchoredPosition = rectTransformToScale.anchoredPosition;
            float newAnchoredPositionX = newAnchoredPosition.x - x;
            float newAnchoredPositionY = newAnchoredPosition.y - y;

            Vector2 newAnchoredPositionForScalingArea = new Vector2(newAnchoredPositionX, newAnchoredPositionY);

            m_availableDrawingArea.anchoredPosition = newAnchoredPositionForScalingArea;
            rectTransformToScale.anchoredPosition = newAnchoredPositionForScalingArea;

            float scaleX = m_availableDrawingArea.sizeDelta.x / rectTransformToScale.sizeDelta.x;
            float scaleY = m_availableDrawingArea.sizeDelta.y / rectTransformToScale.sizeDelta.y;

            // Taking the smaller ratio keeps the whole texture inside the area and preserves its
            // aspect ratio.
            float scale = Mathf.Min(scaleX, scaleY);
            m_parentToScale.transform.localScale = new Vector3(scale, scale, 1);
        }

        /// <summary>
        /// Hiding moves the board to INVISIBLE_POSITION_Z at once; showing restores the saved z
        /// only at the end of the current frame, through SetCanvasVisible.
        /// </summary>
        private void setCanvasVisibility(bool isVisible)
        {
            Vector3 position = Vector3.zero;
            if (isVisible)
            {
                position = new Vector3(m_parentToScale.localPosition.x, m_parentToScale.localPosition.y, m_defaultPositionZ);
                StartCoroutine(SetCanvasVisible(position));
            }
            else
            {
                position = new Vector3(m_parentToScale.localPosition.x, m_parentToScale.localPosition.y, INVISIBLE_POSITION_Z);
                m_parentToScale.localPosition = position;
            }
        }

        private IEnumerator SetCanvasVisible(Vector3 position)
        {
            yield return new WaitForEndOfFrame();
            m_parentToScale.localPosition = position;
        }

        private System.Collections.IEnumerator ShowGameOverMessage(Puzzles.V1.UI.GameOverModal gmModal)
        {
            yield return new WaitForSeconds(0.3f);
            UILayer.Find().modalCanvas.SetActive(true);
            gmModal.Show();
        }

        private System.Collections.IEnumerator ShowTextInputField()
        {
            // The panel must be active before its coroutine can run and its Start can wire it up,
            // so ShowTextIputField waits one frame.
            textInput.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            textInput.ShowTextIputField();
        }

        /// <summary>
        /// Finds each announced layer by its object name, reparents it under the text-input holder
        /// and resets its local position and scale to identity.
        /// </summary>
        private void ChangeParentOfTextInputLayer()
        {
            if (m_dynamicLayerName != null)
            {
                m_dynamicLayerTransform = GameObject.Find(m_dynamicLayerName).transform;
                m_dynamicLayerTransform.SetParent(m_textInputLayersHolder);
                m_dynamicLayerTransform.localPosition = Vector3.zero;
                m_dynamicLayerTransform.localScale = Vector3.one;
            }

            if (m_rasterizedLayerName != null)
            {
                m_rasterizedLayerTransform = GameObject.Find(m_rasterizedLayerName).transform;
                m_rasterizedLayerTransform.SetParent(m_textInputLayersHolder);
                m_rasterizedLayerTransform.localPosition = Vector3.zero;
                m_rasterizedLayerTransform.localScale = Vector3.one;
            }
        }

        #region ChainResponsibility
        /// <summary>
        /// Each announced text layer replaces the earlier id and name of its kind, either
        /// rasterized or dynamic.
        /// </summary>
        public float HandleOC(AddTextLayerOC command)
        {
            if (command.rasterized == true)
            {
                m_rasterizedLayerId = command.layerId;
                m_rasterizedLayerName = command.layerName;
            }
            else
            {
                m_dynamicLayerId = command.layerId;
                m_dynamicLayerName = command.layerName;
            }

            return 0;
        }
        /// <summary>
        /// Records the document's selected layer as the default before moving the text layers.
        /// </summary>
        public float HandleOC(RelocateTextLayerOC command)
        {
            m_defaultLayerId = command.doc.selectedLayerId;
            ChangeParentOfTextInputLayer();

            return 0;
        }

        /// <summary>
        /// Scaling happens first, so the board appears at its final size when it becomes visible
        /// one frame later.
        /// </summary>
        public float HandleOC(ScaleBoardOC command)
        {
            ScaleBoard(command.mainLayerTexture);
            setCanvasVisibility(true);

            return 0;
        }

        public float HandleOC(CreateAndInitArtToolboxOC command)
        {
            m_defaultLayerId = command.doc.selectedLayerId;
            SetToolbox(command.isLayerBlank, command.doc.layers.count);

            return 0;
        }

        /// <summary>
        /// A converted drawing document gets the non-blank toolbox path, so the colour guide alone
        /// decides the draw-tool mode.
        /// </summary>
        public float HandleOC(ConvertDrawingDocumentIntoPaintingPagesOC command)
        {
            SetToolbox(false, command.layerViewSet.layers.Count);

            return 0;
        }

        /// <summary>
        /// Moves the drawing-surface parent into the LayerViewSet, reorders the active children to
        /// the end, then puts the surface directly above the active layer view and the canvas
        /// outline last.
        /// </summary>
        public virtual float HandleOC(PaintLoadDocumentFromPayloadOC command)
        {
            var layerViewSet = GameObject.FindObjectOfType<LayerViewSet>();
            m_parentForDrawingSurface.transform.SetParent(layerViewSet.transform);
            if (layerViewSet != null)
            {
                for (int i = 0; i < layerViewSet.transform.childCount; i++)
                {
                    if (layerViewSet.transform.GetChild(i).gameObject.activeSelf)
                    {
                        layerViewSet.transform.GetChild(i).SetAsLastSibling();
                    }
                }

                // The sibling index is read after the reordering above, so the surface is inserted
                // right after the active layer view.
                int activeLayerIndex = layerViewSet.GetActiveLayerView().transform.GetSiblingIndex();
                m_parentForDrawingSurface.transform.SetSiblingIndex(activeLayerIndex + 1);
                PaintingPagesDrawingController.instance.SetCanvasOutlineAsLast();
            }

            return 0;
        }

        public float HandleOC(EndActivityOC command)
        {
            ShowEndDialog();
            return 0;
        }

        public float HandleOC(PaintingPagesEndDrawingOC command)
        {
            ArtToolBox.Find().doneButtonEnable = true;
            return 0;
        }

        /// <summary>
        /// Blocks the scene controller while the end dialog is open; cancelling or closing either
        /// confirmation all lead to OnCloseEndDialogs.
        /// </summary>
        private void ShowEndDialog()
        {
            UILayer uiLayer = UILayer.Find();
            PaintingPagesSceneController controller = GameObject.FindObjectOfType<PaintingPagesSceneController>();
            controller.SetEndDialogBlocker(true);
            Art.V1.EndDialog.ArtActivityEndDilaog modal = Art.V1.EndDialog.ArtActivityEndDilaog.Create(uiLayer, true);
            modal.Cancel = OnCloseEndDialogs;
            modal.ClosePrintConfirmationModal = OnCloseEndDialogs;
            modal.CloseSaveConfirmationModal = OnCloseEndDialogs;

            uiLayer.ShowModal(modal);
            modal.Show();
        }

        private void OnCloseEndDialogs()
        {
            PaintingPagesSceneController controller = GameObject.FindObjectOfType<PaintingPagesSceneController>();
            controller.SetEndDialogBlocker(false);
            // The wrapped PaintingPagesEndDrawingOC comes back to this class's own handler, which
            // turns the toolbox done button on.
            Art.V1.EndDialog.DialogClosedIC dc = new Art.V1.EndDialog.DialogClosedIC(new OutputCommand[] { new PaintingPagesEndDrawingOC() });
            Core.V1.Frameworks.MonoMVC.Facade.instance.Run(dc);
        }

        #endregion

        /// <summary>
        /// Creates the toolbox under parentForArtToolbox, sets the tool modes and the start colour,
        /// and passes the toolbox to TextInput and the drawing controller.
        /// </summary>
        private void InitArtToolbox(bool isLayerBlank, int layersCount)
        {
            PaintingPagesActivityController pPActivityController = PaintingPagesActivityController.Find();
            // Init ToolBox
            ArtToolBox artToolbox = ArtToolBox.Create(parentForArtToolbox.transform);

            // A blank layer, or a payload with no colour guide or an empty one, takes the first
            // draw-tool setting; otherwise the second is used.
            if (isLayerBlank == true || pPActivityController.coloringPayload.m_engineInfo.m_contentInfo.m_colorGuide == null
                || pPActivityController.coloringPayload.m_engineInfo.m_contentInfo.m_colorGuide.Count == 0)
            {
                artToolbox.SetDrawingModeForDrawTool(false, true, false);
            }
            else
            {
                artToolbox.SetDrawingModeForDrawTool(true, true, true);
            }

            artToolbox.SetDrawingModeForTextTool(false, false, false);
            artToolbox.SetDrawingModeForLineTool(false, true, true);
            artToolbox.SetDrawingModeForShapeTool(false, true, false);

            artToolbox.InitToolModes(true, false, true, true);
            artToolbox.CanTextModeChangeColor(true);

            artToolbox.SelectTextMode += OnClickTextMode;
            artToolbox.doneButtonEnable = false;
            artToolbox.isTapOnCenterOfTool = false;

            PaintingPagesActivityController activityController = PaintingPagesActivityController.Find();
            if (activityController != null)
            {
                int defaultColor = PaintingPagesActivityController.Find().paintActivity.m_defaultColor;

                // A stored default colour of 0 becomes new Color(), which is zero in every
                // channel; any other value goes through DecimalToColor.
                if (defaultColor == 0)
                {
                    artToolbox.Initialize(new Color());
                }
                else
                {
                    Color colorToSet = artToolbox.DecimalToColor(defaultColor);
                    artToolbox.Initialize(colorToSet);
                }
            }
            else
            {
                Debug.LogError("MonoUIBridge for paint activity was not found");
                artToolbox.Initialize(new Color());
            }


            ActiveToolView.instance.SetCamera(ActivityCameraController.Find().getCamera);
            // TextInput needs this reference before its Start subscribes to the toolbox's tool
            // changes.
            textInput.artToolbox = artToolbox;
            PaintingPagesDrawingController.instance.OnArtToolboxCreated();
        }

        /// <summary>
        /// Entering text mode shows the panel and applies one set of tool modes; leaving it applies
        /// another and hides the panel, which also rasterizes the typed text.
        /// </summary>
        private void OnClickTextMode(bool isActive)
        {
            if (isActive == true)
            {
                StartCoroutine(ShowTextInputField());
                textInput.artToolbox.SetDrawingModeForDrawTool(false, true, false);
                textInput.artToolbox.SetDrawingModeForTextTool(false, false, false);
                textInput.artToolbox.SetDrawingModeForLineTool(false, true, false);
                textInput.artToolbox.SetDrawingModeForShapeTool(false, true, false);
            }
            else
            {
                textInput.artToolbox.SetDrawingModeForDrawTool(true, true, true);
                textInput.artToolbox.SetDrawingModeForTextTool(false, false, false);
                textInput.artToolbox.SetDrawingModeForLineTool(false, true, false);
                textInput.artToolbox.SetDrawingModeForShapeTool(false, true, false);

                textInput.HideTextIputField();
            }
        }
    }
}
