/*
 * Turns one cell of a board texture into a draggable, optionally rotatable UI jigsaw piece.
 * Initialize cuts a masked sprite for the piece and builds two drag items: a preview copy that
 * sits in a container, and a game item on the piece itself. It registers the piece with the board
 * and then hides it until the preview is dropped or clicked. Every drop runs the same resolution:
 * snap to the board cell when close enough and unrotated, otherwise merge with matching neighbours
 * into chunks, otherwise push the piece back inside the UI layer. A shared rotation gizmo is
 * attached on click, and its events drive rotation and movement until it is deselected.
 * PiecePlaced is raised through OnPieceSnap only while the piece is unplaced, and the OnPiecePlace
 * handler then locks the piece in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Puzzles.V1.DataTypes;
using UnityEngine.EventSystems;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;
using CYDAVIK.Core.V1.UI;
using DG.Tweening;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// A piece lives in one of two places: as a preview drag item in a container, or as the active
    /// piece on the board. It can also belong to a JigsawChunk, whose GameObject becomes the
    /// piece's transform parent.
    /// </summary>
    public class JigsawPiece : Piece
    {
        /////////////////////// PUBLIC
        public delegate void PieceEventHandler(JigsawPiece piece);
        /// <summary>
        /// Raised inside Initialize after the board has registered the piece, so only handlers
        /// attached before Initialize runs will receive it.
        /// </summary>
        public event PieceEventHandler PieceCreated;
        /// <summary>
        /// Initialize subscribes OnPiecePlace to this event, so after Initialize it is never null;
        /// OnPieceSnap is the only place that raises it.
        /// </summary>
        public event PieceEventHandler PiecePlaced;

        /////////////////////// PRIVATE
        private const string PREVIEW_CONTAINER_NAME = "JigsawPiecePreview";

        private Rect m_boardChunk;
        /// <summary>
        /// Replaced by the configuration passed to Initialize; SetupPiecePreview reads it to size
        /// the preview.
        /// </summary>
        private EdgesConfiguration m_edgeDefinition = new EdgesConfiguration();
        private PieceSize m_size = new PieceSize();
        /// <summary>
        /// Captured at the end of Initialize, after the random rotation, so returning the piece to
        /// the container restores that random angle and not zero.
        /// </summary>
        private Vector3 m_originalRotation;
        /// <summary>
        /// No code here changes this flag. It gates chunk creation and merging in AddPieceToChunk,
        /// and moving a whole chunk in RelocatePiecesToEachOther.
        /// </summary>
        private bool m_isChunkFunctionalityEnabled = true;
        //Sibling pieces
        private List<JigsawPiece> m_neighborPieces = new List<JigsawPiece>();
        /// <summary>
        /// First child of the preview container, found in Initialize and shown again whenever a
        /// drag starts.
        /// </summary>
        private GameObject dragPieceGo;
        /// <summary>
        /// Added in SetupMainSprite. Its per-piece sprite and material are destroyed in OnDestroy.
        /// </summary>
        private Image m_image;

        /// <summary>
        /// Euler z values read from transforms fall in [0, 360), so the constants below are
        /// compared against those readings with Mathf.Approximately.
        /// </summary>
        protected const float ROTATION_SNAPPING_ANGLE = 90f;
        private const float THREE_HUNDRED_SIXTY_DEGREES = 360f;
        private const float TWO_HUNDRED_SEVENTY_DEGREES = 270f;
        private const float ONE_HUNDRED_EIGHTY_DEGREES = 180f;
        private const float NINETY_DEGREES = 90f;
        private const float ZERO_DEGREES = 0f;

        /// <summary>
        /// Gizmo rotation handed back to the gizmo when the piece is clicked again, so the handle
        /// keeps matching the piece's angle; reset to identity when the piece returns to the
        /// container.
        /// </summary>
        private Quaternion m_gizmoRotation = Quaternion.identity;
        /// <summary>
        /// The two start rotations are captured together at rotation start and form the base that
        /// RotationGizmo_OnRotate applies deltas to.
        /// </summary>
        private Quaternion m_startGizmoRotation;
        private Quaternion m_startPieceRotation;
        /// <summary>
        /// Grid cell of the piece; the board turns it into the target position returned by
        /// worldPosition.
        /// </summary>
        private Vector2Int m_pieceCoordinates;

        //PROPERTIES///////////////////////////
        public EdgesConfiguration edgeDefinition { get { return m_edgeDefinition; } }
        /// <summary>
        /// Casts the owning board; the result is null when the owner is not a JigsawBoard.
        /// </summary>
        public JigsawBoard board
        {
            get { return m_ownerBoard as JigsawBoard; }
            protected set { m_ownerBoard = value; }
        }

        public List<JigsawPiece> neighbors { get { return m_neighborPieces; } }

        /// <summary>
        /// The piece's correct resting position as computed by the board, not its current position;
        /// snapping compares against it and tweens toward it.
        /// </summary>
        public virtual Vector2 worldPosition
        {
            get { return board.GetPieceWorldPosition(m_pieceCoordinates); }
        }

        /// <summary>
        /// Attaches the gizmo only when a UI layer exists, the piece is unplaced and the level
        /// enables rotation. The piece is brought on top first, the gizmo is moved under the UI
        /// layer keeping its world position, its scale is reset, it is pointed at this piece with
        /// the saved rotation, and then its events are hooked.
        /// </summary>
        public override void OnPointerClick(PointerEventData pointerEventData)
        {
            var uiLayer = UILayer.Find();
            if (uiLayer != null
                && !m_isPlaced 
                && board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotation == true)
            {
                PlacePieceOnTop();
                uiLayer.rotationGizmo.transform.SetParent(uiLayer.transform, true);
                uiLayer.rotationGizmo.transform.localScale = Vector3.one;
                uiLayer.rotationGizmo.Set(GetComponent<RectTransform>(), m_ownerBoard.transform, m_gizmoRotation);
                SubscribeToRotationGizmoEvents(uiLayer.rotationGizmo);
            }
        }

        /// <summary>
        /// Every handler added here is removed by UnsubscribeFromRotationGizmoEvents, which runs
        /// when the gizmo reports Deselected.
        /// </summary>
        private void SubscribeToRotationGizmoEvents(RotationGizmo rg)
        {
            rg.RotationStart += RotationGizmo_OnRotationStart;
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
            rg.RotationStart -= RotationGizmo_OnRotationStart;
            rg.Rotate -= RotationGizmo_OnRotate;
            rg.RotationEnd -= RotationGizmo_OnRotationEnd;
            rg.Deselected -= RotationGizmo_OnDeselect;
            rg.BeginMove -= RotationGizmo_OnBeginMove;
            rg.Move -= RotationGizmo_OnMove;
            rg.EndMove -= RotationGizmo_OnEndMove;
            rg.Click -= RotationGizmo_OnClick;
        }

        /// <summary>
        /// Puts the pivot at the centre of the main rectangle, not at the centre of the extended
        /// sprite: pivot = 0.5 * (1 - R/W + L/W, 1 - T/H + B/H). For example, with a total width of
        /// 200, a Right extent of 40 and no Left extent, x = 0.5 * (1 - 0.2) = 0.4, which is 80 of
        /// 200 pixels from the left.
        /// </summary>
        private Vector2 GetImagePivot()
        {

            Vector2 pivot = Vector2.one;
            pivot.x -= m_size.extents[EdgeEnum.Right] / m_size.TotalSize.x;
            pivot.y -= m_size.extents[EdgeEnum.Top] / m_size.TotalSize.y;
            pivot.x += m_size.extents[EdgeEnum.Left] / m_size.TotalSize.x;
            pivot.y += m_size.extents[EdgeEnum.Bottom] / m_size.TotalSize.y;
            return pivot * 0.5f;
        }

        /// <summary>
        /// The sprite rectangle is the piece's main rectangle in texture pixels, grown by each
        /// edge's extent so tabs that stick out are included. The material receives the mask and
        /// the main rectangle so it can shape the piece.
        /// </summary>
        private void SetupMainSprite(Texture2D mainTexture, Texture2D maskTexture, Vector2Int pieceCoordsInTexture)
        {
            var spriteRect = new Rect(
                pieceCoordsInTexture.x - m_size.extents[EdgeEnum.Left],
                pieceCoordsInTexture.y - m_size.extents[EdgeEnum.Bottom],
                m_size.mainRectSize.x + m_size.extents[EdgeEnum.Right] + m_size.extents[EdgeEnum.Left],
                m_size.mainRectSize.y + m_size.extents[EdgeEnum.Bottom] + m_size.extents[EdgeEnum.Top]);

            // create mask 
            Material material = new Material(Shader.Find("Custom/MaskedSpriteRender"));
            // Normalised min and max corners of the main rectangle only. For example, on a
            // 1000-pixel-wide texture, a piece at x 200 with a main width of 100 gives x 0.2 and z
            // 0.3.
            Vector4 _mainRect = new Vector4(pieceCoordsInTexture.x / (float)mainTexture.width,
                                            pieceCoordsInTexture.y / (float)mainTexture.height,
                                            (pieceCoordsInTexture.x + m_size.mainRectSize.x) / (float)mainTexture.width,
                                            (pieceCoordsInTexture.y + m_size.mainRectSize.y) / (float)mainTexture.height);

            material.SetTexture("_MaskTex", maskTexture);
            //Set Main rectangle coordinates in texture
            material.SetVector("_MainRect", _mainRect);

            // The sprite's own pivot is centred; the visible pivot comes from the RectTransform
            // set below.
            Sprite mainSprite = Sprite.Create(mainTexture, spriteRect, Vector2.one * 0.5f);
            mainSprite.name = "JigsawPiece_" + mainTexture.name;
            // Later GetComponent<Image>() calls in Initialize return this component.
            m_image = gameObject.AddComponent<Image>();
            m_image.sprite = mainSprite;
            m_image.material = material;
            // Sizing the image to the sprite rectangle keeps one texture pixel equal to one UI
            // unit.
            m_image.rectTransform.sizeDelta = new Vector2(
                m_size.mainRectSize.x + m_size.extents[EdgeEnum.Right] + m_size.extents[EdgeEnum.Left],
                m_size.mainRectSize.y + m_size.extents[EdgeEnum.Bottom] + m_size.extents[EdgeEnum.Top]);

            // Centred anchors make sizeDelta the absolute size of the piece.
            m_image.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_image.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            m_image.rectTransform.pivot = GetImagePivot();
    }

        /// <summary>
        /// The sprite and material were created for this piece alone, so they are destroyed with
        /// it. The board texture is shared and is left alone.
        /// </summary>
        void OnDestroy()
        {
            if (m_image)
            {
                Destroy(m_image.material);
                Destroy(m_image.sprite);
                m_image = null;
            }
        }

        /// <summary>
        /// Steps must run in this order. The owner board must be set before SetupMainSprite reads
        /// its texture. The Image must exist before the preview copies its sprite and material. The
        /// piece is parented and registered before PieceCreated fires, and it is hidden only at the
        /// end.
        /// </summary>
        public void Initialize(JigsawBoard board, EdgesConfiguration edgesConfig, Vector2Int pieceCoordinates, PieceSize size, Texture2D maskTexture, Vector2Int pieceCoordsInTexture)
        {
            m_ownerBoard = board;
            m_edgeDefinition = edgesConfig;
            m_size = size;
            m_pieceCoordinates = pieceCoordinates;

            Texture2D cutTexTmp = board.boardTexture;
           
            SetupMainSprite(cutTexTmp, maskTexture, pieceCoordsInTexture);
            
            // Full sprite size including extents; used for snap thresholds and for clamping to the
            // layer borders.
            m_pieceWidth = m_size.TotalSize.x;
            m_pieceHeight = m_size.TotalSize.y;

            m_rectTransform = gameObject.GetComponent<RectTransform>();

            //Preview Drag item setup
            var pieceFocus = SetupPiecePreview();

            // Two coin flips choose among 0, 90, 180 and 270 degrees, each with probability 1/4.
            // Random.Range(0, 2) on ints returns 0 or 1.
            var angle = 0f;
            if (board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotation == true)
            {
                angle = Random.Range(0, 2) == 0 ? Random.Range(0, 2) == 0 ? 0f : 90f :
                                                   Random.Range(0, 2) == 0 ? 180f : 270f;

                // The Image sits on this GameObject, so this rotates the piece itself.
                GetComponent<Image>().transform.localRotation = Quaternion.Euler(Vector3.forward * angle);
                //Rotate shadow if shadow quad is instead of component
                RotateShadow(angle);
            }

            // Only the first child is taken; the loop breaks right away.
            foreach (Transform child in pieceFocus.transform)
            {
                dragPieceGo = child.gameObject;
                break;               
            }

            // Both the resting and the dragged images reuse the piece's sprite and material. The
            // drag icon gets the same pivot, so dropping places the piece exactly where the icon
            // was.
            m_previewDragItem = pieceFocus.GetComponent<DragItem>();
            m_previewDragItem.Initialize(m_ownerBoard.gameObject);
            m_previewDragItem.SetNormalImage(GetComponent<Image>().sprite, GetComponent<Image>().material);
            m_previewDragItem.SetDragImage(GetComponent<Image>().sprite, GetComponent<Image>().material);
            m_previewDragItem.ScaleDragImage(m_size.TotalSize);
            m_previewDragItem.m_dragIcon.GetComponent<Image>().rectTransform.pivot = GetImagePivot();
            m_previewDragItem.dragItemParent = board.transform;
            m_previewDragItem.DropSuccess += OnDropPreviewItemSuccess;


            //Work around to avoid items swapping positions when dragging considering it like a swap
            m_previewDragItem.DropFail += OnDropPreviewItemSuccess;
            // A click on the preview goes to OnPreviewItemClick, which snaps the piece straight
            // into place when click-to-snap is on.
            m_previewDragItem.Click += OnPreviewItemClick;
            m_previewDragItem.StartDrag += OnStartDrag;

            // The preview shows the same random angle the piece received.
            m_previewDragItem.transform.localRotation = GetComponent<Image>().transform.localRotation;

            m_previewDragItem.m_itemType = DragItem.ItemType.Offset;

            // Parenting without keeping world position makes the piece take board-local
            // coordinates before the board registers it.
            gameObject.transform.SetParent(board.transform, false);
            board.AddPiece(this);

            if (PieceCreated != null)
            {
                PieceCreated(this);
            }

            //Game drag item setup
            m_gameDragItem = gameObject.AddComponent<DragItem>();
            // Game control supplies the container toolbox that OnDropGameItemSuccess returns the
            // preview to, and the placement sound.
            m_gameControl = JigsawGameControl.instance;
            m_toolBox = m_gameControl.toolBox;

            // The game drag item drops onto the grandparent of the preview container's parent.
            var gameFocus = pieceFocus.transform.parent.gameObject.transform.parent.gameObject;

            m_gameDragItem.Initialize(gameFocus);
            m_gameDragItem.DropSuccess += OnDropGameItemSuccess;
            m_gameDragItem.DropFail += OnDropGameItemFail;
            m_gameDragItem.StartDrag += OnStartDrag;

            // Both drag items are given the same random angle, so the piece and its preview stay
            // in agreement.
            if (board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotation == true)
            {
                m_gameDragItem.SetAngle(angle);
                m_previewDragItem.SetAngle(angle);
            }

            // Click-to-snap and the snap amount are cached here; the snap amount is a fraction of
            // the piece size or area.
            m_clickToSnap = board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_clickToSnap;
            m_amountToSnap = (m_ownerBoard as JigsawBoard).activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_amountToSnap;

            // The piece stays hidden until its preview is dropped or clicked.
            gameObject.SetActive(false);

            m_originalRotation = gameObject.transform.eulerAngles;

            // Subscribed last, so OnPiecePlace runs on every PiecePlaced raised after
            // initialization.
            PiecePlaced += OnPiecePlace;
        }

        /// <summary>
        /// Shared by both drag items. The child object of the preview is shown before the base drag
        /// logic starts.
        /// </summary>
        public override void OnStartDrag(PointerEventData pointerEvent)
        {
            dragPieceGo.SetActive(true);
            base.OnStartDrag(pointerEvent);
        }


        /// <summary>
        /// Returns null when the prefab cannot be created, and returns it unchanged when it has no
        /// LayoutElement. Otherwise each horizontal edge changes the minimum height (CutIn -30,
        /// CutOut +30, Flat -15) and each vertical edge changes the minimum width (-40, +40, -20).
        /// The result is then capped at the prefab's size. For example, with a prefab minHeight of
        /// 100, top CutOut and bottom Flat give 115, capped to 100, while two CutIn edges give 40.
        /// </summary>
        private GameObject SetupPiecePreview()
        {
            var pieceFocus = Instantiate(Resources.Load(PREVIEW_CONTAINER_NAME)) as GameObject;
            if (pieceFocus == null) { return null; }

            m_shadow = pieceFocus.AddComponent<Shadow>();
            m_shadow.effectDistance = new Vector2(2f, -2f);

            var layout = pieceFocus.GetComponent<LayoutElement>();
            if (layout == null) { return pieceFocus; }

            // Prefab minimums are saved before adjusting, for the cap applied at the end.
            float widthTmp = layout.minWidth;
            float heightTmp = layout.minHeight;

            switch (m_edgeDefinition[EdgeEnum.Top])
            {
                case EdgeTypeEnum.CutIn:
                    layout.minHeight -= 30f;
                    break;
                case EdgeTypeEnum.CutOut:
                    layout.minHeight += 30f;
                    break;
                case EdgeTypeEnum.Flat:
                    layout.minHeight -= 15f;
                    break;
            }
            switch (m_edgeDefinition[EdgeEnum.Right])
            {
                case EdgeTypeEnum.CutIn:
                    layout.minWidth -= 40f;
                    break;
                case EdgeTypeEnum.CutOut:
                    layout.minWidth += 40f;
                    break;
                case EdgeTypeEnum.Flat:
                    layout.minWidth -= 20f;
                    break;
            }
            switch (m_edgeDefinition[EdgeEnum.Bottom])
            {
                case EdgeTypeEnum.CutIn:
                    layout.minHeight -= 30f;
                    break;
                case EdgeTypeEnum.CutOut:
                    layout.minHeight += 30f;
                    break;
                case EdgeTypeEnum.Flat:
                    layout.minHeight -= 15f;
                    break;
            }
            switch (m_edgeDefinition[EdgeEnum.Left])
            {
                case EdgeTypeEnum.CutIn:
                    layout.minWidth -= 40f;
                    break;
                case EdgeTypeEnum.CutOut:
                    layout.minWidth += 40f;
                    break;
                case EdgeTypeEnum.Flat:
                    layout.minWidth -= 20f;
                    break;
            }



            //Dragged piece shouldn't be bigger than the piece on board
            layout.minWidth = Mathf.Min(layout.minWidth, widthTmp);
            layout.minHeight = Mathf.Min(layout.minHeight, heightTmp);

            return pieceFocus;

        }

        /// <summary>
        /// Appends without a duplicate check; callers set the relation in both directions for
        /// merging to happen.
        /// </summary>
        public void SetNeighbor(JigsawPiece neighbor)
        {
            m_neighborPieces.Add(neighbor);
        }

        /// <summary>
        /// Shows the piece where the drag icon was released, hides and detaches the preview, and
        /// then resolves the drop like a released game drag. If the piece is neither in its correct
        /// place nor in a chunk afterwards, it is selected with the rotation gizmo.
        /// </summary>
        private void OnDropPreviewItemSuccess(PointerEventData pointerEvent)
        {
            gameObject.SetActive(true);
            gameObject.transform.position = m_previewDragItem.m_dragIcon.transform.position;

            m_previewDragItem.gameObject.SetActive(false);
            m_previewDragItem.transform.SetParent(null);
            
            OnDropGameItemFail(pointerEvent);

            if (!isInCorrectPlace && !m_isInChunk)
            {
                OnPointerClick(pointerEvent);
            }
        }

        /// <summary>
        /// threshold = width * (1 - m_amountToSnap); for example, width 100 and 0.8 give 20 units.
        /// The piece snaps by tween when click-to-snap is on or it is within the threshold, but
        /// only at an angle of about 0 when the level uses rotation. Otherwise it tries to merge
        /// with neighbours, and if still loose it is clamped inside the UI layer.
        /// </summary>
        public override void OnDropGameItemFail(PointerEventData pointerEvent)
        {
            base.OnDropGameItemFail(pointerEvent);
            var distance = Vector2.Distance(gameObject.transform.position, worldPosition);
            var threshold = m_pieceWidth - (board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_amountToSnap * m_pieceWidth);
            var angle = gameObject.transform.localRotation.eulerAngles.z;

            PlacePieceOnTop();

            bool useRotation = board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotation;

            // The tween ends in OnPieceSnap, which raises PiecePlaced. The gizmo's drag is ended
            // at once, and the rest of the method is skipped.
            if (m_clickToSnap || distance <= threshold)
            {
                if ((useRotation && Mathf.Approximately(angle, 0)) || !useRotation)
                {
                    gameObject.transform.DOMove(worldPosition, 0.2f).SetEase(Ease.InOutQuad).OnComplete(OnPieceSnap);

                    var ui = UILayer.Find();
                    if (ui != null)
                    {
                        ui.rotationGizmo.OnEndDrag(pointerEvent);
                    }
                    return;
                }
            }


            // Merging runs only for unplaced pieces, and clamping only for pieces still free after
            // merging; a piece in a chunk moves with its chunk and is not clamped on its own.
            if (!m_isPlaced)
            {
                SnapToOtherPieces(this);
            }

            if (!m_isPlaced && !m_isInChunk)
            {
                CorrectPositionRegardingScreenBorders(m_ownerBoard.boardImage.canvas.worldCamera);
            }
        }

        /// <summary>
        /// Converts the piece position into the UI layer's local space and computes how far its
        /// edges would stick out. It then shifts anchoredPosition by that amount. For example, with
        /// a layer 1000 wide, width 100 and pivotX 0.4, the left limit is -500 + 40 = -460, so a
        /// piece at -480 moves by +20.
        /// </summary>
        private void CorrectPositionRegardingScreenBorders(Camera cam)
        {
            RectTransform layerRect = m_uiLayer.gameObject.GetComponent<RectTransform>();
            float angleInDeg = gameObject.transform.localRotation.eulerAngles.z;
            // At 90 or 270 degrees the on-screen width and height are swapped, and so are the
            // pivot axes.
            bool isWidthAndHeightSwapped = Mathf.Approximately(angleInDeg, NINETY_DEGREES) || Mathf.Approximately(angleInDeg, TWO_HUNDRED_SEVENTY_DEGREES);
            bool isUpsideDown = Mathf.Approximately(angleInDeg, ONE_HUNDRED_EIGHTY_DEGREES);

            //Because piece can be in 4 rotated positions, width and height should be flipped when angle is (90 or 270) degrees.
            float width = isWidthAndHeightSwapped ? m_pieceHeight : m_pieceWidth;
            float height = isWidthAndHeightSwapped ? m_pieceWidth : m_pieceHeight;

            float pivotX = isWidthAndHeightSwapped ? m_rectTransform.pivot.y : m_rectTransform.pivot.x;
            float pivotY = isWidthAndHeightSwapped ? m_rectTransform.pivot.x : m_rectTransform.pivot.y;

            // At 180 degrees the pivot mirrors on both axes; for example, pivotX 0.4 becomes 0.6.
            if (isUpsideDown)
            {
                pivotX = 1.0f - pivotX;
                pivotY = 1.0f - pivotY;
            }

            float screenYBorder = layerRect.sizeDelta.x / 2f;
            float screenXBorder = layerRect.sizeDelta.y / 2f;

            Vector3 screenCoordsOfPiece = RectTransformUtility.WorldToScreenPoint(cam, gameObject.transform.position);

            Vector2 posOnLayer = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(layerRect, screenCoordsOfPiece, cam, out posOnLayer);

            Vector2 newPosOfPiece = Vector2.zero;

            // The right-edge check runs after the left one, so a piece wider than the layer ends
            // up aligned to the right border; the same holds for the bottom check over the top
            // one.
            if (posOnLayer.x < -screenYBorder + width * pivotX)
            {
                newPosOfPiece.x = -screenYBorder + width * pivotX - posOnLayer.x;
            }
            if (posOnLayer.x > screenYBorder - width * (1f - pivotX))
            {
                newPosOfPiece.x = screenYBorder - width * (1f - pivotX) - posOnLayer.x;
            }
            if (posOnLayer.y > screenXBorder - height * pivotY)
            {
                newPosOfPiece.y = screenXBorder - height * pivotY - posOnLayer.y;
            }
            if (posOnLayer.y < -screenXBorder + height * (1f - pivotY))
            {
                newPosOfPiece.y = -screenXBorder + height * (1f - pivotY) - posOnLayer.y;
            }

            m_rectTransform.anchoredPosition += newPosOfPiece;
        }


        //ALGORITHM FOR MERGIN PIECES INTO CHUNKS
        //For each piece P on board
        //   if P is neighbor of released piece R and P isn't placed
        //       check if R is in correct rotation regarding P, if not continue foreach loop
        //       calculate position of R regarding P
        //       calculate overlap between R and P places regarding R and P
        //       if overlap is greater then max overlap:
        //           if R and P are both in chunks, relocate chunk of R
        //           else  relocate R to P
        //           if R is in chunk or P is in chunk, add R in that chunk
        public void SnapToOtherPieces(JigsawPiece piece)
        {
            // Candidates are active, unplaced pieces on the board that appear in the dropped
            // piece's neighbour list.
            var falseNeigbours = new List<JigsawPiece>();

            foreach (var p in board.pieces)
            {
                if (p.gameObject.activeInHierarchy == false) continue;
                if (piece.m_neighborPieces.Contains(p) 
                    && !p.m_isPlaced)
                {
                    falseNeigbours.Add(p);
                }
            }

            foreach (var p in falseNeigbours)
            {
                // A piece inside a chunk takes its angle from the chunk parent, because the whole
                // chunk is what rotates.
                float pAngle;
                if (p.isInChunk)
                {
                    pAngle = p.transform.parent.localRotation.eulerAngles.z;
                }
                else
                {
                    pAngle = p.gameObject.transform.localRotation.eulerAngles.z;
                }

                float pieceAngle;
                if (piece.isInChunk)
                {
                    pieceAngle = piece.gameObject.transform.parent.localRotation.eulerAngles.z;
                }
                else
                {
                    pieceAngle = piece.gameObject.transform.localRotation.eulerAngles.z;
                }

                //If pieces aren't in same angle, continue with next
                if (!Mathf.Approximately(pieceAngle, pAngle)) continue;

                // The offset between the two correct positions is rotated by the shared angle to
                // find where the dropped piece belongs next to p's current position. At 90 degrees
                // (x, y) becomes (-y, x); for example, (100, 0) becomes (0, 100). Any other angle
                // leaves the target at p's own position.
                Vector2 difference = piece.worldPosition - p.worldPosition;
                Vector2 newSnapToPos = p.gameObject.transform.position;

                //Check difference depending on angle sides, transform coordinates depending on angle
                if (Mathf.Approximately(pieceAngle, ZERO_DEGREES))
                {
                    newSnapToPos += difference;
                } 
                else if (Mathf.Approximately(pieceAngle, NINETY_DEGREES))
                {
                    newSnapToPos += new Vector2(-difference.y, difference.x);
                } 
                else if (Mathf.Approximately(pieceAngle, ONE_HUNDRED_EIGHTY_DEGREES))
                {
                    newSnapToPos -= difference;
                } 
                else if(Mathf.Approximately(pieceAngle, TWO_HUNDRED_SEVENTY_DEGREES))
                {
                    newSnapToPos += new Vector2(difference.y, -difference.x);
                }

                // Overlap and area are measured on this instance; the calls in this file pass this
                // as piece, so they describe the dropped piece. The merge needs more than
                // m_amountToSnap of the area to overlap.
                var overlap = GetOverlapWithPosition(newSnapToPos);
                var area = GetArea();

                if (overlap > area * m_amountToSnap)
                {
                    // Skips p when it already shares the dropped piece's chunk.
                    if (piece.isInChunk)
                    {
                        var tmpChunk = piece.gameObject.transform.parent.GetComponent<JigsawChunk>();
                        if (tmpChunk != null && tmpChunk.Contains(p))
                        {
                            continue;
                        }
                    }

                    // The merge also requires p to list the dropped piece as its neighbour.
                    if (p.m_neighborPieces.Contains(piece))
                    {
                        RelocatePiecesToEachOther(piece, p);

                        //Add p and this.piece to chunk
                        AddPieceToChunk(piece, p);

                        DisableRotationGizmo();
                    }
                }
            }
        }

        /// <summary>
        /// Covers four cases. When neither piece is in a chunk, a new chunk takes both. When only
        /// the dropped piece is in one, the onboard piece joins it. When only the onboard piece is
        /// in one, the dropped piece joins it. When both are, every piece of the dropped chunk
        /// moves to the onboard chunk and the emptied chunk is destroyed.
        /// </summary>
        private void AddPieceToChunk(JigsawPiece droppedPiece, JigsawPiece onboardPiece)
        {
            // Starts as the dropped piece's chunk; the branches below replace it as needed.
            JigsawChunk onboardPieceChunk = null;
            if (droppedPiece.isInChunk)
            {
                onboardPieceChunk = droppedPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();
            }
           
            
            if (m_isChunkFunctionalityEnabled)
            {
                if (!onboardPiece.m_isInChunk)
                {
                    //Clicked piece
                    if (!droppedPiece.m_isInChunk)
                    {
                        onboardPieceChunk = CreateChunk() ?? onboardPieceChunk;
                        onboardPieceChunk.AddPiece(droppedPiece);
                        onboardPieceChunk.AddPiece(onboardPiece);

                        onboardPiece.m_isInChunk = true;
                        droppedPiece.m_isInChunk = true;
                    }
                    else
                    {
                        //Add p into chunk of this.piece but avoid adding duplicates
                        if (!onboardPieceChunk.Pieces.Contains(onboardPiece))
                        {
                            onboardPieceChunk.AddPiece(onboardPiece);
                            onboardPiece.m_isInChunk = true;
                        }
                    }
                }
                else
                {
                    if (onboardPiece.m_isInChunk)
                    {
                        //Add pieces of p chunk into this.piece chunk and destroy p chunk
                        onboardPieceChunk = onboardPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();

                        //this.piece is in chunk, add in its chunk, p should go first in case order is needed
                        if (!droppedPiece.isInChunk)
                        {
                            //Add p into chunk of this.piece but avoid adding duplicates
                            if (!onboardPieceChunk.Pieces.Contains(droppedPiece))
                            {
                                onboardPieceChunk.AddPiece(droppedPiece);
                                droppedPiece.m_isInChunk = true;
                            }
                        }
                        else
                        {
                            // Pieces moved from the dropped chunk already have m_isInChunk set, so
                            // only their chunk membership changes.
                            var droppedPieceChunk = droppedPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();

                            foreach (var piece in droppedPieceChunk.Pieces)
                            {
                                onboardPieceChunk.AddPiece(piece);
                            }
                            Destroy(droppedPieceChunk.gameObject);
                        }
                    }
                    
                }
            }
            
        }

        /// <summary>
        /// The angle comes from the onboard piece's world rotation, rounded so the comparisons
        /// below match exact values. Each moved piece goes to the onboard piece's position plus the
        /// correct-position offset rotated by that angle, and keeps the onboard piece's z.
        /// </summary>
        private void RelocatePiecesToEachOther(JigsawPiece droppedPiece, JigsawPiece onboardPiece)
        {
            //Rotated piece regarding other piece
            var angle = Mathf.Round(onboardPiece.gameObject.transform.eulerAngles.z);

            //If chunks functionality is on, relocate all pieces in dragged piece chunk
            List<JigsawPiece> pieces = new List<JigsawPiece>();
            // With a chunk, every piece in it is moved so the chunk keeps its layout. The list is
            // the chunk's own and is not modified here.
            if (m_isChunkFunctionalityEnabled && droppedPiece.isInChunk)
            {
                var droppedPieceChunk = droppedPiece.gameObject.transform.parent.GetComponent<JigsawChunk>();
                pieces = droppedPieceChunk.Pieces;
            }
            else //else relocate only dragged piece
            {
                pieces.Add(droppedPiece);
            }

            foreach (var piece in pieces)
            {
                float diffX = piece.worldPosition.x - onboardPiece.worldPosition.x;
                float diffY = piece.worldPosition.y - onboardPiece.worldPosition.y;
                // The rotations match SnapToOtherPieces: at 270 degrees (dx, dy) becomes (dy,
                // -dx), and at 90 degrees it becomes (-dy, dx).
                if (angle == TWO_HUNDRED_SEVENTY_DEGREES)
                {
                    float tmpDiffY = diffY;
                    diffY = -diffX;
                    diffX = tmpDiffY;
                }
                else if (angle == ONE_HUNDRED_EIGHTY_DEGREES)
                {
                    diffX = -diffX;
                    diffY = -diffY;
                }
                else if (angle == NINETY_DEGREES)
                {
                    float tmpDiffY = -diffY;
                    diffY = diffX;
                    diffX = tmpDiffY;
                }

                // A lone piece keeps only its dominant axis, so it snaps straight beside its
                // neighbour; for example, (98, 3) becomes (98, 0).
                if (pieces.Count == 1)
                {
                    if (Mathf.Abs(diffX) > Mathf.Abs(diffY))
                    {
                        diffY = 0;
                    }
                    else
                    {
                        diffX = 0;
                    }
                }

                piece.gameObject.transform.position = new Vector3(onboardPiece.gameObject.transform.position.x + diffX,
                                                          onboardPiece.gameObject.transform.position.y + diffY,
                                                          onboardPiece.gameObject.transform.position.z);
            }

        }

        private JigsawChunk CreateChunk()
        {
            // The chunk is named after this piece and carries a RectTransform so it can sit in the
            // UI hierarchy.
            var chunkParent = new GameObject(name + "_chunk");
            var parentRectTrans = chunkParent.AddComponent<RectTransform>();
            var chunk = chunkParent.AddComponent<JigsawChunk>();

            //Its parent will be same as piece parent which is board, this is good for movement together
            chunkParent.transform.SetParent(gameObject.transform.parent);

            // The world position is reset to zero and the scale to one after parenting, so member
            // pieces keep their world positions when they are reparented into the chunk.
            parentRectTrans.position = Vector3.zero;
            parentRectTrans.localScale = Vector3.one;

            return chunk;
        }

        /// <summary>
        /// Returns the piece to the container. The preview goes back under the toolbox's
        /// ToolSubBar/Content and is shown again, while the game drag item's GameObject, which is
        /// this piece, is hidden. The random starting rotation is restored and the gizmo state is
        /// cleared.
        /// </summary>
        public override void OnDropGameItemSuccess(PointerEventData pointerEvent)
        {
            base.OnDropGameItemSuccess(pointerEvent);

            m_previewDragItem.transform.SetParent(m_toolBox.transform.Find("ToolSubBar").Find("Content"), true);
            m_previewDragItem.gameObject.SetActive(true);
            m_previewDragItem.image.enabled = true;
            m_gameDragItem.gameObject.SetActive(false);

            transform.rotation = Quaternion.Euler(m_originalRotation);

            DisableRotationGizmo();
            m_gizmoRotation = Quaternion.identity;
        }


        /// <summary>
        /// Without click-to-snap only the base handling runs. With it, the piece appears under the
        /// pointer, the camera placing it 1 unit ahead, the preview is hidden and detached, and the
        /// piece tweens to its correct spot over 0.5 seconds.
        /// </summary>
        public override void OnPreviewItemClick(PointerEventData pointerEvent)
        {
            base.OnPreviewItemClick(pointerEvent);

            if (m_clickToSnap)
            {
                gameObject.SetActive(true);
                Camera cam = board.image.canvas.worldCamera;
                var newPos = cam.ScreenToWorldPoint(new Vector3(pointerEvent.position.x, pointerEvent.position.y, 1f));
                gameObject.transform.position = newPos;

                m_previewDragItem.gameObject.SetActive(false);
                m_previewDragItem.transform.SetParent(null);

                PlacePieceOnTop();

                gameObject.transform.DOMove(worldPosition, 0.5f).OnComplete(OnPieceSnap);
            }
        }


        //EVENTS
        void OnPiecePlace(JigsawPiece piece)
        {
            // Placement straightens the piece, marks it placed and disables dragging. Making it
            // the first sibling draws it behind the unplaced pieces on the board.
            GetComponent<RectTransform>().rotation = Quaternion.identity;
            m_isPlaced = true;

            m_gameDragItem.enabled = false;

            m_gameControl.PlayPiecePlacedAudio();

            gameObject.transform.SetAsFirstSibling();

            DisableRotationGizmo();
        }

        /// <summary>
        /// Tween completion callback; the m_isPlaced check stops PiecePlaced from being raised
        /// again for a piece that is already placed.
        /// </summary>
        public void OnPieceSnap()
        {
            if (!m_isPlaced && PiecePlaced != null)
            {
                PiecePlaced(this);
            }
        }

        //HELPERS
        private void DisableRotationGizmo()
        {
            var uiLayer = UILayer.Find();
            if (uiLayer != null)
            {
                uiLayer.rotationGizmo.Deselect();
            }
        }

        /// <summary>
        /// Rounds to the nearest multiple of 90: a remainder below 45 rounds down, otherwise up,
        /// and a result of 360 becomes 0. For example, 130 becomes 90, and 320 becomes 360 and then
        /// 0.
        /// </summary>
        private float GetNewRotationZ(float rotation)
        {
            var restOfRotation = (rotation % ROTATION_SNAPPING_ANGLE);
            float newRotation = restOfRotation < 45f ? rotation - restOfRotation : rotation + (ROTATION_SNAPPING_ANGLE - restOfRotation);
            newRotation = System.Math.Abs(newRotation - THREE_HUNDRED_SIXTY_DEGREES) < 0.01f ? 0f : newRotation;
            return newRotation;
        }


        //EVENTS

        private void RotationGizmo_OnRotationStart(RotationGizmo sender, Transform gizmoTransform)
        {
            // Both start rotations are saved together, so each later update applies only the
            // change since this moment.
            m_startGizmoRotation = gizmoTransform.rotation;
            m_startPieceRotation = transform.rotation;
        }

        /// <summary>
        /// Applies the gizmo's rotation change since rotation start on top of the piece's start
        /// rotation; ignored once the piece is placed.
        /// </summary>
        private void RotationGizmo_OnRotate(RotationGizmo sender, Transform gizmoTransform)
        {
            if (!m_isPlaced)
            {
                transform.rotation = m_startPieceRotation * (Quaternion.Inverse(m_startGizmoRotation) * gizmoTransform.rotation);
            }
        }

        /// <summary>
        /// Both the piece and the gizmo are snapped to the nearest quarter turn. The placement test
        /// uses the angle read before snapping. Within the distance threshold, an angle within
        /// m_rotationAngle of 0 on either side of 360 ends the gizmo drag; for example, with 10,
        /// both 355 and 7 qualify.
        /// </summary>
        public void RotationGizmo_OnRotationEnd(RotationGizmo sender, Transform gizmoTransform)
        {
            var distance = Vector2.Distance(transform.position, worldPosition);
            var threshold = m_pieceWidth - (board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_amountToSnap * m_pieceWidth);
            var angle = transform.localRotation.eulerAngles.z;

            float newRotationZ = GetNewRotationZ(angle);

            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, newRotationZ);
            float newRotationZGizmo = GetNewRotationZ(gizmoTransform.eulerAngles.z);

            gizmoTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, newRotationZGizmo);

            float threshold2 = board.activity.GetLevel<CYDAVIK.DalneTia.Activities.V1.JigsawLevel>(m_ownerBoard.levelIndex).m_rotationAngle;
            if (distance <= threshold)
            {
                if (angle >= (THREE_HUNDRED_SIXTY_DEGREES - threshold2) || angle <= threshold2)
                {
                    if (PiecePlaced != null)
                    {
                        sender.OnEndDrag(null);
                    }
                }
            }

            // Saved so the gizmo shows this angle the next time the piece is clicked.
            m_gizmoRotation = gizmoTransform.rotation;
        }

        /// <summary>
        /// Looks the gizmo up on the UI layer again rather than using the sender, and removes every
        /// handler added in OnPointerClick.
        /// </summary>
        private void RotationGizmo_OnDeselect(RotationGizmo sender)
        {
            var uiLayer = UILayer.Find();
            UnsubscribeFromRotationGizmoEvents(uiLayer.rotationGizmo);
        }

        /// <summary>
        /// The move events below forward the gizmo's drag phases to the game drag item, so dragging
        /// the gizmo moves the piece like a normal drag.
        /// </summary>
        private void RotationGizmo_OnBeginMove(RotationGizmo sender, PointerEventData pointerData)
        {
            m_gameDragItem.OnBeginDrag(pointerData);
        }

        private void RotationGizmo_OnMove(RotationGizmo sender, PointerEventData pointerData)
        {
            m_gameDragItem.OnDrag(pointerData);
        }

        private void RotationGizmo_OnEndMove(RotationGizmo sender, PointerEventData pointerData)
        {
            m_gameDragItem.OnEndDrag(pointerData);
        }

        /// <summary>
        /// Each click turns the piece and the gizmo by -90 degrees together and saves the gizmo's
        /// new rotation.
        /// </summary>
        private void RotationGizmo_OnClick(RotationGizmo sender, BaseEventData pointerEvent)
        {
            transform.rotation = transform.rotation * Quaternion.AngleAxis(-ROTATION_SNAPPING_ANGLE, transform.forward);
            sender.AddRotation(-ROTATION_SNAPPING_ANGLE);
            m_gizmoRotation = sender.transform.rotation;
        }


    }


}
