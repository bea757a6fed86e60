/*
 * Runs the dot-to-dot drawing input: when an activity starts it sizes the board and mask from the
 * document, then turns pointer down, drag and up events on dot views into strokes and facade
 * commands. m_isAutoDrawing picks the mode. In auto mode, pressing or dragging onto the next dot
 * runs DotToDotStartAutoDrawingIC; in free mode the active tool draws a line that becomes a
 * DotToDotEndDrawingIC once the pointer reaches the next dot. Progress is shared across the
 * handlers: m_lastActivatedDot is the last connected dot and m_dotIndexCounter is the index
 * expected next, and SetLevelDifficultyOC resets both. Each rescale frames a window of five dots
 * that starts at the last connected dot.
 */
namespace CYDAVIK.Art.V1.Dots {
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Core.V1.UI;
    using Core.V1.Frameworks.MonoMVC;
    using Core.V1.Doodle;

    public class DotToDotDrawingController : DrawingController, IMonoListener<PrepareToChangeActivityTypeOC>, IMonoListener<SetLevelDifficultyOC> {
        /// <summary>
        /// The outline is this many pixels larger than the document in each dimension, so an
        /// 800x600 document gets an 810x610 outline.
        /// </summary>
        private const int BORDER_OFFSET = 10;
        /// <summary>
        /// Seconds that TimeToScale waits before the level-begin rescale.
        /// </summary>
        private const float TIME_TO_SCALE = 2f;

        [SerializeField]
        private GameObject m_dotViewContainer;
        /// <summary>
        /// Filled once from the container and sorted by dot index. FindDot and the scaling windows
        /// index it directly by dot index, so array position must equal dot index.
        /// </summary>
        private DotView[] m_dotViews;

        [SerializeField]
        private GameObject m_backgroundImageOutline;
        [SerializeField]
        private GameObject m_whiteBackground;
        [SerializeField]
        private GameObject m_maskImageObject;

        [SerializeField]
        private GameObject m_toolMarker;

        private const float DOT_RADIUS = 6;  // 6px radius from dot's center
        private const float FUDGE_FACTOR = 6; // Extra pixels of fudge when it comes to finding the dot you want

        private float m_scaleFactor = 1f;
        /// <summary>
        /// -1 means unset, and then scaleFactor returns m_scaleFactor.
        /// </summary>
        private float m_previousScaleFactor = -1;

        /// <summary>
        /// Auto drawing starts on a press only while this is true. TimeToScale and OnDotCircleMoved
        /// can set it to false.
        /// </summary>
        private bool m_isDotCircleOnPosition = true;

        /// <summary>
        /// The most recently connected dot. It is null until dot 0 is pressed or released, and many
        /// paths return early while it is null.
        /// </summary>
        private DotView m_lastActivatedDot = null;
        private DrawingDocument document;

        private Camera m_mainCamera;

        private bool m_isAutoDrawing;
        /// <summary>
        /// Becomes true on the first dot interaction or when the start timer fires. It makes the
        /// start-scaling cancellation run only once per level.
        /// </summary>
        private bool m_timeToScaleOnStartIsOver;
        private bool m_isWholeActivityHaveScaleOne;

        /// <summary>
        /// Index of the dot that has to be reached next. It advances by one for each accepted
        /// connection.
        /// </summary>
        private int m_dotIndexCounter;
        /// <summary>
        /// Dots auto-connected during one free-mode drag. It is reset on pointer up.
        /// </summary>
        private int m_continuouslyDrawingDotCounter;

        /// <summary>
        /// Active layer id taken at activity start. An auto drawing started from a press saves into
        /// this layer.
        /// </summary>
        private int m_layerIdForSavingDraws;

        private float m_textureWidth;
        private float m_textureHeight;

        public bool isScalingNeededOnTheStart { get; set; }

        /// <summary>
        /// Set in Awake, so the last controller to wake is the one other code reaches.
        /// </summary>
        public static DotToDotDrawingController instance { get; private set; }

