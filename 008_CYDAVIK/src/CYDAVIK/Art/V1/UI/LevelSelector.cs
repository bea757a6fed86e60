using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.UI
{
    /// <summary>
    /// Controls the level picker and raises ConfirmLevel; it must be created, then Initialize
    /// called, before anything shows or hides it.
    /// </summary>
    public class LevelSelector : MonoBehaviour
    {
        public delegate void LevelConfirmDelegate(int level);

        protected const string CONTAINER_NAME = "LevelSelector";
        protected const string MODAL_CONTAINER_NAME = "LevelSelectModal";
        protected const string LEVEL_SELECT_TITLE = "Level {0}";
        protected const string LEVEL_SELECT_MESSAGE = "Is this the level you want to play?";

        [SerializeField] protected UILayer m_uiLayer;

        public event LevelConfirmDelegate ConfirmLevel;

        protected LevelSelectorView m_view;

        /// <summary>
        /// The currently highlighted level
        /// </summary>
        protected int m_selectedLevel = 1;

        /// <summary>
        /// The currently selected level
        /// </summary>
        protected int m_currentLevel = 1;

        /// <summary>
        /// This parameter object is built once and kept for the selector's lifetime.
        /// </summary>
        protected LevelSelectModal.LevelSelectModalParameters m_parameters = new LevelSelectModal.LevelSelectModalParameters();
        public static readonly string LEVEL_SELECTOR_BUNDLE_ID = "levelselector";


        #region MonoBehaviour functions

        protected virtual void Awake()
        {
            if (m_uiLayer == null)
            {
                // Falls back to the object tagged "UI", which must exist and carry a UILayer or
                // this throws.
                GameObject uiLayerObject = GameObject.FindWithTag("UI");
                m_uiLayer = uiLayerObject.GetComponent<UILayer>();
            }

            // The listener is removed in OnDestroy so the transmitter does not keep calling a
            // destroyed selector.
            Transmitter.instance.AddListener<TicketMachineShowModeChangedSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<TicketMachineShowModeChangedSC>(HandleSC);
        }

        #endregion

        #region Static Building Functions

        /// <summary>
        /// Creates an instance of the level selection panel instance.
        /// </summary>
        /// <returns>The instance of the level selection panel.</returns>
        public static LevelSelector Create()
        {
            // The object name must stay CONTAINER_NAME, because Find locates the selector by that
            // name.
            GameObject container = new GameObject(CONTAINER_NAME);

            LevelSelector levelSelector = container.AddComponent<LevelSelector>();

            return levelSelector;
        }

        #endregion

        /// <summary>
        /// Initialize this level selector with a level difficulties count and an optional parameter to hide the handeness button
        /// </summary>
        /// <param name="levelDifficultiesCount">The total number of level difficulties</param>
        /// <param name="hideHandednessButton">A flag to hide the handeness button, defaults to false</param>
        public void Initialize(int levelDifficultiesCount, bool hideHandednessButton = false)
        {
            // The current UI layer must be an ActivityUILayer; otherwise the cast gives null and
            // the next line throws.
            ActivityUILayer activityUILayer = UILayer.Find() as ActivityUILayer;

            m_view = LevelSelectorView.Create(activityUILayer.levelSelectorHolder);
            m_view.SetLevels(levelDifficultiesCount);
            // Only level presses are subscribed here; the view's HandSwap event is left unhandled
            // by this class.
            m_view.PressLevelButton += SelectLevel;

            if (hideHandednessButton)
            {
                m_view.DisableHandednessButton();
            }
        }

        /// <summary>
        /// The level was selected from the level selection view
        /// </summary>
        /// <param name="level">The level which was selected.</param>
        protected virtual void SelectLevel(int level)
        {
            // A direct pick skips the confirmation modal, so the highlighted and current levels
            // both become the picked one.
            m_selectedLevel = level;
            m_currentLevel = m_selectedLevel;
            ForceUpdateView(m_currentLevel);
            RequestHide();

            ConfirmLevelEvent();
        }

        /// <summary>
        /// The level was confirmed for selection from the modal dialog.
        /// </summary>
        protected virtual void OnLevelSetAccept()
        {
            // Commits the level highlighted when the modal opened.
            m_currentLevel = m_selectedLevel;

            ForceUpdateView(m_currentLevel);
            RequestHide();

            ConfirmLevelEvent();
        }

        /// <summary>
        /// Dismiss the level selection from the modal dialog.
        /// </summary>
        protected virtual void OnLevelSetCancel()
        {
            if (m_view == null)
            {
                Debug.LogError("Level Selector View is not initialized! Maybe you forgot to call Initialize() method after Create()");
                
                return;
            }
            
            // Cancelling reopens the picker and restores the highlight to the level that was last
            // committed.
            m_view.Show();
            ForceUpdateView(m_currentLevel);
        }

        protected void ForceUpdateView(int level)
        {
            if (m_view == null)
            {
                Debug.LogError("Level Selector View is not initialized! Maybe you forgot to call Initialize() method after Create()");
               
                return;
            }

            // Levels are 1-based and view buttons 0-based; level 3 selects button index 2, and an
            // out-of-range level clears every toggle.
            m_view.SelectButton(level - 1);
        }

        protected void ConfirmLevelEvent()
        {
            if (ConfirmLevel != null)
            {
                ConfirmLevel(m_currentLevel);
            }
        }

        /// <summary>
        /// Shows the level selector 
        /// </summary>
        public void RequestShow()
        {
            // Unlike ForceUpdateView, RequestShow and RequestHide do not check m_view, so they
            // throw before Initialize.
            m_view.Show();
        }

        /// <summary>
        /// Hides the level select 
        /// </summary>
        public void RequestHide()
        {
            m_view.Hide();
        }
        /// <summary>
        /// Sets the level.
        /// </summary>
        /// <param name="level">Level that should be selected.</param>
        public void SetLevel(int level)
        {
            // Goes through the same path as a tap, so it also hides the view and raises
            // ConfirmLevel.
            SelectLevel(level);
        }

        /// <summary>
        /// Find the level selector if it exists
        /// </summary>
        /// <returns>The level selector if one exists, null otherwise</returns>
        public static LevelSelector Find()
        {
            LevelSelector levelSelector = null;

            foreach (LevelSelector candidate in FindObjectsOfType<LevelSelector>())
            {
                if (candidate.gameObject.name == CONTAINER_NAME)
                {
                    levelSelector = candidate;
                    break;
                }
            }

            return levelSelector;
        }

        public void HandleSC(TicketMachineShowModeChangedSC command)
        {
            switch (command.showMode)
            {
                case TicketMachineShowModeChangedSC.ShowModeEnum.Hide:
                    break;
                case TicketMachineShowModeChangedSC.ShowModeEnum.Show:
                    // The picker is hidden whenever the ticket machine shows; hiding the ticket
                    // machine brings nothing back.
                    this.RequestHide();
                    break;
                default:
                    break;
            }
        }
    }
}
