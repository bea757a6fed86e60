using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1
{
    /// <summary>
    /// Level choice of a puzzle: listens to the level selector view's buttons, keeps the chosen,
    /// current and previous level, and raises OnLevelAccept when a choice is confirmed.
    /// </summary>
    public abstract class LevelSelector : MonoBehaviour
    {
        public static readonly string CONTAINER_NAME = "PuzzleLevelSelector";

        public delegate void LevelDelegate(int level);
        public event LevelDelegate OnLevelAccept;
        public event LevelDelegate OnLevelSelect;

        protected int m_selectedLevel = 1;
        protected int m_currentLevel = 1;
        protected int m_previousLevel = 1;
        protected LevelSelectorView m_view;

        public int currentLevel
        {
            get { return m_currentLevel; }
            set
            {
                m_previousLevel = m_currentLevel;
                m_currentLevel = value;
                m_selectedLevel = value;
            }
        }

        /// <summary>
        /// The view is made in the activity's UI layer, as the art activities make theirs, with a
        /// button for each level of the game.
        /// </summary>
        protected virtual void Start()
        {
            m_view = LevelSelectorView.Create(((ActivityUILayer)UILayer.Find()).levelSelectorHolder);
            m_view.SetLevels(FindObjectOfType<GameController>().levels);
            m_view.PressLevelButton += SelectLevel;
        }

        protected virtual void SelectLevel(int level)
        {
            m_selectedLevel = level;
            RaiseEvent_OnLevelSelect(level);
        }

        protected void RaiseEvent_OnLevelSelect(int level)
        {
            if (OnLevelSelect != null)
            {
                OnLevelSelect(level);
            }
        }

        /// <summary>
        /// The chosen level is confirmed: it becomes the current one and listeners get it.
        /// </summary>
        protected void LevelDialog_OnAccepted()
        {
            currentLevel = m_selectedLevel;
            if (OnLevelAccept != null)
            {
                OnLevelAccept(m_selectedLevel);
            }
        }

        public void RequestHide()
        {
            if (m_view != null)
            {
                m_view.Hide();
            }
        }

        /// <summary>
        /// Hides the selector for good when the puzzle is finished.
        /// </summary>
        public void HideOnEnd()
        {
            RequestHide();
            if (m_view != null)
            {
                m_view.PressLevelButton -= SelectLevel;
            }
        }
    }
}
