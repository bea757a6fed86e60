/*
 * Sets up the board for a cutout puzzle. Initialize stores the payload's piece list and then
 * starts PrepareBoard as a coroutine. PrepareBoard waits for the end of the frame, loads the
 * puzzle texture and one texture per piece from the payload's first bundle key, creates a phone or
 * tablet background prefab, and then calls the caller's callback. SetLevel reads m_pieceInfo and
 * DoAlign reads m_puzzleTexture and m_backgroungImage, so both need Initialize and PrepareBoard to
 * have run first. PiecePositionRegistry keeps, for each piece id, a list of positions that callers
 * register and later pop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Cutout
{
	public class CutoutBoard : Board
	{

		public int numberPieces { get { return m_numberPieces; } }
		private int m_numberPieces;

		public CutoutActivity activity { get { return m_activity as CutoutActivity; } }

		/// <summary>
		/// Builds a new list on every read by casting each entry of m_pieces, so callers that index
		/// it repeatedly allocate each time. Cast throws if any entry is not a CutoutPiece.
		/// </summary>
		public List<CutoutPiece> pieces { get { return m_pieces.Cast<CutoutPiece> ().ToList<CutoutPiece>(); } }

		public List<Texture2D> pieceTextures { get { return m_pieceTextures; } }
		private List<Texture2D> m_pieceTextures = new List<Texture2D>();

		/// <summary>
		/// Returns the payload's own list, not a copy. It stays null until Initialize runs.
		/// </summary>
		public List<PieceInfo> pieceInfo { get { return m_pieceInfo; } }
		/// <summary>
		/// This getter returns the stored piece locations.
		/// </summary>
		public List<UnityEngine.Vector2> pieceLocations { get { return m_pieceLocations; } }
		
		private Texture2D m_puzzleTexture;

		private Action m_onInitialized;
	
		private List<PieceInfo> m_pieceInfo;
		
		public CutoutBoard.PiecePositionRegistry positionRegistry = new CutoutBoard.PiecePositionRegistry();
		
		/// <summary>
		/// Maps a piece id to its registered positions. Duplicate positions are kept, and the pop
		/// methods remove what they return.
		/// </summary>
		public class  PiecePositionRegistry  {
			
			private Dictionary<int, List<Vector2>> m_registry = new Dictionary<int, List<Vector2>>();

			/// <summary>
			/// Creates the list on the first registration for an id. Later calls append to it in
			/// call order.
			/// </summary>
			public void RegisterPositionForPiece( int pieceId, Vector2 position ) 
			{
				List<Vector2> positions = null;
				if (!m_registry.TryGetValue(pieceId, out positions))
				{
					positions = new List<Vector2>();
					m_registry.Add(pieceId, positions);
				}
				positions.Add( position );
			}

			/// <summary>
			/// Works as a stack: it removes and returns the most recently registered position. An
			/// id that was never registered throws KeyNotFoundException from the indexer, and an
			/// emptied list throws InvalidOperationException.
			/// </summary>
			public Vector2 PopPositionForPieceAny( int pieceId) {
				List<Vector2> positions = m_registry[pieceId];

				if ( positions.Count == 0 ) 
				{
					throw new InvalidOperationException("No registered positions anymore");
				}
				
				int last = positions.Count - 1;
				
				Vector2 lastPos = positions[last];
				
				positions.RemoveAt( last );

				return lastPos;
			}

			/// <summary>
			/// Scans in registration order, removes the first position the selector accepts, and
			/// returns it, or null if none match. An empty list throws instead of returning null.
			/// The break is required because count is cached and the list shrinks after RemoveAt.
			/// </summary>
			public Vector2? PopPositionForPiece(int pieceId, Func<Vector2,bool> selector )
			{
				Vector2? ret = null;
				List<Vector2> positions = m_registry[pieceId];
				
				if ( positions.Count == 0 ) 
				{
					throw new InvalidOperationException("No registered positions anymore");
				}
				
				for( int i = 0, count = positions.Count; i < count; ++i )
				{
					Vector2 position = positions[i];
					if ( selector( position ) )
					{
						positions.RemoveAt(i);
						ret = position;
						break;
					}
				}
				
				return ret;
			}

			/// <summary>
			/// This is a lazy iterator, so an unknown id throws only when enumeration starts.
			/// Registering or popping for the same id during enumeration invalidates the
			/// enumerator.
			/// </summary>
			public IEnumerable<Vector2> GetAllPositionsForPiece(int pieceId) {
				foreach( Vector2 pos in m_registry[pieceId] ) {
					yield return pos;
				}
			}

		}

		protected override void Awake() 
		{
			base.Awake();
			m_numberPieces = 0;
		}

		void OnDestroy()
		{
			if (m_boardImage && m_boardImage.sprite)
				Destroy(m_boardImage.sprite);
		}

		/// <summary>
		/// The piece count comes from the payload's piece list, not from the level, so it is the
		/// same for every level.
		/// </summary>
		public override void SetLevel(int levelToSet)
		{
			m_levelIndex = levelToSet;
			m_level = activity.GetLevel<CutoutLevel>(levelToSet);
			CutoutLevel level = m_level as CutoutLevel;
			m_numberPieces = m_pieceInfo.Count;
			m_clickToPlace = level.m_clickToSnap;
			m_radius = 1;

		}

		public static CutoutBoard Find()
		{
			GameObject go = GameObject.Find(CONTAINER_NAME);
			CutoutBoard board = null;
			if (go != null)
			{
				board = go.GetComponent<CutoutBoard>();
			}
			return board;
		}

		/// <summary>
		/// Adding an Image also gives the GameObject a RectTransform, which DoAlign and
		/// PiecePositionToWorld depend on.
		/// </summary>
		public static CutoutBoard Create()
		{
			GameObject go = new GameObject(CONTAINER_NAME);
			go.name = CONTAINER_NAME;
			CutoutBoard board = go.AddComponent<CutoutBoard>();
			board.m_boardImage = go.AddComponent<Image>();
			return board;
		}

		public void Initialize( StartCutoutActivityPayload<CutoutLevel> puzzleInfo, Action onInitialized )
		{
			m_onInitialized = onInitialized;
			m_activity = new CutoutActivity(puzzleInfo);
			m_pieceInfo = puzzleInfo.m_engineInfo.m_contentInfo.m_pieceInfo;
			m_numberPieces = m_pieceInfo.Count;
			ClearPieces();
			
			gameObject.transform.SetAsLastSibling();

			// Uses the first key of the bundle dictionary. If the dictionary is empty, ElementAt
			// throws before the coroutine starts.
			m_cidBundleKey = puzzleInfo.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList<string>().ElementAt(0);
			
			StartCoroutine(PrepareBoard());
		}

		/// <summary>
		/// Asset names are image paths without folder or extension; for example "art/bg.png" is
		/// looked up as "bg". Piece textures are added in m_pieceInfo order, so index i of
		/// m_pieceTextures belongs to piece i.
		/// </summary>
		private IEnumerator PrepareBoard()
		{
			yield return new WaitForEndOfFrame();
			
			//um texture 2D
			m_puzzleTexture = ActivityBundleLoader.Instance.GetAsset<UnityEngine.Texture2D>(m_cidBundleKey, Path.GetFileNameWithoutExtension(m_activity.m_backgroundImagePath));
			
			m_boardImage.SetTexture(m_puzzleTexture);

			//pieces
			m_pieceTextures.Clear();
			foreach(PieceInfo pieceInfo in m_pieceInfo)
			{
				Texture2D pieceTexture = ActivityBundleLoader.Instance.GetAsset<UnityEngine.Texture2D>(m_cidBundleKey, Path.GetFileNameWithoutExtension(pieceInfo.m_imagePath));
				m_pieceTextures.Add(pieceTexture);
			}
			
			//background
			string prefix = "Phone/";
			if (QualityManager.GetDeviceType() == HandheldType.TABLET)
			{
				prefix = "Tablet/";
			} 
			
			m_backgroungImage = Instantiate(Resources.Load(prefix + PREFAB_BACKGROUND_NAME)) as GameObject;
			
			// Runs only after every texture and the background are in place, so the callback can
			// safely lay out and create pieces.
			if (m_onInitialized != null)
			{
				m_onInitialized();
			}
		}

		/// <summary>
		/// Treats localPosition as a piece's top-left corner in image pixels with y pointing down,
		/// and returns its centre in world space. Example with an 800x600 board, a 100x50 piece and
		/// input (100,100): y becomes 600-100=500, then (350,325) is subtracted, which gives local
		/// (-250,175) before the matrix is applied.
		/// </summary>
		public Vector2 PiecePositionToWorld( CutoutPiece piece, Vector2 localPosition) 
		{
			RectTransform rectT = gameObject.GetComponent<RectTransform>();
			
			var rect = rectT.rect;
			
			localPosition.y = m_boardImage.rectTransform.rect.height - localPosition.y;
			
			// Correct local position with target dimension and pivot considering UI Anchor is set
			localPosition -= new Vector2(rect.width / 2,  rect.height / 2) - new Vector2(piece.pieceWidth / 2, -piece.pieceHeight / 2);
			
			// Transform to world space
			
			Vector2 worldPosition = transform.localToWorldMatrix.MultiplyPoint(localPosition);

			return worldPosition;
		}

		// Add piece to the board's piece lists.
		public override void AddPiece(Piece p)
		{
			CutoutPiece pieceToAdd = p as CutoutPiece;
			m_pieces.Add(pieceToAdd);
			m_objectPieces.Add(pieceToAdd.gameObject);
		}

		public void ActivateNextPiece(int index)
		{
			CutoutPiece nextPiece = pieces[index];
			// Only a preview item that has a CanvasGroup becomes draggable. An index outside
			// pieces throws.
			CanvasGroup canvasGrp = nextPiece.previewDragItem.GetComponent<CanvasGroup>();
			
			if ( canvasGrp != null )
			{
				canvasGrp.blocksRaycasts = true;
				canvasGrp.interactable = true;
			}
		}

		/// <summary>
		/// Sizes the board to the texture's pixel size and scales it uniformly by the smaller
		/// parent/texture ratio so it fits. For example, a 1024x768 parent and a 2048x1024 texture
		/// give min(0.5,0.75)=0.5. The background gets the same scale plus 8 units per axis, so
		/// after scaling it shows a 2-unit border on each side.
		/// </summary>
		public override void DoAlign()
		{
			float pad = 8.0f;

			Rect imageRect = new Rect(0,0, m_puzzleTexture.width, m_puzzleTexture.height);
			
			RectTransform puzzleParentRect = GetComponent<RectTransform>();

			RectTransform parent = puzzleParentRect.parent as RectTransform;
			
			float scale = Mathf.Min( parent.rect.width/imageRect.width, parent.rect.height/ imageRect.height);
			
			puzzleParentRect.anchorMax = Vector2.one/2;
			puzzleParentRect.anchorMin = Vector2.one/2;
			puzzleParentRect.pivot = Vector2.one/2;
			
			puzzleParentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imageRect.width);
			puzzleParentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imageRect.height);
			puzzleParentRect.localScale = Vector3.one * scale;
			
			//background
			RectTransform rectTransformBkgrnd = m_backgroungImage.GetComponent<RectTransform>();
			rectTransformBkgrnd.SetParent(transform.parent, false );		//don't worry about position or scale. can be wrong
			
			rectTransformBkgrnd.anchorMax = Vector2.one/2 ;
			rectTransformBkgrnd.anchorMin = Vector2.one / 2;
			rectTransformBkgrnd.pivot = Vector2.one / 2;
			
			rectTransformBkgrnd.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  ((float)imageRect.width + pad));
			rectTransformBkgrnd.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,  ((float)imageRect.height + pad));
			rectTransformBkgrnd.localScale = Vector3.one * scale;
			
			// Moving the board to last sibling draws it above the background that was just
			// reparented beside it.
			puzzleParentRect.SetAsLastSibling();
		}
	}
}
