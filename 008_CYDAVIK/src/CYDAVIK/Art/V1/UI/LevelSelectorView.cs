/*
 * A sliding side menu that lists level buttons and a handedness button. Create instantiates the
 * prefab under a given parent and shortens it on phones. SetLevels then builds one toggle button
 * per level in a shared toggle group. A press reports the 1-based level through PressLevelButton,
 * highlights that button and slides the menu out. Show acts only in the OUT state and Hide tweens
 * only in the IN state, and the state changes only when a slide tween finishes. Update closes an
 * open menu on a press away from it.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.UI
{
    public class LevelSelectorView : PopInMenu, IPointerEnterHandler, IPointerExitHandler
    {
        public delegate void LevelButtonPressDelegate(int level);

        public event LevelButtonPressDelegate PressLevelButton;
        /// <summary>
        /// Re-raises the handedness button's change, so owners can subscribe on the view alone.
        /// </summary>
        public event HandednessButton.OnHandednessChangeDelegate HandSwap;

        private const string PREFAB_NAME = "LevelSelector";
        private const string LEVEL_SELECTOR_UNIQUE_BUNDLE_ID = "LevelSelector";
        private const string LEVEL_BUTTON_BG_NAME = "Background";

        private const float TWEEN_IN_DURATION = 0.5f;
        private const float TWEEN_OUT_DURATION = 0.5f;

        private const float TABLET_HEIGHT = 66.0f;
        private const float PHONE_HEIGHT = 76.0f;

        /// <summary>
        /// Side length of the square invisible Text that PrepareLevelSelectButton adds as a hit
        /// area.
        /// </summary>
        private const float LEVEL_BUTTON_AREA_SIZE = 60f; //Exaggerates click area to be more friendly.

        [SerializeField] private ToggleGroup m_toggleGroup;
        [SerializeField] private GameObject m_firstLevelText;
        [SerializeField] private GameObject m_lastLevelText;
        [SerializeField] private HandednessButton m_handednessButton;

        /// <summary>
        /// Holds the button prefab loaded in Create, not a scene object; InitChildren clones it
        /// once per level.
        /// </summary>
        private GameObject m_levelSelectButtonContainer;
        private List<LevelSelectButton> m_levelSelectButtons = new List<LevelSelectButton>();

        private LevelSelectButton m_lastSelected;
        private LevelSelectButton m_currentSelected;
        /// <summary>
        /// Kept up to date by pointer enter and exit, so Update can tell a press on the menu from
        /// one elsewhere.
        /// </summary>
        private bool m_isPointerPresent;
        private int m_levels;
        private bool m_hideHandednessButton;

        private enum TransitionState { NONE, OUT, IN }

        /// <summary>
        /// Starts as OUT, so the first Show is allowed and the first Hide only snaps the panel to
        /// its hidden offset.
        /// </summary>
        private TransitionState transitionState = TransitionState.OUT;

        public static LevelSelectorView Create(Transform parent)
        {
            GameObject prefab = null;
            GameObject levelSelectButtonContainer = null;

            prefab = Resources.Load<GameObject>(PREFAB_NAME);
            // This field is set only here, so the view must come from Create; a component added
            // any other way has no button prefab.
            levelSelectButtonContainer = Resources.Load<GameObject>(LevelSelectButton.PREFAB_NAME);


            GameObject menuContainer = Instantiate(prefab);
            // Replaces the name Unity gives the clone with the plain prefab name.
            menuContainer.name = PREFAB_NAME;
            LevelSelectorView levelSelectorView = menuContainer.GetComponent<LevelSelectorView>();
            levelSelectorView.m_levelSelectButtonContainer = levelSelectButtonContainer;
            menuContainer.transform.SetParent(parent, false);

            // Only phones are resized: the height becomes 76 and the width is kept. Other device
            // types keep the prefab's height.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                RectTransform rt = menuContainer.GetComponent<RectTransform>();
                Vector2 localsize = rt.sizeDelta;
                rt.sizeDelta = new Vector2(localsize.x, PHONE_HEIGHT);
            }

            return levelSelectorView;
        }

        public enum PuzzleType { JIGSAW, CUTOUT }

        /// <summary>
        /// The puzzle type is ignored; only the button at the 0-based index is selected.
        /// </summary>
        public void SetPuzzleType(PuzzleType puzzleType, int levelIndex) { SelectButton(levelIndex); }

        public void SetLevels(int levels)
        {
            m_levels = levels;
            // SetLevels is the only place the view subscribes to the handedness button.
            m_handednessButton.HandednessChange += ChangeHand;

            InitChildren();
        }

        private void PrepareLevelSelectButton(GameObject button)
        {

            Transform tr = button.transform.Find(LEVEL_BUTTON_BG_NAME);

            // The empty Text acts as a raycast target with no visible glyphs, enlarging the
            // tappable area to 60 by 60 at the background's centre.
            GameObject clickArea = new GameObject("ClickAreaDummyObject");

            clickArea.transform.parent = tr.transform;

            Text t = clickArea.AddComponent<Text>();
            t.rectTransform.anchoredPosition = Vector2.zero;
            t.rectTransform.sizeDelta = new Vector2(LEVEL_BUTTON_AREA_SIZE, LEVEL_BUTTON_AREA_SIZE);
        }

        private void Awake()
        {
            base.Awake();
            // Initialises DOTween before any tween in this view starts.
            DOTween.Init();

            // These PopInMenu direction fields make the menu enter from and leave to the right.
            m_inDirection = Direction.IN_FROM_RIGHT;
            m_outDirection = Direction.OUT_TO_RIGHT;

            // OnLevelButtonPress ignores presses until this flag is set.
            m_isInitialized = true;
        }

        /// <summary>
        /// FIX for tween not getting updated in the OnEnable
        /// </summary>
        public void CheckHidden()
        {
            RectTransform rt = GetComponent<RectTransform>();
            // Places the panel one full width to the right of its anchor without tweening, the
            // same end point OutToRight tweens to. For example, a 300-wide panel lands at x = 300.
            rt.anchoredPosition = new Vector2(rt.rect.width, 0);
        }

        private void InitChildren()
        {
            // Buttons from an earlier SetLevels call are passed to Destroy, and the list is
            // cleared before the new set is built.
            if (m_levelSelectButtons.Count > 0)
            {
                for (int i = 0; i < m_levelSelectButtons.Count; i++)
                {
                    Destroy(m_levelSelectButtons[i]);
                }
            }

            m_levelSelectButtons.Clear();

            //set the parent to the toggle group temporarily so it can be transferred
            m_firstLevelText.transform.SetParent(m_toggleGroup.transform, false);

            // SetParent appends each child at the end, so the final order is the first-level text,
            // buttons 1 to n, then the last-level text.
            for (int i = 0; i < m_levels; i++)
            {
                GameObject levelButton = Instantiate(m_levelSelectButtonContainer);
                LevelSelectButton lsb = levelButton.GetComponent<LevelSelectButton>();

                // Only the first button starts on and highlighted, so level 1 shows as selected
                // until SelectButton changes it.
                if (i == 0)
                {
                    lsb.toggle.isOn = true;
                    lsb.SetActiveLabel(true);
                }
                else
                {
                    lsb.toggle.isOn = false;
                    lsb.SetActiveLabel(false);
                }

                // Levels are 1-based while list positions are 0-based; for example, the button at
                // index 2 shows "3".
                lsb.level = i + 1;
                lsb.SetLabel(lsb.level.ToString());
                lsb.Click += OnLevelButtonPress;
                // Joining the group keeps the toggles mutually exclusive when the user clicks
                // them.
                lsb.toggle.group = m_toggleGroup;
                m_levelSelectButtons.Add(lsb);
                levelButton.transform.SetParent(m_toggleGroup.transform, false);
            }

            //set the parent to the toggle group temporarily so it can be transferred
            m_lastLevelText.transform.SetParent(m_toggleGroup.transform, false);
        }

        public void DisableHandednessButton()
        {
            // Deactivates the whole object of the first active HandednessButton found under the
            // view.
            transform.GetComponentInChildren<HandednessButton>().gameObject.SetActive(false);
        }

        void OnLevelButtonPress(LevelSelectButton levelSelectButton)
        {
            //#edge case where MouseDown and MouseUp were fired in succession.

            if (m_isInitialized)
            {
                // With no PressLevelButton subscriber, a press changes nothing, not even the
                // highlight.
                if (PressLevelButton != null)
                {
                    PressLevelButton(levelSelectButton.level);

                    // Listeners hear the 1-based level first; the view then converts it to an
                    // index and slides out. For example, level 4 selects index 3.
                    SelectButton(levelSelectButton.level - 1);

                    Hide();
                }
            }
        }

        void ChangeHand(HandednessButton.Handedness hand)
        {
            if (HandSwap != null)
            {
                HandSwap(hand);
            }
        }

        /// <summary>
        /// Selects the button.
        /// </summary>
        /// <param name="levelIndex">Level index, 0 to level Count -1 </param>
        public void SelectButton(int levelIndex)
        {
            // Every toggle is set directly, so exactly one is on when the index is in range. None
            // is on when it is out of range, for example -1 from level 0.
            for (int i = 0; i < m_levelSelectButtons.Count; i++)
            {
                m_levelSelectButtons[i].toggle.isOn = ((i == levelIndex) ? true : false);
                m_levelSelectButtons[i].SetActiveLabel(i == levelIndex);
            }
        }

        /// <summary>
        /// ToggleGroup will need a Toggle to be always ON, but if its not then
        /// this will handle that. Added the IsPointerPresent boolean so if we make the 
        /// touch screen drop down we dont make it close again if the pointer is on top of it.
        /// </summary>
        private void Update()
        {
            // Only a fully open menu closes on a press; during either slide the state still holds
            // its previous value.
            if (this.transitionState == TransitionState.IN)
            {
                // A held left press or touch while the pointer is not over the view counts as a
                // press outside it.
                if (Input.GetMouseButton(0) && m_isPointerPresent == false)
                {
                    Hide();
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            m_isPointerPresent = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            m_isPointerPresent = false;
        }

        public void SetLevelTextActive(bool active)
        {
            m_firstLevelText.SetActive(active);
            m_lastLevelText.SetActive(active);
        }

        public override void Show()
        {
            // Show starts the slide-in only from OUT; while the state is IN it does nothing.
            switch (this.transitionState)
            {
                case TransitionState.IN:
                    break;
                case TransitionState.OUT:
                    base.Show();
                    break;
                default:
                    break;
            }
        }

        public override void Hide()
        {
            switch (this.transitionState)
            {
                case TransitionState.IN:
                    base.Hide();
                    break;
                case TransitionState.OUT:
                    // In the OUT state, Hide does not tween. It snaps the panel to its hidden
                    // offset, which covers a panel that moved into view without the state
                    // changing.
                    this.CheckHidden();
                    break;
                default:
                    break;
            }
        }

        protected override void InFromRight()
        {
            base.InFromRight();

            RectTransform rt = GetComponent<RectTransform>();

            // The state becomes IN only when the half-second slide finishes, and that is when
            // Update starts watching for outside presses.
            rt.DOAnchorPos(Vector2.zero, TWEEN_IN_DURATION).OnComplete(()=> 
            {
                this.transitionState = TransitionState.IN;
            }
            );
        }

        protected override void OutToRight()
        {
            base.OutToRight();

            RectTransform rt = GetComponent<RectTransform>();
            // Slides to one panel width to the right, the spot CheckHidden snaps to; OUT is set
            // only once the tween completes.
            rt.DOAnchorPos(new Vector2(rt.rect.width, 0), TWEEN_IN_DURATION).OnComplete(()=> 
            {
                this.transitionState = TransitionState.OUT;
            }
            );
        }
    }
}
