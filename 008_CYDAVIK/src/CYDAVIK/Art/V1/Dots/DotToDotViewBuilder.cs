/*
 * Builds and drives the dot-to-dot board view. On each new document it creates one dot object per
 * dot entry, places a helper circle on the lowest-id dot, and connects circle-move and scale-start
 * callbacks to the drawing and scene controllers. After that, output commands steer it: circle
 * moves tween the circle between dots, colour commands mark dots active, and scale commands move
 * and zoom the board. A zoom starts only when both m_isCircleOnPosition and m_isBoardReadyToScale
 * are set. Ending the activity opens an end dialog, and each of its close handlers sends a command
 * back through the facade.
 */
namespace CYDAVIK.Art.V1.Dots
{
    using CYDAVIK.ArtActivities.UI;
    using CYDAVIK.Core.V1.Doodle;
    using CYDAVIK.Core.V1.Frameworks.MonoMVC;
    using CYDAVIK.Core.V1.UI;
    using DG.Tweening;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using CYDAVIK.Art.V1.EndDialog;

    public class DotToDotViewBuilder : DrawingViewBuilder,
                                       IMonoListener<UpdateCurrentCircleAroundDotPositionOC>, IMonoListener<DotToDotChangeDotsColorOC>,
                                       IMonoListener<DotToDotChangeSingleDotColorOC>, IMonoListener<SetLevelDifficultyOC>, IMonoListener<PlayDrawingAnimationOC>,
                                       IMonoListener<PrepareToChangeActivityTypeOC>, IMonoListener<ScaleAndPositionBoardOC>, IMonoListener<ChangeActivityToPaintingPagesOC>,
                                       IMonoListener<EndActivityOC>
    {
        /// <summary>
        /// Length of the board move-and-zoom tween, in seconds. MoveAndScaleBoard(Rect) waits this
        /// same span before it marks the board ready again.
        /// </summary>
        private const float TWEEN_IN_DURATION = 0.4f;
        /// <summary>
        /// Length of the circle tween to a new dot, in seconds. MoveCircle waits this same span
        /// before it runs its callback.
        /// </summary>
        private const float CIRCLE_TWEEN_DURATION = 0.5f;

        [SerializeField]
        private GameObject m_dotViewContainer;

        [SerializeField]
        private GameObject m_circleContainer;

        [SerializeField]
        private GameObject m_dotPrefab;

        [SerializeField]
        private GameObject m_starPrefab;

        [SerializeField]
        private GameObject m_dotCirclePrefab;

        [SerializeField]
        private GameObject m_scaleParentObject;

        [SerializeField]
        private GameObject m_globalScaleParentObject;

        [SerializeField]
        private GameObject m_scalerObject;

        /// <summary>
        /// Holds one view per dot of the current document. Every lookup matches on DotView.index,
        /// not on list position.
        /// </summary>
        private List<DotView> m_dots = new List<DotView>();
        /// <summary>
        /// Created on the first build and reused by later builds.
        /// </summary>
        private GameObject m_circle;

        private float m_circleSpeed = 6f;

        /// <summary>
        /// False while the circle is tweening. It starts true so that a board zoom is allowed
        /// before any move.
        /// </summary>
        private bool m_isCircleOnPosition = true;
        /// <summary>
        /// Set when a scale target is waiting or when a board tween's wait has finished. Cleared
        /// when a zoom starts, which blocks a second start.
        /// </summary>
        private bool m_isBoardReadyToScale;

        private Vector3 m_targetBoardScale;
        /// <summary>
        /// Latest target from ScaleAndPositionBoardOC. x and y are the local position; width and
        /// height are the scale.
        /// </summary>
        private Rect m_targetBoardRect;

        /// <summary>
        /// Colour for dots that are not yet connected. ResetDotsStateAndParameters restores it.
        /// </summary>
        private Color m_baseDotColor = Color.blue;
        private Color m_activeDotColor = Color.red;

        private DotToDotDocument.DotShapes m_dotShape;

        /// <summary>
        /// Raised with the circle's state: false when a move begins, true when it ends.
        /// </summary>
        [HideInInspector]
        public UnityAction<bool> DotCircleMoved;

        [HideInInspector]
        public UnityAction StartScalingAndMoving;

        /// <summary>
        /// While false, ScaleAndPositionBoardOC only stores its target. ResetBoardScaling clears
        /// this flag and SetLevelDifficultyOC sets it again.
        /// </summary>
        public bool isScalingNeeded { get; set; }

        public bool isCircleOnPosition
        {
            get { return m_isCircleOnPosition; }
            set { m_isCircleOnPosition = value; }
        }

        public override void BuildNewDocument(Document docBase)
        {
            // Any document type other than DotToDotDocument gives null here.
            DotToDotDocument document = docBase as DotToDotDocument;
            DotToDotDrawingController drControl = DotToDotDrawingController.instance;

            base.BuildNewDocument(document);

            DrawingController.instance.IniDrawingTexture(document);
            // Moves the base layer to last sibling, so it draws above the other layers.
            LayerViewSet.instance.GetLayerViewById(document.baseLayerID).GetComponent<RectTransform>().SetAsLastSibling();

            m_dotShape = document.dotShapes;
            ClearAllDots();
            // Dots must be rebuilt before SetCirclePosition runs, because that method finds its
            // target dot in m_dots.
            BuildDots(document, m_baseDotColor);

            // Drawing starts at the lowest id. For dot ids 3, 4 and 5 it starts at 3.
            document.currentDotIndex = document.dots.GetMinId();

            // Scales the speed by the canvas scale factor. For example, a stored 6 with a factor
            // of 2 becomes 12.
            m_circleSpeed = m_circleSpeed * UILayer.Find().GetComponent<Canvas>().scaleFactor;

            if (m_circle == null)
            {
                m_circle = Instantiate(m_dotCirclePrefab);
                m_circle.transform.SetParent(m_circleContainer.transform, false);
                // The circle is shown only when the level turns on the dot helper.
                m_circle.SetActive(document.levelInfo.isVisibleDotHelper);
            }

            SetScalerPosition();
            // The document is passed so that the first dot is snapped to directly instead of
            // tweened.
            SetCirclePosition(document.currentDotIndex, document);

            // The handlers are added again on every build, so after n builds the controller receives
            // n calls for each circle move. Before each board zoom or move the modals and the ticket
            // machine go on top of the board.
            DotCircleMoved += drControl.OnDotCircleMoved;
            StartScalingAndMoving += FindObjectOfType<DotToDotSceneController>().SetModalAndTickectMachineAsLast;

            drControl.ChangeAutoDrawingState(document.levelInfo.isClickNeeded);

            DotToDotActivityController.Find().CreateLevelSelector(document.levelDifficultiesCount);
        }

        public override void OnLevelDifficultyChanged(int levelDifficulty)
        {
            Debug.LogError("ViewBuilder Dot To Dot OnLevelDifficultyChanged");
            LayerViewSet.instance.ClearActiveLayerTexture();
            DotToDotDrawingController.instance.ClearDrawingSurface();
        }

        /// <summary>
        /// Hides the active layer now and turns it back on after the next fixed update, through
        /// ActivateLayerView.
        /// </summary>
        public void DeactiveActiveLayerGameObject()
        {
            LayerView activeLayer = LayerViewSet.instance.GetLayerViewById(LayerViewSet.instance.activeLayerId);

            activeLayer.gameObject.SetActive(false);
            StartCoroutine(ActivateLayerView(activeLayer.gameObject));
        }

        private IEnumerator ActivateLayerView(GameObject activeLayer)
        {
            yield return new WaitForFixedUpdate();
            activeLayer.SetActive(true);
        }

        /// <summary>
        /// Announces the circle as moving, then stops every coroutine on this component, including
        /// an earlier circle tween or a pending board-tween wait. It then either snaps the circle
        /// or tweens it; a tween ends in OnCircleMoved.
        /// </summary>
        public void SetCirclePosition(int dotIndex, DotToDotDocument doc = null)
        {
            m_isCircleOnPosition = false;

            if (DotCircleMoved != null)
            {
                DotCircleMoved(m_isCircleOnPosition);
            }

            StopAllCoroutines();

            // Snapping happens only for the lowest-id dot and only when doc is given. HandleOC
            // passes no doc, so its calls always tween.
            if (doc != null && dotIndex == doc.dots.GetMinId())
            {
                m_circle.transform.position = m_dots.Find(x => x.index == dotIndex).transform.position;
                // The snap raises no DotCircleMoved(true), so listeners last received false.
                m_isCircleOnPosition = true;
            }
            else
            {
                StartCoroutine(MoveCircle(m_dots.Find(x => x.index == dotIndex).transform.position, OnCircleMoved));

                // Puts the tool helper on the previous dot. Moving to dot 5 places it on dot 4;
                // for index 1 or lower it is left alone.
                if (dotIndex > 1)
                {
                    ToolViewHelper.instance.SetNewToolHelperPosition(m_dots.Find(x => x.index == dotIndex - 1).transform.position);
                }
            }
        }

        /// <summary>
        /// Offsets the scaler by half the free width and height, minus a 5-unit margin, times the
        /// global parent scale. For a 1000x800 canvas, a 100x100 scaler and scale 1, the offset is
        /// (447.5, 347.5).
        /// </summary>
        public void SetScalerPosition()
        {
            Transform scalerTransform = m_globalScaleParentObject.transform;
            RectTransform scalerRect = m_scalerObject.GetComponent<RectTransform>();

            Vector2 canvasRectSize = DrawingController.instance.gameObject.GetComponent<RectTransform>().sizeDelta;
            float xPos = ((canvasRectSize.x - scalerRect.sizeDelta.x - 5f) / 2) * scalerTransform.localScale.x;
            float yPos = ((canvasRectSize.y - scalerRect.sizeDelta.y - 5f) / 2) * scalerTransform.localScale.y;

            scalerRect.anchoredPosition = new Vector2(xPos, yPos);
        }

        public void SetActiveCircleAroundDot(bool state)
        {
            m_circle.SetActive(state);
        }

        /// <summary>
        /// Tweens the board back to position (0,0) at scale 1, then turns scaling off until
        /// isScalingNeeded is set again.
        /// </summary>
        public void ResetBoardScaling()
        {
            // StartScalingAndMoving has no null check; BuildNewDocument attaches its listener.
            StartScalingAndMoving();
            StartCoroutine(MoveAndScaleBoard(new Rect(0, 0, 1f, 1f)));
            isScalingNeeded = false;
        }

        /// <summary>
        /// Destroys the previous document's dot objects so that a rebuild starts from an empty
        /// m_dots.
        /// </summary>
        private void ClearAllDots()
        {
            foreach (DotView dot in m_dots)
            {
                Destroy(dot.gameObject);
            }

            m_dots.Clear();
        }

        /// <summary>
        /// Creates one view per DotInfo. All dots share one shape: DOT selects the dot prefab and
        /// any other value selects the star prefab.
        /// </summary>
        private void BuildDots(DotToDotDocument doc, Color baseColor)
        {
            DotInfoContainer dots = doc.dots;
            DotToDotDrawingController drControl = transform.GetComponentInChildren<DotToDotDrawingController>();

            foreach (DotInfo dot in dots.children.Values)
            {
                GameObject prefab = (m_dotShape == DotToDotDocument.DotShapes.DOT) ? m_dotPrefab : m_starPrefab;
                GameObject dotInstance = Instantiate(prefab);
                DotView dotView = dotInstance.AddComponent<DotView>();
                m_dots.Add(dotView);
                dotView.index = dot.id;
                dotView.dotToDotDrawingController = drControl;
                dotView.positionInTextureCoord = dot.position;
                dotView.positionInScreenCoord = DrawingController.instance.ConvertDotPositionToScreen(dot.position);
                dotInstance.transform.SetParent(m_dotViewContainer.transform, false);
                dotView.transform.localScale = m_dotViewContainer.transform.localScale;
                // Dot positions count from the document's corner, so subtracting half the size
                // centres them. In a 400x300 document, (100, 50) ends up at (-100, -100).
                dotView.transform.localPosition = dot.position - new Vector2(doc.width / 2, doc.height / 2);
                dotInstance.name = "dot_" + dot.id;
                // Each new dot becomes the first sibling, so it draws beneath the dots built
                // before it.
                dotInstance.transform.SetAsFirstSibling();
                dotInstance.GetComponent<Image>().color = baseColor;
            }
        }

        /// <summary>
        /// Places a label the same way as the dots, centred on the document, and hides its text
        /// when the label is marked hidden.
        /// </summary>
        public override Text BuildNewLabel(Label label, int docWidth, int docHeight)
        {
            GameObject labelInstance = Instantiate(m_defaulLabelPrefab);
            Text lableInstanceText = labelInstance.GetComponentInChildren<Text>();

            labelInstance.transform.SetParent(m_labelParent.transform);
            labelInstance.transform.localScale = m_layerPrefab.transform.localScale;
            // docWidth / 2 is integer division, so an odd width of 401 gives 200.
            labelInstance.transform.localPosition = label.position - new Vector3(docWidth / 2, docHeight / 2, 0f);
            lableInstanceText.text = label.text;
            lableInstanceText.color = label.color;
            labelInstance.name = label.text;
            lableInstanceText.gameObject.SetActive(!label.isHided);

            return lableInstanceText;
        }

        private void ResetPencilPosition()
        {
            Transform tool = ActiveToolView.instance.transform;
            // Enumerable.Min throws on an empty m_dots.
            int minIndex = m_dots.Min(x => x.index);
            tool.localPosition = m_dots.Find(x => x.index == minIndex).transform.position;
        }

        /// <summary>
        /// Restores the base colour on every dot and re-enables each DotView component.
        /// </summary>
        private void ResetDotsStateAndParameters()
        {
            foreach (DotView dot in m_dots)
            {
                dot.GetComponent<Image>().color = m_baseDotColor;
                dot.enabled = true;
            }
        }

        private void HideDots()
        {
            foreach (DotView dot in m_dots)
            {
                dot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts a board tween only when the circle has landed and the board is ready. Clearing
        /// the ready flag blocks another start until the tween's coroutine sets it back.
        /// </summary>
        private void MoveAndScaleBoard()
        {
            if (m_isCircleOnPosition && m_isBoardReadyToScale)
            {
                StartScalingAndMoving();
                StartCoroutine(MoveAndScaleBoard(m_targetBoardRect));
                m_isBoardReadyToScale = false;
            }
        }

        /// <summary>
        /// Both endpoints are coloured before the first yield, so the work completes in the same
        /// frame StartCoroutine is called.
        /// </summary>
        public IEnumerator ChangeConnectedDotsColorToActive(int dotIndexFirst, int dotIndexSecond)
        {
            m_dots.Find(x => x.index == dotIndexFirst).GetComponent<Image>().color = m_activeDotColor;
            m_dots.Find(x => x.index == dotIndexSecond).GetComponent<Image>().color = m_activeDotColor;

            yield return null;
        }

        public IEnumerator ChangeDotColorToActive(int dotIndex)
        {
            m_dots.Find(x => x.index == dotIndex).GetComponent<Image>().color = m_activeDotColor;
            yield return null;
        }

        /// <summary>
        /// Running board tweens are killed first, so the new target replaces the old one. Width
        /// scales x and z; height scales y.
        /// </summary>
        private IEnumerator MoveAndScaleBoard(Rect tr)
        {
            RectTransform boardRect = m_scaleParentObject.GetComponent<RectTransform>();

            boardRect.DOKill();
            boardRect.DOLocalMove(new Vector2(tr.x, tr.y), TWEEN_IN_DURATION);
            boardRect.DOScale(new Vector3(tr.width, tr.height, tr.width), TWEEN_IN_DURATION);
            yield return new WaitForSeconds(TWEEN_IN_DURATION);

            // Set only after the wait. If StopAllCoroutines runs before then, this flag stays as
            // it was.
            m_isBoardReadyToScale = true;
        }

        /// <summary>
        /// Waits one frame, then tweens. The callback runs after the tween duration unless
        /// StopAllCoroutines cancels the coroutine first.
        /// </summary>
        private IEnumerator MoveCircle(Vector3 targetPos, Action callback)
        {
            yield return null;
            
            m_circle.transform.DOKill();
            m_circle.transform.DOMove(targetPos, CIRCLE_TWEEN_DURATION);
            
            yield return new WaitForSeconds(CIRCLE_TWEEN_DURATION);
            
            callback();
            
            yield return null;
        }

        /// <summary>
        /// Ends a circle move. A scale request that set the ready flag while the circle was still
        /// moving runs now.
        /// </summary>
        private void OnCircleMoved()
        {
            m_isCircleOnPosition = true;
            DotCircleMoved(m_isCircleOnPosition);

            if (m_isBoardReadyToScale && isScalingNeeded)
            {
                MoveAndScaleBoard();
            }
        }

        /// <summary>
        /// Turns on the modal canvas and shows the given modal after 0.3 seconds.
        /// </summary>
        private IEnumerator ShowGameOverMessage(CYDAVIK.Puzzles.V1.UI.GameOverModal gmModal)
        {
            yield return new WaitForSeconds(0.3f);
            UILayer.Find().modalCanvas.SetActive(true);
            gmModal.Show();
        }

        /// <summary>
        /// Blocks the scene, then opens the end dialog. Cancel and both confirmation-close actions
        /// all go to OnCloseEndDialogs, so any way of closing lifts the block.
        /// </summary>
        private void ShowEndDialog()
        {
            UILayer uiLayer = UILayer.Find();
            DotToDotSceneController sceneController = FindObjectOfType<DotToDotSceneController>();

            sceneController.SetEndDialogBlocker(true);

            ArtActivityEndDilaog dialog = ArtActivityEndDilaog.Create(uiLayer, true);

            dialog.Cancel = OnCloseEndDialogs;
            dialog.ClosePrintConfirmationModal = OnCloseEndDialogs;
            dialog.CloseSaveConfirmationModal = OnCloseEndDialogs;

            uiLayer.ShowModal(dialog);

            dialog.Show();
        }

        /// <summary>
        /// Lifts the blocker, then runs DialogClosedIC carrying a DotToDotEndDrawingOC.
        /// </summary>
        private void OnCloseEndDialogs()
        {
            DotToDotSceneController sceneController = FindObjectOfType<DotToDotSceneController>();
            sceneController.SetEndDialogBlocker(false);

            Facade.instance.Run(new DialogClosedIC(new OutputCommand[] { new DotToDotEndDrawingOC() }));
        }

        /// <summary>
        /// A state update shows or hides the circle and puts it on m_dots[0], the first dot built.
        /// Otherwise, an index below the dot count tweens the circle to that dot.
        /// </summary>
        public float HandleOC(UpdateCurrentCircleAroundDotPositionOC command)
        {
            if (command.isStateUpdateNeeded)
            {
                SetActiveCircleAroundDot(command.isActive);
                m_circle.transform.position = m_dots[0].transform.position;
            }

            else if (command.dotIndex < m_dots.Count())
            {
                SetCirclePosition(command.dotIndex);
            }

            return 0f;
        }

        public float HandleOC(DotToDotChangeDotsColorOC command)
        {
            StartCoroutine(ChangeConnectedDotsColorToActive(command.firstDotIndex, command.secondDotIndex));
            return 0f;
        }

        public float HandleOC(DotToDotChangeSingleDotColorOC command)
        {
            StartCoroutine(ChangeDotColorToActive(command.dotIndex));
            return 0f;
        }

        /// <summary>
        /// Marks the circle as away, so a board zoom waits until the circle is marked as on
        /// position again.
        /// </summary>
        public float HandleOC(PlayDrawingAnimationOC command)
        {
            m_isCircleOnPosition = false;
            DotCircleMoved(m_isCircleOnPosition);
            return 0f;
        }

        /// <summary>
        /// Resets the dots, the tool and the board. It then sets isScalingNeeded back on after
        /// ResetBoardScaling turned it off, so the order of these steps matters.
        /// </summary>
        public override float HandleOC(SetLevelDifficultyOC command)
        {
            ResetDotsStateAndParameters();
            ResetPencilPosition();
            ResetBoardScaling();
            isScalingNeeded = true;

            Resources.UnloadUnusedAssets();
            return 0f;
        }

        public float HandleOC(PrepareToChangeActivityTypeOC command)
        {
            // Coroutines are stopped before the board reset, so the fresh board tween from
            // ResetBoardScaling still runs.
            StopAllCoroutines();
            SetActiveCircleAroundDot(false);
            ResetBoardScaling();

            m_labelParent.SetActive(false);
            m_dotViewContainer.SetActive(false);

            m_scalerObject.SetActive(false);

            return 0f;
        }

        /// <summary>
        /// The two SetAsLastSibling calls leave the previous active layer on top, with the base
        /// layer just beneath it.
        /// </summary>
        public float HandleOC(ChangeActivityToPaintingPagesOC command)
        {
            LayerViewSet.instance.GetLayerViewById(command.baseLayerId).GetComponent<RectTransform>().SetAsLastSibling();
            LayerViewSet.instance.GetLayerViewById(command.previousActiveLayerId).GetComponent<RectTransform>().SetAsLastSibling();

            return 0f;
        }

        /// <summary>
        /// The target is always stored. With scaling on, a level start forces the circle on
        /// position and reaches MoveAndScaleBoard twice: once directly, and again through the else
        /// branch. A moving circle only sets the ready flag, and OnCircleMoved then starts the
        /// zoom.
        /// </summary>
        public float HandleOC(ScaleAndPositionBoardOC command)
        {
            m_targetBoardRect = command.targetPosition;

            if (isScalingNeeded)
            {
                if (command.isLevelBeginning)
                {
                    m_isCircleOnPosition = true;
                    DotCircleMoved(m_isCircleOnPosition);
                    MoveAndScaleBoard();
                }

                if (!m_isCircleOnPosition)
                {
                    m_isBoardReadyToScale = true;
                }

                else
                {
                    m_isBoardReadyToScale = true;
                    MoveAndScaleBoard();
                }
            }

            return 0f;
        }

        public float HandleOC(EndActivityOC command)
        {
            // Only opens the dialog; closing it is handled in OnCloseEndDialogs.
            ShowEndDialog();
            return 0f;
        }

        public float HandleOC(DotToDotEndDrawingOC command)
        {
            // Turns the toolbox done button back on.
            ArtToolBox.Find().doneButtonEnable = true;
            return 0f;
        }

        protected override void OnDestroy()
        {
            // Textures are collected first, then the references are cleared, then the textures are
            // destroyed.
            var layerViewsArray = LayerViewSet.instance.GetAllLayers().ToArray();
            var texturesArray = layerViewsArray.Select(layerView => layerView.texture).ToArray();

            foreach (var layerView in layerViewsArray)
            {
                layerView.texture = null;
            }

            foreach (var texture in texturesArray)
            {
                Destroy(texture);
            }

            base.OnDestroy();
        }
    }
}
