/*
 * Shows a square frame that can be dragged, scaled and rotated, and previews the selected shape
 * inside it as an open stroke on the active DrawingController. Create instantiates the prefab, and
 * Init must follow: it picks the drawing surface, hooks the scale and rotation controllers,
 * records base sizes and borders, and resets the frame. Each move, scale, rotation or tool change
 * ends in Draw, which turns the frame's position and size into a start point and a drag point on
 * the surface. Ending a gesture clamps the frame inside the surface. The set button commits the
 * stroke, and delete clears it and destroys the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.ArtActivities.UI
{
    public class ShapeFrame : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IMonoListener<UpdateLayerTextureOC>, IMonoListener<SelectToolOC>
    {
        public delegate void ButtonActionDelegate();

        /// <summary>
        /// Create gives each instance this name, which lets Find locate it through GameObject.Find.
        /// </summary>
        private const string PREFAB_NAME = "ShapeFrame";
        private const string CONTAINER_NAME = "ShapeFrame";

        // Tool Id
        private const int SQUARE_TOOL_ID                = 0;
        private const int RECTANGLE_TOOL_ID             = 1;
        private const int CIRCLE_TOOL_ID                = 2;
        private const int OVAL_TOOL_ID                  = 3;
        private const int RHOMB_TOOL_ID                 = 4;
        private const int TRIANGLE_TOOL_ID              = 5;
        private const int TRAPEZE_TOOL_ID               = 6;
        private const int STAR_TOOL_ID                  = 7;
        private const int ROUNDED_STAR_TOOL_ID          = 8;
        private const int BIG_STAR_TOOL_ID              = 9;
        private const int FLOWER_BIG_PETALS__TOOL_ID    = 10;

        [SerializeField]
        private Button              m_buttonSet;
        [SerializeField]
        private Button              m_buttonDelete;
        [SerializeField]
        private Button              m_buttonRotate;
        [SerializeField]
        private Button              m_buttonScale;

        [SerializeField]
        private RectTransform       m_frame;

        /// <summary>
        /// Taken from the scale and rotate buttons in Init; their events drive Draw, EndScale,
        /// RotatePoint and EndRotate.
        /// </summary>
        private ScaleController        m_scaleController;
        private DrawingController       m_drawingSurface;
        private RotationController      m_rotationController;

        /// <summary>
        /// The frame size as read in Init, before any user change; Draw divides by these to scale
        /// the per-tool offset, so they must be nonzero by the time Draw runs.
        /// </summary>
        private float                   m_widthFrame;
        private float                   m_heightFrame;
        private float                   m_widthSurface;
        private float                   m_heightSurface;

        /// <summary>
        /// Axis-aligned box around the rotated frame, rebuilt by CalculateFramePoints before each
        /// clamp.
        /// </summary>
        private Bounds                  m_bounds;

        /// <summary>
        /// Surface edges in coordinates centred on the surface, inset by m_offsetSurface; for a
        /// 400-wide surface, left is -198 and right is 198.
        /// </summary>
        private float                   leftSurfaceBorder;
        private float                   rightSurfaceBorder;
        private float                   bottomSurfaceBorder;
        private float                   topSurfaceBorder;

        /// <summary>
        /// Last drag point sent to the surface; ButtonSetAction ends the stroke there.
        /// </summary>
        private Vector2             m_bottomRight      = Vector2.zero;
        private Vector2             m_centerOfShape    = Vector2.zero;

        /// <summary>
        /// m_offsetSurface insets the borders from the surface edge; m_sizeButton is a further
        /// margin that the clamp methods keep between the frame and each border.
        /// </summary>
        private float                   m_offsetSurface     = 2f;
        private float                   m_sizeButton        = 20f;

        Vector2                     m_topLeftFrame      = Vector2.zero;
        Vector2                     m_bottomLeftFrame   = Vector2.zero;
        Vector2                     m_topRightFrame     = Vector2.zero;
        Vector2                     m_bottomRightFrame  = Vector2.zero;

        /// <summary>
        /// Per-tool inset, in units of the frame's initial size; Draw scales it by the current
        /// frame size, so the shape's margin grows and shrinks with the frame.
        /// </summary>
        private float[]                 CIRCLE_OFFSET       = new float[2] { 20f, 20f };            //Ellipse
        private float[]                 OVAL_OFFSET         = new float[2] { 37f, 37f };            //Ellipse Stretch
        private float[]                 SQUARE_OFFSET       = new float[2] { 2f, 2f };
        private float[]                 RECTANGLE_OFFSET    = new float[2] { 20f, 20f };
        private float[]                 TRIANGLE_OFFSET     = new float[2] { 20f, 20f };
        private float[]                 STAR_TOOL_OFFSET    = new float[2] { 21f, 21f };
        private float[]                 TRAPEZE_TOOL_OFFSET = new float[2] { 20f, 20f };
        private float[]                 RHOMB_TOOL_OFFSET   = new float[2] { 20f, 20f };
        private float[]                 ROUNDED_STAR_TOOL_OFFSET = new float[2] { 20f, 20f };
        private float[]                 BIG_STAR_TOOL_OFFSET = new float[2] { 20f, 20f };
        private float[]                 FLOWER_BIG_PETALS_OFFSET = new float[2] { 20f, 20f };

        /// <summary>
        /// Starts as {0,0} until a SelectToolOC picks a tool; with it, Draw's offset is -1 and the
        /// drag point lands one unit beyond the frame's half-size. Ids missing from the switch keep
        /// the previous offset.
        /// </summary>
        private float[]                 CURRENT_SHAPE_OFFSET = new float[2];

        public event ButtonActionDelegate ButtonSet;
        public event ButtonActionDelegate ButtonDelete;
        public event ButtonActionDelegate OnDeleteFrame;

        // Use this for initialization
        void Start()
        {
            m_buttonSet.onClick.AddListener(() => ButtonSetAction());
            m_buttonDelete.onClick.AddListener(() => ButtonDeleteAction());
        }

        public static ShapeFrame Create(Transform parent, GameObject shapeObject = null)
        {
            
            // Returns null without a prefab; GetComponent below also gives null if the prefab has
            // no ShapeFrame.
            if(shapeObject == null)
            {
                return null;
            }

            GameObject go = Instantiate(shapeObject);
            go.transform.SetParent(parent, false);
            go.name = PREFAB_NAME;

            ShapeFrame shapeFrame = go.GetComponent<ShapeFrame>();

            return shapeFrame;
        }

        public void Init()
        {

            // Only enabled controllers survive, since disabled ones lose their component; if
            // several are enabled, the last one iterated becomes the surface.
            DrawingController[] drawingControllers = FindObjectsOfType<DrawingController>();
            foreach(DrawingController drawingController in drawingControllers)
            {
                if(drawingController.enabled)
                {
                    m_drawingSurface = drawingController;
                }
                else
                {
                    Destroy(drawingController);
                }
            }

            if (m_drawingSurface != null)
            {
                m_drawingSurface.isBlocked = true;

                // As last sibling under LayerViewSet, the frame renders above the layers.
                transform.SetParent(LayerViewSet.instance.gameObject.transform, false);
                transform.SetAsLastSibling();

                // Draw waits for the end of the frame, by which point the rest of Init has set
                // m_widthFrame and m_heightFrame, which Draw divides by, and UpdateShape has reset
                // the frame.
                StartCoroutine(DrawC());
                RectTransform rect = m_drawingSurface.GetComponent<RectTransform>();
                if(rect != null)
                {
                    m_widthSurface = rect.sizeDelta.x;
                    m_heightSurface = rect.sizeDelta.y;
                }
            }
            else
            {
                Debug.LogError("DrawingController was not found. Shape layer was not created.");
            }

            m_scaleController = m_buttonScale.GetComponent<ScaleController>();
            if (m_scaleController != null)
            {
                m_scaleController.OnScale += Draw;
                m_scaleController.OnEndScale += EndScale;
            }
            else
            {
                Debug.LogError("ScaleController was not found.");
            }

            m_rotationController = m_buttonRotate.GetComponent<RotationController>();
            if (m_rotationController != null)
            {
                m_rotationController.OnRotate += RotatePoint;
                m_rotationController.OnEndRotate += EndRotate;
            }
            else
            {
                Debug.LogError("RotationController was not found.");
            }

            m_widthFrame = m_frame.sizeDelta.x;
            m_heightFrame = m_frame.sizeDelta.y;

            // The borders treat anchoredPosition as an offset from the surface centre, the same
            // convention Draw uses when it adds half the surface size.
            leftSurfaceBorder = -m_widthSurface / 2 + m_offsetSurface;
            rightSurfaceBorder = m_widthSurface / 2 - m_offsetSurface;
            bottomSurfaceBorder = -m_heightSurface / 2 + m_offsetSurface;
            topSurfaceBorder = m_heightSurface / 2 - m_offsetSurface;

            // Runs last because it needs m_rotationController and the base frame size read above.
            UpdateShape();

        }

        public static ShapeFrame Find()
        {
            GameObject goShape = GameObject.Find(PREFAB_NAME);
            ShapeFrame shapeFrame = null;
            if (goShape != null)
            {
                shapeFrame = goShape.GetComponent<ShapeFrame>();
            }
            return shapeFrame;
        }

        public void Delete()
        {

            // Precondition: Init found a drawing surface, since m_drawingSurface is used directly
            // here.
            m_drawingSurface.ClearDrawingSurface();

            // Resets the shape tool's rotation so the next shape starts unrotated.
            FreePoligoneShapeTool tool = m_drawingSurface.activeTool as FreePoligoneShapeTool;
            if (tool != null)
            {
                tool.currentRotation = 0;
            }

            if(OnDeleteFrame != null)
            {
                OnDeleteFrame();
            }
            Destroy(gameObject);
        }

        public void OnBeginDrag(PointerEventData eventDelta)
        {
            // OnDrag moves the frame by the difference from this recorded world position.
            Camera cam = Camera.main;
            Vector3 inputPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            Vector3 worldInputPos = cam.ScreenToWorldPoint(inputPos);
            startDragInputPos = worldInputPos;
        }
        private Vector3 startDragInputPos;
        public void OnDrag(PointerEventData eventData)
        {
            Camera cam = Camera.main;
            Vector3 inputPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            Vector3 worldInputPos = cam.ScreenToWorldPoint(inputPos);
            // The delta is taken since the previous drag event, because startDragInputPos advances
            // each time, so the summed deltas follow the pointer.
            Vector3 deltaWorldPos = worldInputPos - startDragInputPos;
            startDragInputPos = worldInputPos;

            m_frame.transform.position += deltaWorldPos;

            Draw();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Position is clamped first, so the scale check measures from a centre already inside
            // the borders; EndRotate and EndScale keep this same order.
            RestrictShapeMove();
            RestrictShapeScale();
            Draw();
        }

        /// <summary>
        /// Any layer texture update that reaches this listener removes the frame;
        /// ClearLayerWithoutExtraSavingIC is one command that returns this type.
        /// </summary>
        public float HandleOC(UpdateLayerTextureOC command)
        {
            Delete();
            return 0f;
        }
        public virtual float HandleOC(SelectToolOC command)
        {
            // Only chooses the offset; the new offset shows at the next Draw.
            switch (command.activeTool.id)
            {
                case CIRCLE_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = CIRCLE_OFFSET;
                    break;
                case OVAL_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = OVAL_OFFSET;
                    break;
                case SQUARE_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = SQUARE_OFFSET;
                    break;
                case RECTANGLE_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = RECTANGLE_OFFSET;
                    break;
                case TRIANGLE_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = TRIANGLE_OFFSET;
                    break;
                case STAR_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = STAR_TOOL_OFFSET;
                    break;
                case TRAPEZE_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = TRAPEZE_TOOL_OFFSET;
                    break;
                case RHOMB_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = RHOMB_TOOL_OFFSET;
                    break;
                case ROUNDED_STAR_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = ROUNDED_STAR_TOOL_OFFSET;
                    break;
                case BIG_STAR_TOOL_ID:
                    CURRENT_SHAPE_OFFSET = BIG_STAR_TOOL_OFFSET;
                    break;
                case FLOWER_BIG_PETALS__TOOL_ID:
                    CURRENT_SHAPE_OFFSET = FLOWER_BIG_PETALS_OFFSET;
                    break;

            }
            return 0f;
        }

        public void Draw()
        {

            if (m_drawingSurface != null)
            {
                RectTransform surface = m_drawingSurface.GetComponent<RectTransform>();

                // Converts the centre-relative frame position into surface coordinates by adding
                // half the surface size: a 400x400 surface with the frame at (50,-30) gives
                // (250,170).
                m_centerOfShape = new Vector2(surface.sizeDelta.x / 2f + m_frame.anchoredPosition.x,
                                        surface.sizeDelta.y / 2f + m_frame.anchoredPosition.y);
                float currentSizeFrame = 0f;

                //We choose for square frame any side of frame
                if (m_frame.sizeDelta.x / 2 <= m_frame.sizeDelta.y / 2)
                {
                    currentSizeFrame = m_frame.sizeDelta.x / 2;
                }
                else
                {
                    currentSizeFrame = m_frame.sizeDelta.y / 2;
                }
                // Example: offset 20, base width 200, frame 200 wide gives 20*100*2/200-1 = 19, so
                // the drag point is 100-19 = 81 from the centre; at 100 wide it gives 9, and the
                // point is 50-9 = 41 away.
                float offsetX = CURRENT_SHAPE_OFFSET[0] * currentSizeFrame * 2 / m_widthFrame - 1f;
                float offsetY = CURRENT_SHAPE_OFFSET[1] * currentSizeFrame * 2 / m_heightFrame - 1f;

                m_bottomRight = new Vector2(m_centerOfShape.x + currentSizeFrame - offsetX,
                                        m_centerOfShape.y + currentSizeFrame - offsetY);

                // The stroke stays open until ButtonSetAction ends it at m_bottomRight.
                m_drawingSurface.StartDrawInTextureCoord(m_centerOfShape);
                m_drawingSurface.DragDrawInTextureCoord(m_bottomRight);
            }

        }
        public void UpdateShape()
        {

            // Recentres the frame, restores the size read in Init and clears rotation through the
            // rotation controller.
            m_frame.anchoredPosition = Vector2.zero;
            m_frame.sizeDelta = new Vector2(m_widthFrame, m_heightFrame);
            m_rotationController.RotateShapeFrame(0f);
        }

        private IEnumerator DrawC()
        {
            yield return new WaitForEndOfFrame();
            Draw();

        }

        /// <summary>
        /// The angle goes to the shape tool rather than to the frame; the redraw waits for the end
        /// of the frame.
        /// </summary>
        private void RotatePoint(float angle)
        {
            if (m_drawingSurface != null)
            {
                FreePoligoneShapeTool shape = m_drawingSurface.activeTool as FreePoligoneShapeTool;
                if (shape != null)
                {
                    shape.currentRotation = angle;
                }
                StartCoroutine(DrawC());
            }
        }

        private void EndRotate()
        {
            RestrictShapeMove();
            RestrictShapeScale();
            Draw();
        }

        private void EndScale()
        {
            RestrictShapeMove();
            RestrictShapeScale();
            Draw();
        }

        private void RestrictShapeScale()
        {
            CalculateFramePoints();
            // Nearest distance from the frame centre to any border, pulled in by m_sizeButton,
            // which bounds how far the frame may reach.
            float leftScale = Mathf.Abs(leftSurfaceBorder + m_sizeButton - m_frame.anchoredPosition.x);
            leftScale = Mathf.Min(leftScale, Mathf.Abs(rightSurfaceBorder - m_sizeButton - m_frame.anchoredPosition.x));
            leftScale = Mathf.Min(leftScale, Mathf.Abs(topSurfaceBorder - m_sizeButton - m_frame.anchoredPosition.y));
            leftScale = Mathf.Min(leftScale, Mathf.Abs(bottomSurfaceBorder + m_sizeButton - m_frame.anchoredPosition.y));

            float currentExtends = m_bounds.extents.x;

            // Example: borders ±198 and a 200-wide unrotated frame at x=100 give a nearest limit
            // of 198-20-100 = 78 and extents of 100, so the coefficient is 0.78 and the new size
            // 156. The factor is capped at 1, so this only shrinks.
            float scaleCoef = Mathf.Min((leftScale / currentExtends), 1f);
            float frameSize = (m_frame.sizeDelta.x) * scaleCoef;

            // Never smaller than the scale controller's minimum; the frame is made square from its
            // x size.
            frameSize = Mathf.Max(frameSize, m_scaleController.minSizeFrame.x);
            m_frame.sizeDelta = new Vector2(frameSize, frameSize);
        }

        private void RestrictShapeMove()
        {
            CalculateFramePoints();
            // All four shifts use the bounds computed once above. Example: a limit of -198+20 =
            // -178 with bounds.min.x at -200 pushes the frame 22 to the right.
            float moveDifference = Mathf.Max(leftSurfaceBorder + m_sizeButton - m_bounds.min.x, 0f);
            m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x + moveDifference, m_frame.anchoredPosition.y);

            moveDifference = Mathf.Max(m_bounds.max.x - rightSurfaceBorder + m_sizeButton, 0f);
            m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x - moveDifference, m_frame.anchoredPosition.y);

            moveDifference = Mathf.Max(bottomSurfaceBorder + m_sizeButton - m_bounds.min.y, 0f);
            m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x, m_frame.anchoredPosition.y + moveDifference);

            moveDifference = Mathf.Max(m_bounds.max.y - topSurfaceBorder + m_sizeButton, 0f);
            m_frame.anchoredPosition = new Vector2(m_frame.anchoredPosition.x, m_frame.anchoredPosition.y - moveDifference);
        }

        private void CalculateFramePoints()
        {
            // Negated so that RotatePoint turns the corners counterclockwise by the frame's z
            // angle: at 90 degrees, the corner (100,100) maps to (-100,100).
            float angle = m_frame.transform.eulerAngles.z * Mathf.PI / 180f;
            angle = -angle;

            Vector2 point = new Vector2(-m_frame.sizeDelta.x / 2f, m_frame.sizeDelta.y / 2f);
            m_topLeftFrame = RotatePoint(point,angle) + m_frame.anchoredPosition;

            point = new Vector2(-m_frame.sizeDelta.x / 2f, -m_frame.sizeDelta.y / 2f);
            m_bottomLeftFrame = RotatePoint(point, angle) + m_frame.anchoredPosition;

            point = new Vector2(m_frame.sizeDelta.x / 2f, m_frame.sizeDelta.y / 2f);
            m_topRightFrame = RotatePoint(point, angle) + m_frame.anchoredPosition;

            point = new Vector2(m_frame.sizeDelta.x / 2f, -m_frame.sizeDelta.y / 2f);
            m_bottomRightFrame = RotatePoint(point, angle) + m_frame.anchoredPosition;

            var positions = new[] { m_bottomLeftFrame, m_bottomRightFrame, m_topLeftFrame, m_topRightFrame };

            // Starts as a zero-size box at the centre and grows to include each rotated corner;
            // each Vector2 converts to a Vector3 with z of 0.
            m_bounds = new Bounds(m_frame.anchoredPosition, Vector3.zero);
            foreach (Vector3 position in positions)
            {
                m_bounds.Encapsulate(position);
            }
        }

        private Vector2 RotatePoint(Vector2 point, float angle)
        {
            float newX = point.x * Mathf.Cos(angle) + point.y * Mathf.Sin(angle);
            float newY = -point.x * Mathf.Sin(angle) + point.y * Mathf.Cos(angle);
            return new Vector2(newX, newY);
        }

        private void ButtonSetAction()
        {
            // Commits the open stroke at the last drag point before the listeners run.
            m_drawingSurface.EndDrawInTextureCoord(m_bottomRight);
            if (ButtonSet != null)
            {
                ButtonSet();
            }
        }

        private void ButtonDeleteAction()
        {
            // Listeners run before Delete clears the surface.
            if (ButtonDelete != null)
            {
                ButtonDelete();
            }
            Delete();
        }
    }
}
