/*
 * Builds and lays out the jigsaw board for one activity level. It keeps the puzzle picture as PNG
 * bytes, decodes fresh copies on demand, and turns the level's column and row counts plus an edge
 * layout into a board texture that can carry cut outlines. Initialize must run before SetLevel,
 * SetLevelData or DoAlign, because those read the stored picture and the background object it
 * creates. SetLevel generates a random interlocking edge layout, while SetLevelData takes one from
 * the caller; both then rebuild boardTexture through CreatePreview. GetPieceWorldPosition maps a
 * column and row to world space, and DoAlign scales the board and its background to fit the parent
 * rect.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Puzzles.V1.DataTypes;
using DG.Tweening;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using UnityEngine.UI;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    public class JigsawBoard : Board
    {
        /// <summary>
        /// Indexed by level minus one, so levels 1 to 6 get outlines on the preview and levels 7 to
        /// 10 do not. Level 0 or any level above 10 throws IndexOutOfRangeException in
        /// IsPreviewNeedsOutlines.
        /// </summary>
        private static readonly bool[] m_previewOutlineByLevel = new bool[]
        {
            true,
            true,
            true,
            true,
            true,
            true,
            false,
            false,
            false,
            false,
        };

        /// <summary>
        /// Uses the same 1-based indexing and range as the preview table.
        /// ApplyPuzzleTextureOutlines reads it to decide whether CreatePreview draws cut outlines
        /// onto the board texture.
        /// </summary>
        private static readonly bool[] m_boardOutlineByLevel = new bool[]
        {
            true,
            true,
            true,
            true,
            true,
            true,
            false,
            false,
            false,
            false,
        };

        /// <summary>
        /// Holds the picture as encoded PNG bytes rather than as a live texture, so each consumer
        /// decodes its own copy and can destroy it without affecting the others.
        /// </summary>
        private struct SourceTextureDef
        {
            private byte[] m_data;
            private Vector2Int m_size;

            public SourceTextureDef(Texture2D texture)
            {
                // EncodeToPNG needs a readable texture, and these bytes are the only copy of the
                // pixels the board keeps.
                m_data = texture.EncodeToPNG();
                m_size = new Vector2Int(texture.width, texture.height);
            }

            public Texture2D GetClonedTexture()
            {
                // The 4x4 size is a placeholder: LoadImage replaces both size and pixels with the
                // decoded PNG. Each call allocates a new Texture2D.
                var clone = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                clone.LoadImage(m_data);
                return clone;
            }

            public Vector2Int size
            {
                get { return m_size; }
            }
        }

        /// <summary>
        /// Stays null until Initialize runs. Every read below uses .Value, which throws
        /// InvalidOperationException while it is still null.
        /// </summary>
        private SourceTextureDef? m_sourceTextureDef;

        public int boardX { get; private set; }
        public int boardY { get; private set; }
        public Image image { get { return m_boardImage; } }
        public EdgesConfiguration[,] edges { get; private set; }
        public JigsawActivity activity { get { return m_activity as JigsawActivity; } }
        public Texture2D boardTexture { get; private set; }
        /// <summary>
        /// Builds a new list on every read. Cast throws InvalidCastException if m_pieces holds
        /// anything that is not a JigsawPiece.
        /// </summary>
        public List<JigsawPiece> pieces { get { return m_pieces.Cast<JigsawPiece>().ToList(); } }
        public GameObject backgroundImage { get { return m_backgroungImage; } }


        public static bool IsPreviewNeedsOutlines(int level)
        {
            return m_previewOutlineByLevel[level - 1];
        }

        public JigsawBoard() : base() { }

        public static bool IsBoardNeedsOutlines(int level)
        {
            return m_boardOutlineByLevel[level - 1];
        }

        protected override void Awake()
        {
            base.Awake();
            boardX = 0;
            boardY = 0;
        }

        /// <summary>
        /// Unlike SetLevel, this takes the edge layout from the caller instead of generating a
        /// random one. It then turns off the background stroke when a background controller exists,
        /// which OnBoardTextureReady creates.
        /// </summary>
        public void SetLevelData(int level, EdgesConfiguration[,] edgesConfiguration)
        {
            m_levelIndex = level;
            m_level = activity.GetLevel<JigsawLevel>(level);
            // Also overwrites m_level as a side effect; boardDim is (columns, rows).
            var boardDim = GetBoardColsRowsByLevel(level);
            edges = edgesConfiguration;
            boardX = boardDim.x;
            boardY = boardDim.y;
            // Must come after boardX, boardY and edges are set, because the preview reads all
            // three.
            ApplyPuzzleTextureOutlines();

            if (m_backgroundController != null)
                m_backgroundController.SetStroke(false);
        }


        public override void SetLevel(int levelToSet)
        {
            m_levelIndex = levelToSet;
            m_level = activity.GetLevel(levelToSet);
            var boardDim = GetBoardColsRowsByLevel(levelToSet);
            // Generates a new random layout on every call, so two calls for the same level produce
            // different cuts.
            edges = GenerateEdgesConfiguration(boardDim);
            boardX = boardDim.x;
            boardY = boardDim.y;
            ApplyPuzzleTextureOutlines();
        }

        /// <summary>
        /// Rebuilds boardTexture from the stored picture using the current level index, size and
        /// edges. The outline flag comes from the 1-based board table.
        /// </summary>
        private void ApplyPuzzleTextureOutlines()
        {
            boardTexture = CreatePreview(m_levelIndex,
                new Vector2Int(boardX, boardY),
                edges,
                IsBoardNeedsOutlines(m_levelIndex));
        }

        public Vector2Int GetBoardColsRowsByLevel(int level)
        {
            // Overwrites m_level, so asking for another level's size also changes the board's
            // current level data.
            m_level = activity.GetLevel<JigsawLevel>(level);
            var activityLevel = m_level as JigsawLevel;
            return new Vector2Int(activityLevel.m_columns, activityLevel.m_rows);
        }

        public static JigsawBoard Find()
        {
            // Looks the board up by the shared container name. Returns null when no object has
            // that name or the object has no JigsawBoard.
            var boardGameObject = GameObject.Find(CONTAINER_NAME);
            JigsawBoard board = null;
            if (boardGameObject != null)
            {
                board = boardGameObject.GetComponent<JigsawBoard>();
            }

            return board;
        }

        public static JigsawBoard Create()
        {
            var boardGameObject = new GameObject(CONTAINER_NAME);
            var board = boardGameObject.AddComponent<JigsawBoard>();
            // The Image is stored so that OnBoardTextureReady can put the board texture on it.
            board.m_boardImage = boardGameObject.AddComponent<Image>();
            return board;
        }

        /// <summary>
        /// Gets the piece coordinates in worlds.
        /// </summary>
        /// <returns>The piece position in world coordinates.</returns>
        /// <param name="pieceCoordinates">Piece coordinate.</param>
        public Vector2 GetPieceWorldPosition(Vector2Int pieceCoordinates)
        {
            var rt = gameObject.GetComponent<RectTransform>();
            var rect = rt.rect;

            // the position in board local space.
            var piecePos = new Vector2();

            // Example: a 400x300 rect on a 4x3 board gives 100x100 cells. Piece (1,0) starts at
            // (100,200) because row 0 is flipped to the top, moves to its centre (150,250), and
            // with a 0.5 pivot ends at (-50,100) in local space.
            var pieceDim = new Vector2(rect.size.x / boardX, rect.size.y / boardY);
            piecePos.x = pieceDim.x * pieceCoordinates.x;
            piecePos.y = pieceDim.y * (boardY - pieceCoordinates.y - 1);

            // we need to move pivot to the middle of the piece rect.
            piecePos.x += pieceDim.x / 2f;
            piecePos.y += pieceDim.y / 2f;

            // adjust for pivot.
            piecePos.x -= rect.size.x * rt.pivot.x;
            piecePos.y -= rect.size.y * rt.pivot.y;

            // position in world space.
            piecePos = transform.localToWorldMatrix.MultiplyPoint(piecePos);

            return piecePos;
        }


        public void Initialize(Activity activity, Texture2D puzzleTexture)
        {
            m_activity = activity;
            ClearPieces();
            // The board keeps only the PNG bytes, not a reference to puzzleTexture.
            var texDef = new SourceTextureDef(puzzleTexture);
            OnBoardTextureReady(texDef);
        }

        private void OnBoardTextureReady(SourceTextureDef texDef)
        {
            sourceTextureDef = texDef;
            // Until SetLevel or SetLevelData runs, the board shows a plain copy of the picture
            // without outlines.
            boardTexture = sourceTextureDef.Value.GetClonedTexture();
            m_boardImage.SetTexture(boardTexture);
            // Picks the Phone or Tablet resource folder; the background prefab is loaded from that
            // path and instantiated on every call.
            var devTypeName = "Phone/";
            if (QualityManager.GetDeviceType() == HandheldType.TABLET)
                devTypeName = "Tablet/";
            m_backgroungImage = Instantiate(Resources.Load(devTypeName + PREFAB_BACKGROUND_NAME)) as GameObject;
            m_backgroundController = m_backgroungImage.GetComponent<PuzzleBackgroundController>();
        }

        /// <summary>
        /// Array placement:
        ///   cols
        /// ___________
        /// || || || ||
        /// || || || ||
        /// || || || ||
        /// ```````````  rows
        ///
        /// cols - horizontal size (width), rows - vertical size (height).
        /// </summary>
        /// <param name="size">cols and rows.</param>
        /// <returns>Edges array.</returns>
        public static EdgesConfiguration[,] GenerateEdgesConfiguration(Vector2Int size)
        {
            // Indexed [row, column], so there are size.y rows of size.x columns. Bottom and Right
            // of inner cells are random, while Top and Left take the opposite of the neighbour
            // already filled above or to the left, so the loops must run top to bottom and left to
            // right.
            var edges = new EdgesConfiguration[size.y, size.x];
            for (var i = 0; i < size.y; ++i)
            {
                for (var j = 0; j < size.x; ++j)
                {
                    var edge = new EdgesConfiguration();

                    if (i == 0)
                    {
                        edge[EdgeEnum.Top] = EdgeTypeEnum.Flat;
                    }
                    else
                    {
                        // Takes the complement of the cell above: a CutOut bottom there becomes a
                        // CutIn top here, and vice versa, so every inner seam has exactly one
                        // CutIn side. The cell above is never in the last row, so its bottom is
                        // never Flat.
                        edge[EdgeEnum.Top] = edges[i - 1, j][EdgeEnum.Bottom] == EdgeTypeEnum.CutOut ?
                            EdgeTypeEnum.CutIn : EdgeTypeEnum.CutOut;
                    }

                    if (i == size.y - 1)
                    {
                        edge[EdgeEnum.Bottom] = EdgeTypeEnum.Flat;
                    }
                    else
                    {
                        // Random.Range with int arguments excludes the maximum, so this is an even
                        // choice between 0 and 1.
                        edge[EdgeEnum.Bottom] = UnityEngine.Random.Range(0, 2) == 0 ?
                            EdgeTypeEnum.CutOut : EdgeTypeEnum.CutIn;
                    }

                    if (j == 0)
                    {
                        edge[EdgeEnum.Left] = EdgeTypeEnum.Flat;
                    }
                    else
                    {
                        // Applies the same complement rule across the vertical seam shared with
                        // the cell to the left.
                        edge[EdgeEnum.Left] = edges[i, j - 1][EdgeEnum.Right] == EdgeTypeEnum.CutOut ?
                            EdgeTypeEnum.CutIn : EdgeTypeEnum.CutOut;
                    }

                    if (j == size.x - 1)
                    {
                        edge[EdgeEnum.Right] = EdgeTypeEnum.Flat;
                    }
                    else
                    {
                        edge[EdgeEnum.Right] = UnityEngine.Random.Range(0, 2) == 0 ?
                            EdgeTypeEnum.CutOut : EdgeTypeEnum.CutIn;
                    }

                    edges[i, j] = edge;
                }
            }

            return edges;
        }

        public override void AddPiece(Piece p)
        {
            // Expects a JigsawPiece: for any other Piece the as-cast yields null and
            // piece.gameObject throws NullReferenceException.
            var piece = p as JigsawPiece;
            m_pieces.Add(piece);
            m_objectPieces.Add(piece.gameObject);
        }

        private SourceTextureDef? sourceTextureDef
        {
            get { return m_sourceTextureDef; }
            set { m_sourceTextureDef = value; }
        }

        /// <summary>
        /// Returns a new texture on every call. Without outlines it is a decoded copy of the
        /// picture; with outlines it stamps a blurred curve for each CutIn edge of every cell and
        /// alpha-blends that overlay over the picture.
        /// </summary>
        public Texture2D CreatePreview(int level, Vector2Int boardColsRows, EdgesConfiguration[,] edgesConfiguration, bool drawOutlines)
        {
            Texture2D result = null;

            if(drawOutlines)
            {
                var mask = sourceTextureDef.Value.GetClonedTexture();
                var outlines = new Texture2D(mask.width, mask.height, TextureFormat.ARGB32, false);
                outlines.filterMode = FilterMode.Bilinear;
                Blitter.Blit(Blitter.ClearTexture, outlines);
                // Cell size in pixels uses integer division: an 800x600 picture on 4 columns and 3
                // rows gives 200x200 cells. Leftover pixels from uneven division receive no
                // outlines.
                var colsRow = new Vector2Int(mask.width / boardColsRows.x, mask.height / boardColsRows.y);
                EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition> edgesTex =
                    new EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition>();
                foreach (var edge in edgesTex.AllEdges)
                {
                    // Renders one curve texture per edge direction, once at cell size, and reuses
                    // it for every cell.
                    edgesTex[edge] = JigsawGameControl.instance.curveRenderer.RenderToTexture(colsRow, edge);
                    Blitter.Blur(edgesTex[edge].texture, 0, 1f, 2, Blitter.BlurType.SgxGauss);
                }

                for (int i = 0, rows = edgesConfiguration.GetLength(0); i < rows; i++)
                {
                    for (int j = 0, cols = edgesConfiguration.GetLength(1); j < cols; j++)
                    {
                        var mEdge = edgesConfiguration[i, j];
                        // Rows are flipped because texture pixel rows start at the bottom. With 3
                        // rows of 200x200 cells, cell (i=0, j=1) is written at (200,400), the top
                        // band.
                        var pos = new Vector2Int(j * colsRow.x, (rows - 1 - i) * colsRow.y);
                        RenderTexture textureToWrite = RenderTexture.GetTemporary(colsRow.x, colsRow.y, 0, RenderTextureFormat.ARGB32);
                        Graphics.Blit(Blitter.ClearTexture, textureToWrite);
                        // Only CutIn edges are drawn. With layouts from
                        // GenerateEdgesConfiguration, each inner seam is therefore outlined once
                        // and flat borders are never outlined.
                        foreach (var edge in edgesTex.AllEdges)
                        {
                            if (mEdge[edge] == EdgeTypeEnum.CutIn)
                            {
                                var pieceOnTex = edgesTex[edge].texture;
                                Graphics.Blit(pieceOnTex, textureToWrite, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.OneOne));
                            }
                        }

                        // ReadPixels copies from the active render texture, so it is set for the
                        // copy and reset before the temporary is released.
                        RenderTexture.active = textureToWrite;
                        outlines.ReadPixels(new Rect(0, 0, textureToWrite.width, textureToWrite.height), pos.x, pos.y);
                        RenderTexture.active = null;
                        RenderTexture.ReleaseTemporary(textureToWrite);
                    }
                }

                outlines.Apply();

                // The per-edge curve textures are only needed for stamping cells, so they are
                // destroyed once every cell has been copied.
                foreach (var edge in edgesTex.AllEdges)
                {
                    Destroy(edgesTex[edge].texture);
                }

                Blitter.Blur(outlines, 0, 2.0f, 2, Blitter.BlurType.StandardGauss);

                var resultRenderTexture = RenderTexture.GetTemporary(sourceTextureDef.Value.size.x, sourceTextureDef.Value.size.y, 0, RenderTextureFormat.ARGB32);
                // The decoded picture becomes the base layer, and the mask copy is not needed
                // after this.
                Graphics.Blit(mask, resultRenderTexture);
                Destroy(mask);
                mask = null;

                // Alpha blending places the outline overlay over the picture that was copied into
                // resultRenderTexture just before.
                Graphics.Blit(outlines, resultRenderTexture, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.SrcAlphaOneMinusSrcAlpha));
                Destroy(outlines);
                outlines = null;

                // Sized from the stored source size, which matches the decoded mask because both
                // come from the same PNG.
                result = new Texture2D(sourceTextureDef.Value.size.x, sourceTextureDef.Value.size.y, TextureFormat.ARGB32, false);
                result.filterMode = FilterMode.Bilinear;

                RenderTexture.active = resultRenderTexture;
                result.ReadPixels(new Rect(0, 0, result.width, result.height), 0, 0);
                result.Apply();
                RenderTexture.active = null;
                RenderTexture.ReleaseTemporary(resultRenderTexture);
            }
            else
            {
                result = sourceTextureDef.Value.GetClonedTexture();
            }

            return result;
        }

        public override void DoAlign()
        {
            var boardRect = GetComponent<RectTransform>();
            var parentRect = boardRect.parent as RectTransform;
            // Uses a uniform fit scale: a 1000x800 parent and an 800x600 picture give min(1.25,
            // 1.333) = 1.25, so the whole picture fits without distortion.
            var ratio = Mathf.Min(parentRect.rect.width / sourceTextureDef.Value.size.x,
                parentRect.rect.height / sourceTextureDef.Value.size.y);

            boardRect.anchorMax = Vector2.one / 2f;
            boardRect.anchorMin = Vector2.one / 2f;
            boardRect.pivot = Vector2.one / 2f;
            // The board keeps the picture's native pixel size and is fitted only through
            // localScale, so its local space stays in picture pixels.
            boardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sourceTextureDef.Value.size.x);
            boardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sourceTextureDef.Value.size.y);
            boardRect.localScale = Vector3.one * ratio;
            var bgRect = m_backgroungImage.GetComponent<RectTransform>();
            // Moves the background beside the board under the same parent, makes it
            // BACKGROUND_OFFSET larger in each dimension, and gives it the same scale so the
            // border keeps its proportion.
            bgRect.SetParent(transform.parent, false);
            bgRect.anchorMax = Vector2.one / 2f;
            bgRect.anchorMin = Vector2.one / 2f;
            bgRect.pivot = Vector2.one / 2f;
            bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sourceTextureDef.Value.size.x + BACKGROUND_OFFSET);
            bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sourceTextureDef.Value.size.y + BACKGROUND_OFFSET);
            bgRect.localScale = new Vector3(ratio, ratio, 1f);
            // Making the board the last sibling draws it above the background, which now shares
            // its parent.
            boardRect.SetAsLastSibling();
        }

        /// <summary>
        /// Destroys the sprite shown by the board image, and that sprite's texture, when the board
        /// goes away.
        /// </summary>
        private void OnDestroy()
        {
            if (m_boardImage != null)
            {
                Destroy(m_boardImage.sprite.texture);
                Destroy(m_boardImage.sprite);
            }
        }
    }

}
