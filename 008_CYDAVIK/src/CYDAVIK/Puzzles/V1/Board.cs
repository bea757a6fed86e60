/*
 * Abstract Unity component for a puzzle board. It keeps the current level, the placement options
 * and lists of pieces, their spawned objects and their locations, and raises OnGameOverEvent when
 * OnGameOver is called. Subclasses supply SetLevel, AddPiece and DoAlign.
 * GameController.SetupLevel calls SetLevel and then ClearPieces each time a level starts.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.UI.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

namespace CYDAVIK.Puzzles.V1
{
    public abstract class Board : MonoBehaviour
    {
        public static readonly string CONTAINER_NAME = "BoardContainer";
        public static readonly string PREFAB_BACKGROUND_NAME = "PuzzleBackground";
        public static readonly int BACKGROUND_OFFSET = 16;
        public static readonly int PUZZLE_OFFSET = 50;

        [SerializeField]
        protected Image m_boardImage;
        protected int m_levelIndex;
        protected Level m_level;
        protected bool m_clickToPlace;
        protected bool m_centerHotspot;
        protected float m_radius;
        protected int m_piecesPlaced;

        /// <summary>
        /// ClearPieces reads m_pieces and m_objectPieces with the same index, so each added piece
        /// needs its matching object at the same position in m_objectPieces.
        /// </summary>
        protected List<Piece> m_pieces = new List<Piece>();
        protected List<GameObject> m_objectPieces = new List<GameObject>();
        protected List<Vector2> m_pieceLocations = new List<Vector2>();

        #region Data
        public delegate void OnGameOverDelegate();
        public event OnGameOverDelegate OnGameOverEvent;

        protected Activity m_activity;

        protected GameObject m_backgroungImage;
        protected string m_cidBundleKey;

        protected PuzzleBackgroundController m_backgroundController;
        #endregion

        #region Properties
        public Image boardImage
        {
            get
            {
                return m_boardImage;
            }
        }

        public bool clickToPlace
        {
            get
            {
                return m_clickToPlace;
            }
        }

        public bool centerHotspot
        {
            get
            {
                return m_centerHotspot;
            }
        }

        public float radius
        {
            get
            {
                return m_radius;
            }
        }

        public int levelIndex
        {
            get
            {
                return m_levelIndex;
            }
        }
        #endregion

        #region Unity Hooks

        /// <summary>
        /// Every board starts at level 1, and when no image was assigned in the inspector it uses
        /// the Image on the same GameObject.
        /// </summary>
        protected virtual void Awake()
        {
            //default set to one
            m_levelIndex = 1;

            if (m_boardImage == null)
            {
                m_boardImage = gameObject.GetComponent<Image>();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Destroys each piece's preview drag object and its board object, empties both lists, then
        /// asks Unity to unload assets that nothing references any more.
        /// </summary>
        public virtual void ClearPieces()
        {
            for (int i = 0; i < m_pieces.Count; i++)
            {
                Destroy(m_pieces[i].previewDragItem.gameObject);
                Destroy(m_objectPieces[i]);
            }
            m_pieces.Clear();
            m_objectPieces.Clear();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// The event is raised only when it has at least one subscriber.
        /// </summary>
        protected virtual void OnGameOver()
        {
            // call Delegates and Events
            if (OnGameOverEvent != null)
                OnGameOverEvent();
        }

        /// <summary>
        /// The index must be within m_pieceLocations, or the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Vector2 GetPieceLocation(int index)
        {
            return m_pieceLocations[index];
        }

        public abstract void SetLevel(int l);
        public abstract void AddPiece(Piece piece);
        public abstract void DoAlign();
        #endregion
    }
}