        public float scaleFactor {
            get {
                return m_previousScaleFactor == -1 ? m_scaleFactor : m_previousScaleFactor;
            }
        }

        private void Awake() {
            instance = this;
        }

        private void Start() {
            
        }

        /// <summary>
        /// The base handler runs first. The command's document must be a DrawingDocument, or the
        /// field reads below fail.
        /// </summary>
        public override float HandleOC(StartActivityOC command) {
            base.HandleOC(command);

            var doc = command.document as DrawingDocument;
            m_layerIdForSavingDraws = doc.GetActiveLayer().id;

            RectTransform boardBorderRaw = m_backgroundImageOutline.GetComponent<RectTransform>();
            RectTransform whiteBackgroundRaw = m_whiteBackground.GetComponent<RectTransform>();

            RectTransform maskImageRaw = m_maskImageObject.GetComponent<RectTransform>();
            Image maskImage = m_maskImageObject.GetComponent<Image>();

            m_mainCamera = UILayer.Find().GetComponent<Canvas>().worldCamera;
            int width = doc.width;
            int height = doc.height;

            m_textureWidth = doc.width;
            m_textureHeight = doc.height;

            int realWidthBG = width + BORDER_OFFSET;
            int realHeightBG = height + BORDER_OFFSET;

            whiteBackgroundRaw.sizeDelta = new Vector2(width, height);
            boardBorderRaw.sizeDelta = new Vector2(realWidthBG, realHeightBG);
            maskImageRaw.sizeDelta = new Vector2(width, height);

            // A new blank mask texture is made on every activity start. Its size matches the
            // document, and its sprite pivot is the center.
            var maskTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            maskImage.sprite = Sprite.Create(maskTexture, new Rect(0, 0, maskTexture.width, maskTexture.height), new Vector2(0.5f, 0.5f));
            maskImage.sprite.name = "maskImageSprite";
            maskImage.sprite.texture.name = "maskImageSpriteTex";
            maskImage.color = Color.white;

            document = doc;

            return 0;
        }

        public void OnDownDotView(DotView dotView, PointerEventData data) {
            // The first press on dot 0 moves the circle to dot 1 and advances the counter to 1, so
            // dot 1 is expected next.
            if (dotView.index == 0 && m_dotIndexCounter == 0) {
                Facade.instance.Run(new UpdateCurrentCircleAroundDotPositionIC(1));
                m_dotIndexCounter++;
            }

            // Pressing dot 0 before any connection makes it the starting dot.
            if (m_lastActivatedDot == null && dotView.index == 0) {
                m_lastActivatedDot = dotView;
            }

            // Pointer-down handling runs before the block check, so the base sees every press.
            OnPointerDown(data);

            // drawing is blocked awating for animation, or non-free draw
            if (isBlocked || !m_isAutoDrawing) {
                return;
            }

            // A press on the dot right after the last connected one makes it the new last dot.
            if (m_lastActivatedDot != null && m_lastActivatedDot.index + 1 == dotView.index) {
                m_lastActivatedDot = dotView;
            }

            // An auto drawing starting at the pressed dot is requested with second index -1, no
            // texture, the full document as viewport, and the board rect computed from the current
            // five-dot window.
            if (m_isAutoDrawing && m_isDotCircleOnPosition) {
                var viewport = new Rect(0f, 0f, document.width, document.height);
                Vector3[] dotsTexturePositions = GetDotsWorldPositionsForScaling();
                var scaleAndRect = new Rect();
                CalculateBoardScaleAndRect(dotsTexturePositions, out scaleAndRect);
                Facade.instance.Run(new DotToDotStartAutoDrawingIC(dotView.index, -1, null, m_layerIdForSavingDraws, viewport, viewport, scaleAndRect));
                dotView.transform.SetAsFirstSibling();

                // The counter advances only when the pressed dot is the expected one, so pressing
                // an earlier dot again does not skip ahead.
                if (dotView.index == m_dotIndexCounter) {
                    m_dotIndexCounter++;
                }

                // The first interaction cancels the pending start rescale. It turns scaling off
                // and stops the TimeToScale coroutine; StopAllCoroutines also stops any other
                // coroutine on this component.
                if (!m_timeToScaleOnStartIsOver) {
                    ((DrawingViewBuilder.instance as DotToDotViewBuilder)).isScalingNeeded = false;
                    isScalingNeededOnTheStart = false;
                    m_timeToScaleOnStartIsOver = true;
                    StopAllCoroutines();
                }

            } else {
                // This branch is reached only in auto mode while the dot circle is away from its
                // position. It starts a stroke at the tool hotspot and begins the tool's line at
                // the last connected dot.
                data.position = ActiveToolView.instance.hotSpot.position;
                base.StartDraw(data);

                if (m_lastActivatedDot != null) {
                    Vector2 dotPos = m_lastActivatedDot.transform.position;
                    activeTool.OnDrawingBegin(ConvertScreenToTextureCoord(dotPos));
                }

                StopAllCoroutines();
            }
            
        }

