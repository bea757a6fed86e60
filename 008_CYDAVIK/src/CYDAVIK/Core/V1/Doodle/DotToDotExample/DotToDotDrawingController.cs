using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample{
    /// <summary>
    /// Routes pointer events from dot views into the dot-to-dot rules. In auto-drawing mode, a
    /// press on a dot draws a straight line from the previous dot with the active tool and runs
    /// DotToDotStartDrawingIC. In the other mode, a press, drag and release between two dots draws
    /// the line and runs DotToDotEndDrawingIC. Dot positions are cached in screen and texture
    /// coordinates at the first hit test. The dot container is kept as the last sibling so dots
    /// render above the drawing.
    /// </summary>
    public class DotToDotDrawingController : DrawingController {
        [SerializeField]
        private GameObject m_dotViewContainer;

        /// <summary>
        /// Stays null until FindDot fills it; in auto mode FindDot runs before this array is
        /// indexed.
        /// </summary>
        private DotView[] m_dotViews;

        private DotView m_lastDotViewDown;

        private bool isAutoDrawing;

        /// <summary>
        /// Counts auto-mode presses that ran a start command; a dot other than the first draws a
        /// line only once this is above zero.
        /// </summary>
        private int dotsCounter; 

        /// <summary>
        /// FindDot squares this value to 900 so it can compare squared distances without taking a
        /// square root.
        /// </summary>
        private float m_colliderDotRadiusInSreenPixel = 30;

        private void Start() {
            m_dotViewContainer.transform.SetAsLastSibling();
        }

        private void Update() {
            // Repeated every frame so the dots stay on top even if siblings are added after Start.
            m_dotViewContainer.transform.SetAsLastSibling();
        }

        public void OnDownDotView(DotView dotView, PointerEventData data) {
            if (isBlocked) {
                return;
            }

            if (isAutoDrawing) {
                // A hit test can find a different dot near the pointer than the view that got the
                // event; if nothing is in range, the pressed view is used.
                DotView foundedDot = FindDot(data);
                if (foundedDot == null) {
                    foundedDot = dotView;
                }

                // Example: pressing dot 3 after earlier presses draws from dot 2's cached texture
                // position to the found dot's position.
                if (dotView.index != 0 && dotsCounter > 0) {
                    activeTool.startPixel = m_dotViews[dotView.index - 1].positionInTextureCoord;
                    activeTool.OnDraw(ConvertScreenToTextureCoord(m_dotViews[foundedDot.index].positionInScreenCoord));
                    Texture2D textureWithNewLine = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(foundedDot.positionInScreenCoord));
                    // A null texture from the tool means no line was produced, so no command is
                    // run, but the counter still advances and the surface is cleared.
                    if (textureWithNewLine != null) {
                        Rect rectForRenderNewLayerRect = new Rect(0, 0, textureWithNewLine.width, textureWithNewLine.height);
                        Facade.instance.Run(new DotToDotStartDrawingIC(dotView.index, textureWithNewLine, activeTool.origLayerId, rectForRenderNewLayerRect, rectForRenderNewLayerRect));
                    }
                    dotsCounter++;
                    ClearDrawingSurface();
                } else if (dotView.index == 0) {
                    Facade.instance.Run(new DotToDotStartDrawingIC(dotView.index));
                    dotsCounter++;
                }
            }

            // Remembered so that OnUpOnDotView ignores releases that had no earlier dot press.
            m_lastDotViewDown = dotView;
            OnPointerDown(data);
        }

        public void OnDragDotView(DotView unknowDotView, PointerEventData data) {
            if (isBlocked) {
                return;
            }

            OnDrag(data);
        }

        protected override void DrawWhenDrag(PointerEventData data) {
            // In auto mode, dragging does not produce freehand strokes; lines come only from dot
            // presses.
            if (!isAutoDrawing) {
                base.DrawWhenDrag(data);
            }
        }

        /// <summary>
        /// Returns the first cached dot within the radius of the pointer, in array order, or null
        /// if none is in range.
        /// </summary>
        private DotView FindDot(PointerEventData data) {
            float magnitudeSq = m_colliderDotRadiusInSreenPixel * m_colliderDotRadiusInSreenPixel;

            if (m_dotViews == null) {
                // Cached once: dots that move after the first call keep their old positions.
                m_dotViews = m_dotViewContainer.GetComponentsInChildren<DotView>();
                foreach (DotView dotView in m_dotViews) {
                    dotView.positionInScreenCoord = ConvertDotPositionToScreen(dotView.transform.position);
                    dotView.positionInTextureCoord = ConvertScreenToTextureCoord(dotView.positionInScreenCoord);
                }
            }

            Vector2 screenPointInTextureCoord = ConvertScreenToTextureCoord(data.position);
            foreach (DotView dotView in m_dotViews) {
                if ((screenPointInTextureCoord - dotView.positionInTextureCoord).sqrMagnitude < magnitudeSq) {
                    return dotView;
                }
            }
            return null;
        }

        private void OnPointerUpEmpty(PointerEventData data) {
            ClearDrawingSurface();
        }

        /// <summary>
        /// Runs in manual mode only. dotViewDown is the view that received the press, and the
        /// release point is found by hit test.
        /// </summary>
        public void OnUpOnDotView(DotView dotViewDown, PointerEventData data) {
            if (isBlocked || isAutoDrawing) {
                return;
            }

            if (m_lastDotViewDown == null) {
                return;
            }

            DotView dotViewUp = FindDot(data);

            // Releasing on empty space or on the same dot only clears the temporary stroke.
            if (dotViewUp == null || dotViewDown == dotViewUp) {
                OnPointerUpEmpty(data);
                return;
            }

            Vector2 startPointDown = dotViewDown.positionInTextureCoord;
            // The end point is kept in screen coordinates and converted at each use, while the
            // start point is already in texture coordinates.
            Vector2 endPointUp = dotViewUp.positionInScreenCoord;

            activeTool.startPixel = startPointDown;
            activeTool.OnDraw(ConvertScreenToTextureCoord(endPointUp));

            Texture2D textureWithNewLine = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(endPointUp));
            if (textureWithNewLine != null) {
                Rect rectForRenderNewLayerRect = new Rect(0, 0, textureWithNewLine.width, textureWithNewLine.height);
                Facade.instance.Run(new DotToDotEndDrawingIC(dotViewDown.index, dotViewUp.index, textureWithNewLine, activeTool.origLayerId, rectForRenderNewLayerRect, rectForRenderNewLayerRect));
            }

            ClearDrawingSurface();
        }

        protected override void EndDraw(PointerEventData data) {
            // Any drag ending throws away the temporary stroke; in this class, lines reach the
            // layer only through the drawing commands.
            ClearDrawingSurface();
        }

        /// <summary>
        /// The model calls this on a difficulty change, passing the level's isClickNeeded flag.
        /// </summary>
        public void ChangeAutoDrawingState(bool state) {
            isAutoDrawing = state;
        }
    } 
}
