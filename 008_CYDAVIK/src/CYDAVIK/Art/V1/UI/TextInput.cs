/*
 * Provides the sliding text panel of the painting-pages activity, which sends what is typed to the
 * dynamic text layer through PaintingPagesViewBuilder. Showing the panel raises it, enlarges the
 * drawing surface and lets pointer events drive the drawing controller. Confirm, remove and hide
 * all lower the panel, rasterize the dynamic layer into the rasterized one, shrink the surface
 * back and restore the default tool modes. Remove also clears the text and deactivates the panel.
 * The artToolbox property must be set by the view builder before Start runs, because
 * LateInitialize subscribes to the toolbox's tool changes.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.UI
{
    /// <summary>
    /// Panel for working with Text Layer
    /// </summary>
    public class TextInput : PopInMenu, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler
    {
        private const string PREFAB_NAME = "TextInput";
        private const float TWEEN_IN_DURATION = 0.5f;
        private const float TWEEN_OUT_DURATION = 0.5f;
        /// <summary>
        /// Tool id selected by the erase button; OnToolChanged does not store it as the previous
        /// tool.
        /// </summary>
        private const int ERASER_TOOL_ID = 15;

        /// <summary>
        /// NONE is the state after every LowerDown; the erase button treats NONE and OFF alike and
        /// selects the eraser.
        /// </summary>
        public enum EraserMode { NONE, ON, OFF }

        [SerializeField] private Button m_clearButton;
        [SerializeField] private Button m_eraseButton;
        [SerializeField] private Button m_removeButton;
        [SerializeField] private InputField m_targetText;
        // Outline image with whitecolor for TextTool
        [SerializeField] private GameObject m_imageHolderRect;

        // PaintingPages Controllers
        private PaintingPagesDrawingController m_ppDrawController;
        private PaintingPagesViewBuilder m_ppViewBuilder;

        /// <summary>
        /// Guards show and hide so that repeated calls do nothing, and gates the pointer handlers
        /// and text updates.
        /// </summary>
        private bool m_isPanelActive = false;
        private bool m_isEraserActivated = false;

        private Canvas m_canvas;
        // Outline image with whitecolor for TextTool
        private Image m_imageHolderImageComponent;
        private RectTransform m_imageHolderRectTransform;

        // PaintingPages artToolBox
        private ArtToolBox m_artToolbox;

        public PaintingPagesViewBuilder ppViewBuilder
        {
            get { return m_ppViewBuilder; }
        }

        public ArtToolBox artToolbox
        {
            get { return m_artToolbox; }
            set { m_artToolbox = value; }
        }

        // For redirection to tool before drawing
        private EraserMode m_eraserMode;
        /// <summary>
        /// Last tool chosen that was not the eraser; it stays 0 if no other tool was chosen, and
        /// the erase button selects it again when the eraser is turned off.
        /// </summary>
        private int m_prevTool;

        /// Mandatory defintions of InApp activity scene objects
        protected override void Awake()
        {
            base.Awake();

            Initialize();
        }

        private void Start()
        {
            LateInitialize();
        }

        private void Initialize()
        {
            m_inDirection = PopInMenu.Direction.IN_FROM_BOTTOM;
            m_outDirection = PopInMenu.Direction.OUT_TO_BOTTOM;

            m_isCloseButtonRequired = true;
            m_closeButton.onClick.AddListener(OnConfirmButtonPressed);

            m_clearButton.onClick.AddListener(OnClearButtonPressed);
            m_eraseButton.onClick.AddListener(OnEraseButtonPressed);
            m_removeButton.onClick.AddListener(OnRemoveButtonPressed);

            // Every text change, including changes made by code that assigns text, reaches
            // OnKeyButtonPressed.
            m_targetText.onValueChanged.AddListener(OnKeyButtonPressed);

            // en InputField moving the blinking cursor doesn't do anything so forbid touching it
            m_targetText.interactable = false;

            // restrictions
            m_targetText.inputType = InputField.InputType.Standard;
            m_targetText.lineType = InputField.LineType.SingleLine;

            m_imageHolderRectTransform = m_imageHolderRect.GetComponent<RectTransform>();
            m_imageHolderImageComponent = m_imageHolderRect.GetComponent<Image>();

            DOTween.Init();
        }

        /// <summary>
        /// Runs on the first activation, which is after InitArtToolbox has assigned artToolbox; a
        /// null toolbox here would throw on the subscription.
        /// </summary>
        private void LateInitialize()
        {
            m_canvas = UILayer.Find().gameObject.GetComponent<Canvas>();

            m_ppDrawController = PaintingPagesDrawingController.instance;
            m_ppViewBuilder = View.instance.gameObject.GetComponent<PaintingPagesViewBuilder>();

            m_artToolbox.ChooseTool += OnToolChanged;
        }

        /// Mandatory methods that each UIPanel must have
        public static TextInput Create(Transform parent)
        {
            GameObject textInput = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;

            // The object name must match PREFAB_NAME, because Find looks the panel up with
            // GameObject.Find by that name.
            textInput.name = PREFAB_NAME;
            TextInput component = textInput.GetComponent<TextInput>();

            textInput.transform.SetParent(parent, false);
            textInput.transform.SetAsLastSibling();

            return component;
        }

        public static TextInput Find()
        {
            GameObject scannedTextInput = GameObject.Find(PREFAB_NAME);

            if (scannedTextInput == null)
            {
                return Create(View.instance.gameObject.transform);
            }

            TextInput replyComponent = scannedTextInput.GetComponent<TextInput>();
            return replyComponent;
        }

        #region Pulblic

        /// Panel control methods
        public void HideTextIputField()
        {
            // Same sequence as the end of Confirm: lower the panel, rasterize the text, shrink the
            // surface back, then restore the tool modes.
            if (m_isPanelActive == true)
            {
                m_isPanelActive = false;

                StartCoroutine(LowerDown());

                m_targetText.DeactivateInputField();

                // Rasterize
                m_ppViewBuilder.RasterizeLayers();

                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, false, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);

                SetDefaultArtToolbox();

                Hide();
            }
        }

        public void ShowTextIputField()
        {
            if (m_isPanelActive == false)
            {
                m_isPanelActive = true;
                StartCoroutine(RaiseUp());
                m_targetText.ActivateInputField();

                // true enlarges the drawing surface around m_imageHolderRectTransform for typing,
                // and the hide paths pass false to undo it.
                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, true, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);

                Show();
            }
        }
        /// End control methods

        private void SetDefaultArtToolbox()
        {
            artToolbox.SetDrawingModeForDrawTool(true, true, true);
            artToolbox.SetDrawingModeForTextTool(false, false, false);
            artToolbox.SetDrawingModeForLineTool(false, true, false);
            artToolbox.SetDrawingModeForShapeTool(false, true, false);
        }

        /// <summary>
        /// Shows or hides the first child icon of ActiveToolView; while the icon is shown it stays
        /// visible after the finger lifts and is moved to the panel's position.
        /// </summary>
        private void ShowActiveTool(bool isActive)
        {
            ActiveToolView activeTool = GameObject.FindObjectOfType<ActiveToolView>();
            GameObject toolIcon = activeTool.gameObject.transform.GetChild(0).gameObject;
            
            toolIcon.SetActive(isActive);

            activeTool.SetActiveHideWhenFingerUp(!isActive);

            if (isActive)
            {
                activeTool.transform.position = this.transform.position;
            }
        }

        /// <summary>
        /// Removes the frame, clears the typed text and both layers' content, runs the hide
        /// sequence, and finally switches text mode off and deactivates the panel.
        /// </summary>
        private IEnumerator Remove()
        {
            artToolbox.DeleteShapeFrameAndActiveSurface();

            yield return new WaitForEndOfFrame();

            OnClearButtonPressed();

            if (m_isPanelActive == true)
            {
                m_isPanelActive = false;

                // Unlike Confirm, this waits for the full lowering tween before rasterizing and
                // deactivating.
                yield return StartCoroutine(LowerDown());

                m_targetText.DeactivateInputField();

                // Rasterize
                m_ppViewBuilder.RasterizeLayers();

                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, false, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);

                SetDefaultArtToolbox();

                Hide();
            }

            artToolbox.ActiveTextMode(false);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the typed text: it only removes the shape frame and runs the hide sequence without
        /// waiting for the tween.
        /// </summary>
        private IEnumerator Confirm()
        {
            artToolbox.DeleteShapeFrameAndActiveSurface();
            yield return new WaitForEndOfFrame();

            if (m_isPanelActive == true)
            {
                m_isPanelActive = false;
                artToolbox.DeleteShapeFrameAndActiveSurface();

                StartCoroutine(LowerDown());

                m_targetText.DeactivateInputField();

                // Rasterize
                m_ppViewBuilder.RasterizeLayers();

                m_ppDrawController.ResizeDrawingSurface(m_imageHolderRectTransform, false, m_ppViewBuilder.rasterizedLayerId, m_ppViewBuilder.defaultLayerId);

                SetDefaultArtToolbox();

                Hide();
            }
        }

        #region OnPointer

        // IPointerClick
        public void OnPointerClick(PointerEventData eventData)
        {
        }
        #endregion OnPointer

        // IPointer
        public void OnPointerDown(PointerEventData eventData)
        {
            // Pointer events reach the drawing controller only while the panel is raised.
            if (m_isPanelActive)
            {
                m_ppDrawController.OnStartDraw(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
                m_ppDrawController.OnEndDrawing(eventData);
                // Focus returns to the input field after each touch on the surface, so typing
                // continues.
                m_targetText.ActivateInputField();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_isPanelActive)
            {
                m_ppDrawController.OnDraw(eventData);
            }
        }
        #endregion OnDrag

        private void OnToolChanged(int toolId)
        {
            if (toolId != ERASER_TOOL_ID)
            {
                m_prevTool = toolId;
            }
        }

        // Buttons events

        private void OnEraseButtonPressed()
        {
            // Toggles between the eraser and the last other tool; LowerDown resets the mode to
            // NONE, so the next press always selects the eraser.
            if (m_eraserMode == EraserMode.NONE || m_eraserMode == EraserMode.OFF)
            {
                Facade.instance.Run(new SelectToolIC(ERASER_TOOL_ID));
                artToolbox.DeleteShapeFrameAndActiveSurface();
                m_eraserMode = EraserMode.ON;
            }
            else
            {
                Facade.instance.Run(new SelectToolIC(m_prevTool));
                m_eraserMode = EraserMode.OFF;
            }
        }
        private void OnRemoveButtonPressed()
        {
            // Resets the drawing-mode container, the tool container and the selected tool to index
            // 0 before the coroutine runs.
            Facade.instance.Run(new CYDAVIK.ArtActivities.UI.ArtTollBox.SelectDrawingModeContainerIC(0));
            Facade.instance.Run(new SelectToolContainerIC(0));
            Facade.instance.Run(new SelectToolIC(0));
            StartCoroutine(Remove());
        }

        private void OnClearButtonPressed()
        {
            m_ppViewBuilder.ClearLayers();

            // Clearing the field also raises onValueChanged, which sends an empty string to the
            // dynamic layer while the panel is active.
            m_targetText.text = string.Empty;
        }

        private void OnConfirmButtonPressed()
        {
            Facade.instance.Run(new CYDAVIK.ArtActivities.UI.ArtTollBox.SelectDrawingModeContainerIC(0));
            Facade.instance.Run(new SelectToolContainerIC(0));
            Facade.instance.Run(new SelectToolIC(0));
            StartCoroutine(Confirm());
        }

        private void OnKeyButtonPressed(string s)
        {
            // While the panel is active, the whole current text is sent each time, not only the
            // changed character.
            if (m_isPanelActive == true && m_isEraserActivated == false)
            {
                m_ppViewBuilder.EditTextLayer(m_targetText.text);
            }
        }

        /// <summary>
        /// Called when the dynamic layer cannot print the text; it drops the last character, and
        /// the reassignment sends the shortened text again. With empty text, string.Remove(-1)
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void OnFailedToPrintLatter()
        {
            string str = m_targetText.text;
            string newStr = str.Remove(str.Length - 1);
            m_targetText.text = newStr; 
        }

        #region Tween

        /// Animation methods
        protected IEnumerator RaiseUp()
        {
            m_removeButton.gameObject.SetActive(true);

            m_targetText.GetComponent<CanvasGroup>().blocksRaycasts = true;
            RectTransform rect = GetComponent<RectTransform>();
            // DOKill(false) stops any running tween without completing it, so a reversal starts
            // from the panel's current position.
            rect.DOKill(false);
            // Puts the panel's centre half its height above the canvas bottom, so it sits on the
            // bottom edge. Example: yMin -768 and height 300 give y = -618.
            rect.DOLocalMove(new Vector2(0, m_canvas.GetComponent<RectTransform>().rect.yMin + (rect.rect.height / 2)), TWEEN_IN_DURATION);

            // for blank spot under panel for placing text on canvas
            m_imageHolderImageComponent.DOFade(1.0f, TWEEN_IN_DURATION);
            yield return new WaitForSeconds(TWEEN_IN_DURATION);

            // The input field blocks raycasts only during the tween; afterwards touches pass
            // through to the panel's pointer handlers.
            m_targetText.GetComponent<CanvasGroup>().blocksRaycasts = false;

            ShowActiveTool(true);
        }

        protected IEnumerator LowerDown()
        {
            m_removeButton.gameObject.SetActive(false);

            ShowActiveTool(false);
            m_eraserMode = EraserMode.NONE;

            RectTransform rect = GetComponent<RectTransform>();
            rect.DOKill(false);
            // Moving the centre to the canvas bottom leaves the lower half of the panel below the
            // bottom edge.
            rect.DOLocalMove(new Vector2(0, m_canvas.GetComponent<RectTransform>().rect.yMin), TWEEN_OUT_DURATION);

            // for blank spot under panel for placing text on canvas
            m_imageHolderImageComponent.DOFade(0.0f, TWEEN_OUT_DURATION);
            yield return new WaitForSeconds(TWEEN_OUT_DURATION);
            artToolbox.ActiveTextMode(false);
        }

        #endregion Tween
    }
}
