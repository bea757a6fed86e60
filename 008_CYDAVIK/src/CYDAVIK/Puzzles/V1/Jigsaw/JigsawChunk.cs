/*
 * Groups already-joined jigsaw pieces so they are dragged, rotated and placed as one. Awake
 * creates the piece list and wires ChunkPlaced to OnChunkPlace; AddPiece then reparents each piece
 * under the chunk, turns off its own dragging and recentres the chunk. A drag follows the pointer
 * with a fixed offset and clamps near screen borders on release. The Place coroutine then snaps
 * neighbours and, if the release point is near a piece target at almost zero rotation, moves every
 * piece home and raises ChunkPlaced. On rotation-enabled levels a click binds the UI layer's
 * rotation gizmo, whose move events reuse the drag handlers.
 */
using System.Linq;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine.EventSystems;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    public sealed class JigsawChunk : JigsawPiece,
        IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Offset from the pointer's world point to the chunk position at drag start, kept so the
        /// chunk does not jump under the pointer.
        /// </summary>
        private Vector3 m_takeDeltaPosition;
        private System.Collections.Generic.List<JigsawPiece> m_pieces;
        private RectTransform rect;

        /// <summary>
        /// A chunk is a group of pieces already connected with each other.
        /// </summary>
        /// <returns>
        /// Worldposition of the chunk
        /// </returns>
        public override Vector2 worldPosition
        {
            get
            {
                // Averages the pieces' target positions (their worldPosition), not where they
                // currently lie. With an empty list both divisions are 0/0 and give NaN.
                var avgPos = Vector2.zero;

                foreach (var piece in m_pieces)
                {
                    // Plain mean of the piece target positions per axis: pieces at x = -2 and
                    // x = 2 give 0.
                    avgPos.x += piece.worldPosition.x;
                    avgPos.y += piece.worldPosition.y;
                }

                avgPos.x = avgPos.x / m_pieces.Count;
                avgPos.y = avgPos.y / m_pieces.Count;

                return avgPos;
            }
        }

        public System.Collections.Generic.List<JigsawPiece> Pieces { get { return m_pieces; } }

        public delegate void ChunkPlacedDelegate(JigsawChunk chunk);
        public event ChunkPlacedDelegate ChunkPlaced;

        /// <summary>
        /// Requires at least one piece, since level data is read through the first piece's board.
        /// Only an unplaced chunk on a level with m_rotation set takes the gizmo.
        /// </summary>
        public override void OnPointerClick(PointerEventData pointerEventData)
        {
            var uiLayer = UILayer.Find();
            var b = m_pieces[0].board;
            var level = m_pieces[0].board.levelIndex;
            if (uiLayer != null
                && isPlaced == false
                && b.activity.GetLevel<JigsawLevel>(level).m_rotation)
            {
                // Reparents the gizmo under the UI layer while keeping its world position, then
                // resets its scale before binding it to this chunk's rect and the board transform.
                uiLayer.rotationGizmo.transform.SetParent(uiLayer.transform, true);
                uiLayer.rotationGizmo.transform.localScale = Vector3.one;
                uiLayer.rotationGizmo.Set(gameObject.GetComponent<RectTransform>(), b.transform);
                SubscribeToRotationGizmoEvents(uiLayer.rotationGizmo);
            }
        }

        /// <summary>
        /// Drops all seven gizmo subscriptions so that later gizmo events stop driving this chunk.
        /// </summary>
        private void RotationGizmo_OnDeselect(RotationGizmo sender)
        {
            var uiLayer = UILayer.Find();
            if (uiLayer != null)
            {
                UnsubscribeFromRotationGizmoEvents(uiLayer.rotationGizmo);
            }
        }

        private void SubscribeToRotationGizmoEvents(RotationGizmo rg)
        {
            rg.Rotate += RotationGizmo_OnRotate;
            rg.RotationEnd += RotationGizmo_OnRotationEnd;
            rg.Deselected += RotationGizmo_OnDeselect;
            rg.BeginMove += RotationGizmo_OnBeginMove;
            rg.Move += RotationGizmo_OnMove;
            rg.EndMove += RotationGizmo_OnEndMove;
            rg.Click += RotationGizmo_OnClick;
        }

        private void UnsubscribeFromRotationGizmoEvents(RotationGizmo rg)
        {
            rg.Rotate -= RotationGizmo_OnRotate;
            rg.RotationEnd -= RotationGizmo_OnRotationEnd;
            rg.Deselected -= RotationGizmo_OnDeselect;
            rg.BeginMove -= RotationGizmo_OnBeginMove;
            rg.Move -= RotationGizmo_OnMove;
            rg.EndMove -= RotationGizmo_OnEndMove;
            rg.Click -= RotationGizmo_OnClick;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (isPlaced)
                return;

            m_pieces[0].OnStartDrag(eventData);
            var worldPosition = Camera.main.ScreenToWorldPoint(eventData.position);
            // Example: a chunk at (5,3) and a pointer at (4,2) give offset (1,1); moving the
            // pointer to (6,2) in OnDrag puts the chunk at (7,3).
            m_takeDeltaPosition = gameObject.transform.position - worldPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isPlaced)
                return;

            var worldPosition = Camera.main.ScreenToWorldPoint(eventData.position);
            gameObject.transform.position = worldPosition + m_takeDeltaPosition;
        }

        private System.Collections.IEnumerator Place(PointerEventData eventData)
        {
            var pos = eventData.position;
            // The release point is captured before the frame wait, so it reflects the pointer at
            // drag end.
            pos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1f));

            // this is needed for centering the chunk when adding new piece.
            yield return new WaitForEndOfFrame();

            SnapToOtherChunksAndPieces();

            //check if piece is near our position
            if (m_pieces.Any(p => Vector2.Distance(pos, p.worldPosition) < p.pieceWidth &&
                    Mathf.Abs(Mathf.DeltaAngle(0f, p.gameObject.transform.eulerAngles.z)) <= 5f))
            {
                // Only one piece needs to pass the test above: within one piece width of its
                // target and within 5 degrees of upright. DeltaAngle maps 358 to -2, so that case
                // counts. Every piece then jumps to its own target.
                m_pieces.ForEach(piece =>
                {
                    piece.gameObject.transform.position = piece.worldPosition;
                });

                // Set before raising ChunkPlaced, so handlers and later drag or rotate events find
                // the chunk placed and return early.
                m_isPlaced = true;
                if (ChunkPlaced != null)
                    ChunkPlaced(this);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (isPlaced)
                return;

            // Clamping uses the board canvas camera, whereas dragging converts with Camera.main.
            var worldCamera = m_pieces[0].board.boardImage.canvas.worldCamera;
            CorrectPositionRegardingScreenBorders(worldCamera);
            StartCoroutine(Place(eventData));
        }

        private void Awake()
        {
            m_pieces = new System.Collections.Generic.List<JigsawPiece>();
            rect = gameObject.GetComponent<RectTransform>();
            // Subscribed here so that every placement also runs OnChunkPlace.
            ChunkPlaced += OnChunkPlace;
        }

        public void Initialize(JigsawBoard board, params JigsawPiece[] pieces)
        {
            this.board = board;
            foreach(var p in pieces)
            {
                AddPiece(p);
            }
        }

        public void AddPiece(JigsawPiece piece)
        {
            if (piece != null)
            {
                if (m_gameControl == null) m_gameControl = piece.gameControl;
                m_pieces.Add(piece);
                // Rotating the chunk also turns the pieces already inside it. The new piece is
                // reparented afterwards and keeps its world rotation.
                rect.rotation = piece.gameObject.transform.rotation;
                piece.gameObject.transform.SetParent(gameObject.transform);
                // Disabling the piece component and its DragItem routes input to the chunk's
                // handlers instead of the piece's own.
                piece.enabled = false;
                piece.gameObject.GetComponent<DragItem>().enabled = false;
                RecalculateBoundsOnChunk();
            }
        }

        public bool Contains(JigsawPiece piece)
        {
            if (piece != null)
            {
                return m_pieces.Contains(piece);
            }
            return false;
        }

        /// <summary>
        /// Find an average pivot for the chunk.
        /// </summary>
        private void RecalculateBoundsOnChunk()
        {
            // Pieces are lifted to the chunk's parent with their world positions kept, so their
            // positions share the chunk's space. For example, pieces at x 0 and 100 put the chunk
            // at x 50; reparenting them back keeps their world positions while the chunk has
            // moved.
            var xPos = 0f;
            var yPos = 0f;
            foreach (var piece in m_pieces)
            {
                piece.gameObject.transform.SetParent(gameObject.transform.parent);
                xPos += piece.gameObject.transform.localPosition.x;
                yPos += piece.gameObject.transform.localPosition.y;
            }
            xPos /= m_pieces.Count;
            yPos /= m_pieces.Count;
            rect.anchoredPosition = new Vector2(xPos, yPos);

            //Return the pieces to the parent
            foreach (var piece in m_pieces)
            {
                piece.gameObject.transform.SetParent(gameObject.transform);
            }
        }

        private void OnChunkPlace(JigsawChunk chunk)
        {
            foreach (var piece in m_pieces)
            {
                piece.OnPieceSnap();
            }

            var uiLayer = UILayer.Find();
            // As the first sibling, the placed chunk draws beneath pieces that are still loose.
            gameObject.transform.SetAsFirstSibling();
            if (uiLayer != null)
            {
                uiLayer.rotationGizmo.Deselect();
                UnsubscribeFromRotationGizmoEvents(uiLayer.rotationGizmo);
            }
        }

        private void CorrectPositionRegardingScreenBorders(Camera cam)
        {
            // The tests use the original screen point, while correctPos carries earlier
            // corrections, so a chunk near a corner is moved on both axes. Example: x = 10 with a
            // piece width of 90 gives 10 - 30 < 0, so the centre moves to x = 0.
            var posOnScreen = cam.WorldToScreenPoint(gameObject.transform.position);
            var correctPos = new Vector3(posOnScreen.x, posOnScreen.y, posOnScreen.z);

            if (posOnScreen.x - m_pieceWidth / 3 < 0)
            {
                correctPos = new Vector3(0, correctPos.y, correctPos.z);
                gameObject.transform.position = cam.ScreenToWorldPoint(correctPos);
            }

            if (posOnScreen.x + m_pieceWidth / 3 > cam.pixelWidth)
            {
                correctPos = new Vector3(cam.pixelWidth, correctPos.y, correctPos.z);
                gameObject.transform.position = cam.ScreenToWorldPoint(correctPos);
            }

            if (posOnScreen.y + m_pieceHeight / 3 > cam.pixelHeight)
            {
                correctPos = new Vector3(correctPos.x, cam.pixelHeight, correctPos.z);
                gameObject.transform.position = cam.ScreenToWorldPoint(correctPos);
            }

            if (posOnScreen.y - m_pieceHeight / 3 < 0)
            {
                correctPos = new Vector3(correctPos.x, 0, correctPos.z);
                gameObject.transform.position = cam.ScreenToWorldPoint(correctPos);
            }
        }
        private void SnapToOtherChunksAndPieces()
        {
            // Collects active board pieces that neighbour any piece of this chunk; a piece
            // bordering two chunk pieces is added twice.
            var pieces = new System.Collections.Generic.List<JigsawPiece>();

            foreach (var piece in m_pieces)
            {
                foreach (var board in piece.board.pieces)
                {
                    if (board.gameObject.activeInHierarchy && piece.neighbors.Contains(board))
                        pieces.Add(board);
                }
            }

            // Removes pieces that already belong to this chunk; duplicates from the first pass
            // remain.
            var pieceInChunk = new System.Collections.Generic.List<JigsawPiece>();
            foreach (var piece in pieces)
                if (!m_pieces.Contains(piece))
                    pieceInChunk.Add(piece);

            pieces.Clear();
            pieces = null;
            pieces = pieceInChunk;

            foreach (var puzzlePiece in pieces)
            {
                // A value of 0 means no distance has been recorded yet, so a distance of exactly 0
                // is also replaced by the next piece's distance.
                var minDist = 0f;
                JigsawPiece minDistPiece = null;
                foreach (var piece in m_pieces)
                {
                    var dist = Vector2.Distance(piece.gameObject.transform.position,
                        puzzlePiece.gameObject.transform.position);
                    if (minDist == 0f || minDist > dist)
                    {
                        minDist = dist;
                        minDistPiece = piece;
                    }
                }
                // Each outside neighbour triggers SnapToOtherPieces on the chunk piece nearest to
                // it.
                minDistPiece.SnapToOtherPieces(minDistPiece);
            }
        }

        private void RotationGizmo_OnBeginMove(RotationGizmo sender, PointerEventData pointerData)
        {
            OnBeginDrag(pointerData);
        }

        private void RotationGizmo_OnMove(RotationGizmo sender, PointerEventData pointerData)
        {
            OnDrag(pointerData);
        }

        private void RotationGizmo_OnEndMove(RotationGizmo sender, PointerEventData pointerData)
        {
            OnEndDrag(pointerData);
        }

        private void RotationGizmo_OnRotate(RotationGizmo sender, Transform gizmoTransform)
        {
            if (isPlaced) return;

            rect.rotation = gizmoTransform.rotation;
        }

        public void RotationGizmo_OnRotationEnd(RotationGizmo sender, Transform gizmoTransform)
        {
            m_pieces[0].RotationGizmo_OnRotationEnd(sender, gizmoTransform);
            var pos = (Vector2)gameObject.transform.position;
            var dist = Vector2.Distance(pos, worldPosition);
            var b = m_pieces[0].board;
            // The snap radius shrinks as m_amountToSnap grows: a width of 100 and 0.7 give 30.
            var minDist = m_pieceWidth - b.activity.GetLevel<JigsawLevel>(b.levelIndex).m_amountToSnap * m_pieceWidth;
            var curAngle = gameObject.transform.localRotation.eulerAngles.z;
            //Bring the piece to the last sibling
            gameObject.transform.SetAsLastSibling();
            var uiLayer = UILayer.Find();
            if (uiLayer != null && !isPlaced)
            {
                uiLayer.rotationGizmo.transform.SetAsLastSibling();
            }

            // Rounds to the nearest multiple of 90: 130 gives mod 40 and becomes 90, 50 gives mod
            // 50 and becomes 90, and 350 becomes 360, which is folded to 0.
            var mod = curAngle % 90f;
            var angle = mod < 45f ? curAngle - mod : curAngle + (90f - mod);
            angle = angle == 360f ? 0f : angle;

            var newAngle = Quaternion.Euler(0f, 0f, angle);
            gameObject.transform.localRotation = newAngle;
            gizmoTransform.localRotation = newAngle;

            var rotationAngle = b.activity.GetLevel<JigsawLevel>(b.levelIndex).m_rotationAngle;
            if (dist <= minDist)
            {
                // The position snap tests the angle before rounding. With m_rotationAngle 10,
                // angles of 355 or 8 qualify but 20 does not, even though 20 was rounded to 0.
                if (curAngle >= 360f - rotationAngle || curAngle <= rotationAngle)
                {
                    gameObject.transform.position = worldPosition;
                }
            }
        }

        private void RotationGizmo_OnClick(RotationGizmo sender, BaseEventData pointerEvent)
        {
            // Turns the chunk a quarter turn about its own forward axis and adds the same -90 to
            // the gizmo so the two stay in step.
            transform.rotation = transform.rotation * Quaternion.AngleAxis(-90f, transform.forward);
            sender.AddRotation(-90f);
        }

    }
}
