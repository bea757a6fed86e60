/*
 * A cut-out puzzle piece. Initialize builds its sprite from the board's texture at the piece's
 * index, works out its target world position from the piece info, and registers that position with
 * the board. It also creates a tray preview DragItem whose drop, click and start-drag events come
 * back to this piece. The piece itself stays inactive until Place, which runs once, activates it
 * at the target, hides the preview and raises PiecePlaced. Handlers for PieceCreated must be
 * attached before Initialize, because Initialize raises it.
 */
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Cutout
{
    /// <summary>
    /// One cut-out shape: it waits in the tray as a preview; dragged onto the board close enough
    /// to its place (or tapped, when the level places by tap) it appears there and counts as
    /// placed.
    /// </summary>
    public class CutoutPiece : Piece
    {
        public delegate void PieceEventHandler(CutoutPiece piece);
        public event PieceEventHandler PieceCreated;
        public event PieceEventHandler PiecePlaced;

        private PieceInfo m_info;
        /// <summary>
        /// Set in Initialize and used both to snap the piece into place and to judge drops.
        /// </summary>
        private Vector2 m_targetPosition;

        public PieceInfo info
        {
            get { return m_info; }
        }

        public CutoutBoard board
        {
            get { return m_ownerBoard as CutoutBoard; }
        }

        /// <summary>
        /// World position of the piece's place on the board.
        /// </summary>
        public Vector2 targetPosition
        {
            get { return m_targetPosition; }
        }

        public void Initialize(CutoutBoard ownerBoard, PieceInfo pieceInfo, int index)
        {
            m_ownerBoard = ownerBoard;
            m_info = pieceInfo;
            // An index past the end of the board's textures gives no sprite and a size of zero.
            var texture = index < ownerBoard.pieceTextures.Count ? ownerBoard.pieceTextures[index] : null;
            // The centred pivot puts the middle of the sprite on the piece's position.
            var sprite = texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null;
            m_pieceWidth = texture != null ? texture.width : 0f;
            m_pieceHeight = texture != null ? texture.height : 0f;

            m_rectTransform = GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
            var image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
            image.sprite = sprite;
            m_rectTransform.sizeDelta = new Vector2(m_pieceWidth, m_pieceHeight);
            transform.SetParent(ownerBoard.transform, false);
            // Converted through the board from the piece info's m_X and m_Y.
            m_targetPosition = ownerBoard.PiecePositionToWorld(this, new Vector2(pieceInfo.m_X, pieceInfo.m_Y));
            ownerBoard.positionRegistry.RegisterPositionForPiece(pieceInfo.m_pieceId, m_targetPosition);

            var preview = new GameObject("Preview_" + pieceInfo.m_pieceId, typeof(RectTransform));
            preview.AddComponent<CanvasGroup>();
            m_previewDragItem = preview.AddComponent<DragItem>();
            m_previewDragItem.Initialize(ownerBoard.gameObject);
            m_previewDragItem.SetNormalImage(sprite, null);
            m_previewDragItem.SetDragImage(sprite, null);
            m_previewDragItem.ScaleDragImage(new Vector2(m_pieceWidth, m_pieceHeight));
            m_previewDragItem.dragItemParent = ownerBoard.transform;
            // Offset keeps the grab point under the finger while the preview is dragged.
            m_previewDragItem.m_itemType = DragItem.ItemType.Offset;
            // The drop target is the board object, so DropSuccess means the preview was released
            // over the board; OnDropPreviewItem still checks the distance.
            m_previewDragItem.DropSuccess += OnDropPreviewItem;
            m_previewDragItem.Click += OnPreviewItemClick;
            m_previewDragItem.StartDrag += OnStartDrag;

            ownerBoard.AddPiece(this);
            if (PieceCreated != null)
            {
                // Raised from inside Initialize, so only handlers attached beforehand see it.
                PieceCreated(this);
            }
            // The real piece stays hidden until Place.
            gameObject.SetActive(false);
        }

        private void OnDropPreviewItem(PointerEventData pointerEvent)
        {
            // DragItem raises DropSuccess before it moves its icon back, so this still reads the
            // release position.
            Vector2 dropped = m_previewDragItem.m_dragIcon.transform.position;
            // The tolerance is half the larger side times the board's radius, with the radius at
            // least 0.01. For example, a 200×100 piece with radius 0.5 must land within
            // 200×0.5×0.5 = 50 units. A drop farther away does nothing.
            float threshold = Mathf.Max(m_pieceWidth, m_pieceHeight) * 0.5f * Mathf.Max(0.01f, m_ownerBoard.radius);
            if (Vector2.Distance(dropped, m_targetPosition) <= threshold)
            {
                Place();
            }
        }

        public override void OnPreviewItemClick(PointerEventData pointerEvent)
        {
            base.OnPreviewItemClick(pointerEvent);
            // When the board does not place by tap, a click does only what the base class does.
            if (m_ownerBoard.clickToPlace)
            {
                Place();
            }
        }

        private void Place()
        {
            // Guards against placing twice, for example a click after a drop, so PiecePlaced fires
            // only once.
            if (m_isPlaced)
            {
                return;
            }
            m_isPlaced = true;
            gameObject.SetActive(true);
            // Moves only x and y and keeps the current z.
            transform.position = new Vector3(m_targetPosition.x, m_targetPosition.y, transform.position.z);
            m_previewDragItem.gameObject.SetActive(false);
            if (PiecePlaced != null)
            {
                PiecePlaced(this);
            }
        }
    }
}