        public void OnDragDotView(DotView firstDotView, PointerEventData data) {
            if (isBlocked) {
                return;
            }

            if (m_isAutoDrawing) {
                // Auto mode searches with the fudge factor, which widens the hit radius from 6 to
                // 12.
                DotView dotView = FindDot(data, FUDGE_FACTOR);

                // The target is ignored unless it is the expected next index and differs from both
                // the drag's start dot and the last connected dot.
                if (dotView == null || firstDotView == dotView || m_lastActivatedDot == dotView || dotView.index != m_dotIndexCounter) {
                    return;
                }

                var viewport = new Rect(0, 0, m_textureWidth, m_textureHeight);

                Vector3[] allDotsData = GetDotsWorldPositionsForScaling();
                var scaleAndRect = new Rect();
                CalculateBoardScaleAndRect(allDotsData, out scaleAndRect);

                // Auto drawing from the last connected dot to the reached dot is started in the
                // tool's original layer, and then both progress values advance.
                if (dotView.index == m_lastActivatedDot.index + 1) {
                    Facade.instance.Run(new DotToDotStartAutoDrawingIC(m_lastActivatedDot.index, dotView.index, null, activeTool.origLayerId, viewport, viewport, scaleAndRect));
                    firstDotView.transform.SetAsFirstSibling();

                    m_dotIndexCounter++;
                    m_lastActivatedDot = dotView;
                }

                if (!m_timeToScaleOnStartIsOver) {
                    (DrawingViewBuilder.instance as DotToDotViewBuilder).isScalingNeeded = false;
                    isScalingNeededOnTheStart = false;
                    m_timeToScaleOnStartIsOver = true;
                    StopAllCoroutines();
                }

            } else {
                if (m_lastActivatedDot == null) {
                    Debug.Log("Last dot is not set for " + firstDotView.index);
                    return;
                }

                // Free mode searches without fudge, so only the base 6-unit radius counts. The
                // drag is still drawn when no dot is hit.
                DotView dot = FindDot(data);
                OnDrag(data);

                // Besides being the expected dot, the target must come right after the dots
                // already chained in this drag. For a drag from dot 3 that has already connected
                // dot 4 (counter 1), only dot 5 is accepted.
                if (dot == null || firstDotView == dot || m_lastActivatedDot == dot || dot.index != m_dotIndexCounter || dot.index != firstDotView.index + m_continuouslyDrawingDotCounter + 1 ) {
                    return;
                }

                AutoConnect(dot);
            }
        }

        protected override void DrawWhenDrag(PointerEventData data) {
            // Only free mode draws on drag, and it draws at the tool hotspot, not at the raw
            // pointer position.
            if (!m_isAutoDrawing) {
                data.position = ActiveToolView.instance.hotSpot.position;
                activeTool.OnDraw(ConvertScreenToTextureCoord(data.position));
            }
        }

