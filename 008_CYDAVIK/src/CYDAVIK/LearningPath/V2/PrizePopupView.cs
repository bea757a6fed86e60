/*
 * Binds the prize popup's UI hierarchy, which has a prize-selection panel with six prize
 * containers and a gift-box confirmation panel. It exposes button clicks and close completion as
 * Action callbacks for a controller to assign. AnimateUp picks which panel is visible, and
 * AnimateDown plays the close animation through a PopupAnimationController added in Awake. Once
 * that animation finishes, the view invokes the close callback and deactivates itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.IOC.V1.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
    public class PrizePopupView : View, IPrizePopupView
    {
        /// <summary>
        /// The hash is computed once and reused for every SetBool call, rather than hashing the
        /// parameter name each time.
        /// </summary>
        private static readonly int _animhash_giftbox_bool_prize_claimed = Animator.StringToHash("PrizeClaimed");

        /// <summary>
        /// Each ChildReference path points to a child under this view's hierarchy; a renamed or
        /// moved child in the prefab breaks the binding.
        /// </summary>
        [ChildReference( "DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel/PrizeContainer1" )]
        public GameObject PrizePanelPrize1 { get; protected set; }

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel/PrizeContainer2" )]
        public GameObject PrizePanelPrize2 { get; protected set; }

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel/PrizeContainer3" )]
        public GameObject PrizePanelPrize3 { get; protected set; }

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel/PrizeContainer4" )]
        public GameObject PrizePanelPrize4 { get; protected set; }

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel/PrizeContainer5" )]
        public GameObject PrizePanelPrize5 { get; protected set; }

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel/PrizeContainer6" )]
        public GameObject PrizePanelPrize6 { get; protected set; }

        [ChildReference("Overlay")]
        private Button _overlayButton;

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection")]
        private GameObject _prizeSelectionPanel;

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/Title")]
        private TMP_Text _title;

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/PrizesPanel")]
        private ToggleGroup _prizePanelToggleGroup;

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/CTAButton")]
        private Button _prizePanelButton;

        [ChildReference("DynamicContainer/PopupContainer/PrizeSelection/TicketsPanel/SubHeader/TicketCounter/Label")]
        private TMP_Text _ticketCounter;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer")]
        private Animator _giftBoxAnimator;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation")]
        private GameObject _prizeConfirmationPanel;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/Title")]
        private TMP_Text _giftBoxTitle;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/TitleClaimed")]
        private TMP_Text _giftBoxTitleClaimed;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/PrizeImage")]
        private RawImage _giftBoxPrizeImage;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo")]
        private Button _giftBoxGoToButton;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo/ButtonContent/TextHighlight")]
        private TMP_Text _giftBoxGoToButtonTextHighlight;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo/ButtonContent/TextHighlight/Text")]
        private TMP_Text _giftBoxGoToButtonText;

        [ChildReference("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_Continue")]
        private Button _giftBoxContinueButton;

        /// <summary>
        /// Added in Awake, so AnimateUp and AnimateDown need Awake to have run first.
        /// </summary>
        private PopupAnimationController _animator;

        /// <summary>
        /// Invoked before the panels are hidden, so a listener still sees the popup active.
        /// </summary>
        public Action PopupCloseCompleteCallback { get; set; }

        public Action GiftSelectionButtonOnClickCallback { get; set; }

        public Action GiftBoxContinueButtonOnClickCallback { get; set; }

        public Action GiftBoxGoToButtonOnClickCallback { get; set; }

        /// <summary>
        /// Reads and writes the active state of the go-to button's GameObject directly.
        /// </summary>
        public bool IsGoToButtonVisible
        {
            get => _giftBoxGoToButton.gameObject.activeSelf;
            set => _giftBoxGoToButton.gameObject.SetActive(value);
        }

        /// <summary>
        /// Listeners are cleared before each is added, so calling Init again does not register a
        /// handler twice.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Setup events
            _giftBoxContinueButton.onClick.RemoveAllListeners();
            _giftBoxContinueButton.onClick.AddListener(SetGiftBoxButtonOnClickHandler);

            _prizePanelButton.onClick.RemoveAllListeners();
            _prizePanelButton.onClick.AddListener(GiftSelectionButtonOnClickHandler);

            _giftBoxGoToButton.onClick.RemoveAllListeners();
            _giftBoxGoToButton.onClick.AddListener(GiftBoxGoToButtonOnClickHandler);

            _overlayButton.onClick.RemoveAllListeners();
            // A tap on the background overlay closes the popup the same way as AnimateDown.
            _overlayButton.onClick.AddListener(AnimateDown);
        }

        public void AnimateUp(bool isPrizeAlreadyClaimed)
        {
            // The root is activated first, because AnimateDownCompleteCallback deactivates it
            // after each close.
            gameObject.SetActive(true);
            if(isPrizeAlreadyClaimed)
            {
                // Claimed: the popup opens straight on the gift box with the claimed title, and
                // prize selection is skipped.
                _prizeConfirmationPanel.SetActive(true);
                _prizeSelectionPanel.SetActive(false);
                _giftBoxTitleClaimed.gameObject.SetActive(true);
                _giftBoxTitle.gameObject.SetActive(false);
            }
            else
            {
                // Not claimed: the popup opens on prize selection, with the gift box's unclaimed
                // title prepared for later.
                _prizeSelectionPanel.SetActive(true);
                _prizeConfirmationPanel.SetActive(false);
                _giftBoxTitleClaimed.gameObject.SetActive(false);
                _giftBoxTitle.gameObject.SetActive(true);
            }
            // Drives the gift box animation state from the same flag, so both branches keep
            // animator and panels in step.
            _giftBoxAnimator.SetBool(_animhash_giftbox_bool_prize_claimed, isPrizeAlreadyClaimed);
            _animator.AnimateUp();
        }

        public void AnimateDown()
        {
            _animator.AnimateDown(AnimateDownCompleteCallback);
        }

        public void SetGiftBoxPrizeImage(Texture tex)
        {
            _giftBoxPrizeImage.texture = tex;
            // Resizes the RawImage to the texture's pixel size, so prize images of different sizes
            // are not stretched to a fixed box.
            _giftBoxPrizeImage.SetNativeSize();
        }

        public void SetGoToButtonText(string text)
        {
            _giftBoxGoToButtonTextHighlight.text = text;
            _giftBoxGoToButtonText.text = text;
        }

        /// <summary>
        /// Explicit interface implementations route ILearningPathView coroutine calls to the
        /// MonoBehaviour's own methods.
        /// </summary>
        Coroutine ILearningPathView.StartCoroutine(IEnumerator co)
        {
            return base.StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(IEnumerator co)
        {
            base.StopCoroutine(co);
        }

        private void Awake()
        {
            _animator = gameObject.AddComponent<PopupAnimationController>();
        }

        /// <summary>
        /// Both panels are hidden so the next AnimateUp starts from a known state.
        /// </summary>
        private void AnimateDownCompleteCallback()
        {
            if(PopupCloseCompleteCallback != null)
            {
                PopupCloseCompleteCallback.Invoke();
            }

            _prizeConfirmationPanel.SetActive(false);
            _prizeSelectionPanel.SetActive(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The button handlers forward clicks to the assigned callbacks, and a null callback makes
        /// a click do nothing.
        /// </summary>
        private void GiftBoxGoToButtonOnClickHandler()
        {
            if(GiftBoxGoToButtonOnClickCallback != null)
            {
                GiftBoxGoToButtonOnClickCallback.Invoke();
            }
        }

        private void GiftSelectionButtonOnClickHandler()
        {
            if(GiftSelectionButtonOnClickCallback != null)
            {
                GiftSelectionButtonOnClickCallback.Invoke();
            }
        }

        private void SetGiftBoxButtonOnClickHandler()
        {
            if(GiftBoxContinueButtonOnClickCallback != null)
            {
                GiftBoxContinueButtonOnClickCallback.Invoke();
            }
        }
    }
}
