using CYDAVIK.Core.V1.UI;
using CYDAVIK.Puzzles.V1.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
    /// <summary>
    /// Base of a puzzle piece: the board it belongs to, its tray preview and its board drag item,
    /// its size and snapping rules, and whether it is placed or joined into a chunk. The drag and
    /// drop handlers are for the subclasses to extend.
    /// </summary>
    public abstract class Piece : MonoBehaviour, IPointerClickHandler
    {
        protected Board m_ownerBoard;
        protected DragItem m_previewDragItem;
        protected DragItem m_gameDragItem;
        protected bool m_isPlaced;
        protected bool m_isInChunk;
        protected float m_pieceWidth;
        protected float m_pieceHeight;
        protected bool m_clickToSnap;
        protected float m_amountToSnap;
        protected Shadow m_shadow;
        protected ToolBox m_toolBox;
        protected UILayer m_uiLayer;
        protected GameController m_gameControl;
        protected RectTransform m_rectTransform;

        public DragItem previewDragItem
        {
            get { return m_previewDragItem; }
        }

        public bool isPlaced
        {
            get { return m_isPlaced; }
        }

        public bool isInChunk
        {
            get { return m_isInChunk; }
            set { m_isInChunk = value; }
        }

        /// <summary>
        /// A piece is in its right place once it has been placed on the board.
        /// </summary>
        public bool isInCorrectPlace
        {
            get { return m_isPlaced; }
        }

        public float pieceWidth
        {
            get { return m_pieceWidth; }
        }

        public float pieceHeight
        {
            get { return m_pieceHeight; }
        }

        public GameController gameControl
        {
            get { return m_gameControl; }
        }

        protected virtual void Awake()
        {
            if (m_uiLayer == null)
            {
                m_uiLayer = UILayer.Find();
            }
            if (m_rectTransform == null)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Draws the piece above the other pieces of its parent.
        /// </summary>
        public void PlacePieceOnTop()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Turns the drop shadow's offset with the piece, so the shadow keeps falling down-right
        /// on screen.
        /// </summary>
        public void RotateShadow(float angle)
        {
            if (m_shadow == null)
            {
                return;
            }
            var offset = m_shadow.effectDistance;
            float radians = -angle * Mathf.Deg2Rad;
            m_shadow.effectDistance = new Vector2(offset.x * Mathf.Cos(radians) - offset.y * Mathf.Sin(radians), offset.x * Mathf.Sin(radians) + offset.y * Mathf.Cos(radians));
        }

        public float GetArea()
        {
            return m_pieceWidth * m_pieceHeight;
        }

        /// <summary>
        /// The area shared by the piece where it is now and the piece placed at the position.
        /// </summary>
        public float GetOverlapWithPosition(Vector2 position)
        {
            Vector2 current = transform.position;
            float overlapX = Mathf.Max(0f, m_pieceWidth - Mathf.Abs(current.x - position.x));
            float overlapY = Mathf.Max(0f, m_pieceHeight - Mathf.Abs(current.y - position.y));
            return overlapX * overlapY;
        }

        public virtual void OnPointerClick(PointerEventData pointerEventData)
        {
        }

        public virtual void OnStartDrag(PointerEventData pointerEvent)
        {
            PlacePieceOnTop();
        }

        public virtual void OnDropGameItemSuccess(PointerEventData pointerEvent)
        {
        }

        public virtual void OnDropGameItemFail(PointerEventData pointerEvent)
        {
        }

        public virtual void OnPreviewItemClick(PointerEventData pointerEvent)
        {
        }
    }
}