        private DotView FindDot(PointerEventData data, float fudgeFactor = 0f) {
            // The radius is squared so that it can be compared with sqrMagnitude. With fudge 6
            // that gives (6+6)² = 144, a 12-unit radius.
            float dotRadiusFudged = DOT_RADIUS + fudgeFactor;

            dotRadiusFudged *= dotRadiusFudged;

            if (m_mainCamera == null) {
                m_mainCamera = UILayer.Find().GetComponent<Canvas>().worldCamera;
            }

            // This reads the global mouse position, not the event data, and converts it with the
            // canvas camera.
            Vector2 worldMousePosition = m_mainCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);

            // Find closest dot
            float closestDistance = float.MaxValue;
            DotView closestDot = null;

            // The only candidate is the dot after the last connected one. With no last dot, no
            // dots, or the final dot already reached, there is nothing to find.
            if (m_lastActivatedDot == null || m_dotViews.Length == 0 || m_lastActivatedDot.index + 1 >= m_dotViews.Length) {
                return null;
            }

            DotView item = m_dotViews[m_lastActivatedDot.index + 1];
            var dotWorldPosition = (Vector2)item.transform.position;

            if (((worldMousePosition - dotWorldPosition).sqrMagnitude < dotRadiusFudged)) {
                var distanceToDot = (worldMousePosition - item.positionInTextureCoord).sqrMagnitude;
                
                // With a single candidate, the comparison against float.MaxValue accepts it
                // whenever it falls inside the radius.
                if (distanceToDot < closestDistance) {
                    closestDistance = distanceToDot;
                    closestDot = item; 
                }
            }

            // Reached only when a candidate exists, so a dot lookup also ends the start-scaling
            // window.
            if (!m_timeToScaleOnStartIsOver) {
                (DrawingViewBuilder.instance as DotToDotViewBuilder).isScalingNeeded = false;
                isScalingNeededOnTheStart = false;
                m_timeToScaleOnStartIsOver = true;
                StopAllCoroutines();
            }

            return closestDot;
        }

        private void InitializeDotsViewPositionsAndLayers() {
            // Runs only while the cache is empty. It stores each dot's screen and texture
            // positions once, so dots that move later keep their first positions.
            if (m_dotViews == null) {
                m_dotViews = m_dotViewContainer.GetComponentsInChildren<DotView>();

                foreach (var item in m_dotViews) {
                    item.positionInScreenCoord = ConvertDotPositionToScreen(item.transform.position);
                    item.positionInTextureCoord = ConvertDotTextureCoord(item.positionInScreenCoord);
                }

                var dotViewList = m_dotViews.ToList();
                dotViewList.Sort((x, y) => x.index.CompareTo(y.index));
                m_dotViews = dotViewList.ToArray();
            }
        }

        private Vector3 ConvertDotTextureCoord(Vector3 screenPos) {
            var screen_point = new Vector2(screenPos.x, screenPos.y);

            if (m_drawingImage == null) {
                Debug.LogError("Screen point is out of DrawingSurface");
            }

            Vector2 local_point = Vector2.zero;

            // On failure the local point stays zero, so the result is the rect's center.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(m_drawingImage.rectTransform, screen_point, Camera.main, out local_point)) {
                Debug.LogError("Screen point is out of DrawingSurface");
                local_point = Vector2.zero;
            }

