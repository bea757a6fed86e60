/*
 * Builds the jigsaw level selector on a new GameObject named CONTAINER_NAME. On Start, it hooks
 * the view's level button and gives the view the jigsaw type.
 */
using CYDAVIK.Art.V1.UI;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// The jigsaw's level choice: a level button confirms the level at once.
    /// </summary>
    public class JigsawLevelSelector : LevelSelector
    {
        public static JigsawLevelSelector Create()
        {
            var go = new GameObject(CONTAINER_NAME);
            return go.AddComponent<JigsawLevelSelector>();
        }

        protected override void Start()
        {
            base.Start();
            if (m_view != null)
            {
                m_view.PressLevelButton += OnSelectJigsawLevel;
                // The view takes the level zero-based, so current level 1 is passed as 0.
                m_view.SetPuzzleType(LevelSelectorView.PuzzleType.JIGSAW, m_currentLevel - 1);
            }
        }

        /// <summary>
        /// The pressed level number is not used; any press goes straight to the accept handler.
        /// </summary>
        private void OnSelectJigsawLevel(int level)
        {
            LevelDialog_OnAccepted();
        }
    }
}