            // Local points are relative to the rect's pivot. Adding half the size moves the origin
            // to the bottom-left for a centered pivot, so in an 800x600 rect (-400, -300) becomes
            // (0, 0).
            return local_point + new Vector2(m_drawingImage.rectTransform.rect.width / 2, m_drawingImage.rectTransform.rect.height / 2);
        }

        /// <summary>
        /// Drops the unfinished stroke and the drag chain.
        /// </summary>
        private void OnPointerUpEmpty(int dotDownIndex) {
            ClearDrawingSurface();
            m_continuouslyDrawingDotCounter = 0;

            // The board is rescaled only when progress is consistent, meaning the expected index
            // is exactly one past the last connected dot.
            if (m_dotIndexCounter - 1 == m_lastActivatedDot.index) {
                ScaleBoardOnPointerUp();
            }
        }

        private void ScaleBoardOnPointerUp() {
            Vector3[] dotsTexturePositions = GetDotsWorldPositionsForScaling();
            var scaleAndRect = new Rect();
            CalculateBoardScaleAndRect(dotsTexturePositions, out scaleAndRect);
            Facade.instance.Run(new ScaleAndPositionBoardIC(scaleAndRect, false, false));
        }

        public void OnUpOnDotView(DotView dotViewDown, PointerEventData data) {
            // Pointer up only matters in free mode. Auto mode commits through commands started on
            // down and drag.
            if (isBlocked || m_isAutoDrawing) {
                return;
            }

            // Releasing on dot 0 before any connection sets the starting dot and commits nothing.
            if (m_lastActivatedDot == null && dotViewDown.index == 0) {
                m_lastActivatedDot = dotViewDown;

                return;
            }

            if (m_lastActivatedDot == null) {
                return;
            }

            DotView dot = FindDot(data, FUDGE_FACTOR);

			if (dot == null) {
				OnPointerUpEmpty(dotViewDown.index);

				return;
			}

			// When AutoConnect accepts the dot it advances m_dotIndexCounter. The check below then
			// sends the release to OnPointerUpEmpty, which rescales the board because the counter
			// is one past the new last dot.
			AutoConnect(dot);

			if (dot.index != m_dotIndexCounter || dotViewDown == dot) {
				OnPointerUpEmpty(dotViewDown.index);

				return;
			}

            var posInScreen = dot.positionInScreenCoord;

            // Ends the tool's line at the dot's screen position. A null texture means there is
            // nothing to commit, and the surface is just cleared.
            Texture2D newlayerTextureWithLine = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(posInScreen));

            if (newlayerTextureWithLine != null) {
                // The line counts only if the release dot directly follows the press dot plus any
                // dots chained during the drag. Then it is committed, the board is rescaled, and
                // the release dot becomes the last connected one.
                if (dot.index == dotViewDown.index + m_continuouslyDrawingDotCounter + 1) {
                    var viewport = new Rect(0, 0, newlayerTextureWithLine.width, newlayerTextureWithLine.height);
                    Facade.instance.Run(new DotToDotEndDrawingIC(dotViewDown.index, dot.index, newlayerTextureWithLine, activeTool.origLayerId, viewport, viewport));

                    Vector3[] dotsTexturePositions = GetDotsWorldPositionsForScaling();
                    var scaleAndRect = new Rect();
                    CalculateBoardScaleAndRect(dotsTexturePositions, out scaleAndRect);
                    Facade.instance.Run(new ScaleAndPositionBoardIC(scaleAndRect, false, false));

                    m_lastActivatedDot = dot;
                    m_continuouslyDrawingDotCounter = 0;
                }
            }

            ClearDrawingSurface();
        }

        private void AutoConnect(DotView dot) {
            // Accepts only the expected dot that is not already the last connected one.
            if (dot == null || m_lastActivatedDot == dot || dot.index != m_dotIndexCounter) {
                return;
            }

            var viewport = new Rect(0f, 0f, m_drawingTexture.width, m_drawingTexture.height);

            Vector2 dotPos = dot.transform.position;

            // ---- Create a line from the last saved dot to the current dot ----
            activeTool.OnDraw(ConvertScreenToTextureCoord(dotPos));

            Layer layer = document.layers.GetById(activeTool.origLayerId);
            // Copies the drawing texture into the layer texture and clears the drawing texture, so
            // the next segment starts from an empty surface.
            Layer.MoveTextureToSecondTextureAndClear(m_drawingTexture, layer.texture);
            // --- End current line-------

            if (dot.index == m_lastActivatedDot.index + 1) {
                Facade.instance.Run(new DotToDotEndDrawingIC(m_lastActivatedDot.index, dot.index, document.layers.GetById(activeTool.origLayerId).texture, activeTool.origLayerId, viewport, viewport));

                m_lastActivatedDot = dot;
                m_dotIndexCounter++;
                m_continuouslyDrawingDotCounter++;
            }
        }

        /// <summary>
        /// Free mode only. The dot cache must exist before the tool's line starts at the hotspot.
        /// </summary>
        protected override void StartDraw(PointerEventData data) {
            if (!m_isAutoDrawing) {
                InitializeDotsViewPositionsAndLayers();
                StopAllCoroutines();
                data.position = ActiveToolView.instance.hotSpot.position;
                activeTool.OnDrawingBegin(ConvertScreenToTextureCoord(data.position));

                base.StartDraw(data);
            }
        }

        /// <summary>
        /// Ending a drag only clears the surface; connections are committed in OnUpOnDotView.
        /// </summary>
        protected override void EndDraw(PointerEventData data) {
            ClearDrawingSurface();
        }

        /// <summary>
        /// Averages up to five positions, so (0,0,0) and (10,0,0) give (5,0,0). An empty, null or
        /// longer array returns zero and logs.
        /// </summary>
        private Vector3 MiddlePointOfDotsArray(Vector3[] dotsPositions) {
            var midPoint = Vector3.zero;

            if (dotsPositions == null || dotsPositions.Length == 0) {
                Debug.LogError("Vector array is empty!");

                return midPoint;
            }

            if (dotsPositions.Length > 5) {
                Debug.LogWarning("Too many dots in array! It's should be 5");

                return midPoint;
            }

            foreach (Vector3 singleVector in dotsPositions) {
                midPoint = midPoint + singleVector;
            }

            return midPoint / dotsPositions.Length;
        }

        /// <summary>
        /// Rescales the board around the current five-dot window, with the first flag set to true.
        /// </summary>
        public void SetNewBoardScaleAndRect() {
            var scaleAndRect = new Rect();
            Vector3[] playAreaPositions = GetDotsWorldPositionsForScaling();
            CalculateBoardScaleAndRect(playAreaPositions, out scaleAndRect);
            Facade.instance.Run(new ScaleAndPositionBoardIC(scaleAndRect, true, false));
        }

        /// <summary>
        /// Returns the five dots starting at the last connected one, or the final five when fewer
        /// than five remain. With 12 dots and last index 9, 12-5=7 is below 9, so dots 7 to 11 are
        /// used. It needs at least five dots and a non-null last dot.
        /// </summary>
        private Vector3[] GetDotsTexturePositionsForScaling() {
            if (m_dotViews == null) {
                InitializeDotsViewPositionsAndLayers();
            }

            Vector3[] dotsForScale = new Vector3[5];

            if (m_dotViews.Length - 5 >= m_lastActivatedDot.index) {
                int k = 0;
                
                for (int i = m_lastActivatedDot.index; i < m_lastActivatedDot.index + 5; i++) {
                    dotsForScale[k] = m_dotViews[i].positionInTextureCoord;
                    k++;
                }
            } else {
                int k = 0;
                
                for (int i = m_dotViews.Length - 5; i < m_dotViews.Length; i++) {
                    dotsForScale[k] = m_dotViews[i].positionInTextureCoord;
                    k++;
                }
            }

            return dotsForScale;
        }

        /// <summary>
        /// Same five-dot window as the texture version, using local positions and starting at dot 0
        /// when nothing is connected yet. It needs at least five dots.
        /// </summary>
        public Vector3[] GetDotsWorldPositionsForScaling() {
            if (m_dotViews == null) {
                InitializeDotsViewPositionsAndLayers();
            }

			Vector3[] dotsForScale = new Vector3[5];
			int dotStartIndex = 0;

			if (m_lastActivatedDot != null) {
				dotStartIndex = m_lastActivatedDot.index;
			}
			
            if (m_dotViews.Length - 5 >= dotStartIndex) {
                int k = 0;
                
                for (int i = dotStartIndex; i < dotStartIndex + 5; i++) {
                    dotsForScale[k] = m_dotViews[i].transform.localPosition;
                    k++;
                }
            } else {
                int k = 0;
                
                for (int i = m_dotViews.Length - 5; i < m_dotViews.Length; i++) {
                    dotsForScale[k] = m_dotViews[i].transform.localPosition;
                    k++;
                }
            }

            return dotsForScale;
        }

        public void ChangeAutoDrawingState(bool state) {
            m_isAutoDrawing = state;
        }

        public void OnDotCircleMoved(bool state) {
            m_isDotCircleOnPosition = state;
        }

        public void DeactivateToolMarker() {
            m_toolMarker.SetActive(false);
        }

        public void ScaleBoardOnLevelBegin() {
            // The delayed rescale is started only when the level asks for it.
            if (isScalingNeededOnTheStart) {
                StartCoroutine(TimeToScale(OnTimeToScaleOnLevelBegin));
            }
        }

        /// <summary>
        /// Moves the outline under the layer view set, then disables the mask image and Mask
        /// component so the layers are no longer clipped.
        /// </summary>
        public void SetCanvasOutlineAsLast() {
            var layerViewSet = UnityEngine.Object.FindObjectOfType<LayerViewSet>();
            m_backgroundImageOutline.transform.SetParent(layerViewSet.transform);

            Image maskImage = m_maskImageObject.GetComponent<Image>();
            Mask mask = m_maskImageObject.GetComponent<Mask>();
            maskImage.enabled = false;
            mask.enabled = false;
        }

        IEnumerator TimeToScale(System.Action callback = null) {
            yield return new WaitForSeconds(TIME_TO_SCALE);

            // After the wait, the start window closes whether or not the callback runs.
            m_isDotCircleOnPosition = false;
            m_timeToScaleOnStartIsOver = true;

            // The callback runs only if scaling is still wanted, since an early interaction turns
            // the flag off and stops this coroutine.
            if (callback != null && isScalingNeededOnTheStart) {
                callback();
            }
        }

        private void OnTimeToScaleOnLevelBegin() {
            Vector3[] dotsTexturePositions = GetDotsWorldPositionsForScaling();
            var scaleAndRect = new Rect();

            CalculateBoardScaleAndRect(dotsTexturePositions, out scaleAndRect);
            Facade.instance.Run(new ScaleAndPositionBoardIC(scaleAndRect, true, m_isWholeActivityHaveScaleOne));
            ScalerButton.instance.OnScaleComplete(true);
        }

        public float HandleOC(PrepareToChangeActivityTypeOC command) {
            DeactivateToolMarker();

            return 0;
        }

        /// <summary>
        /// Resets level progress: no last dot, counter back to 0, and the start-scaling window
        /// reopened. The scaler button is also told that scaling is not complete.
        /// </summary>
        public override float HandleOC(SetLevelDifficultyOC command) {
            base.HandleOC(command);
            m_lastActivatedDot = null;

            ScalerButton.instance.OnScaleComplete(false);
            m_timeToScaleOnStartIsOver = false;
            m_dotIndexCounter = 0;

            return 0;
        }

        public override float HandleOC(UpdateLayerTextureOC command) {
            // Does not call the base handler. It clears the surface only after the next fixed
            // update.
            StartCoroutine(WaitBeforeClear());

            return 0;
        }
        
        private IEnumerator WaitBeforeClear() {
            yield return new WaitForFixedUpdate();
            ClearDrawingSurface();
        }
    }
}
