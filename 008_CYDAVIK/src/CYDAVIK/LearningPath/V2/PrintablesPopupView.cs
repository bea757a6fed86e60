/*
 * Draws the printables popup, which shows one of three panels: a single activity, a scrollable
 * list of activities, or a print preview with optional difficulty toggles. A controller picks the
 * panel through DisplayMode, adds items under Content, and supplies the preview texture and the
 * print button action. This view owns the preview texture and destroys it when it is replaced or
 * cleared. Clicking the overlay hides the popup. Once the hide animation ends, a
 * PrintablesPopupClosedCommand is dispatched. Selecting a difficulty toggle updates
 * SelectedPrintableDifficulty and dispatches PrintableSelectedDifficultyChangedCommand, so the
 * controller can load the matching preview.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using TMPro;

using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
    public class PrintablesPopupView : CYDAVIK.IOC.V1.UI.View, IPrintablesPopupView
    {
        /// <summary>
        /// Each mode shows exactly one of the three panel roots. Content only has a container for
        /// the two activity modes.
        /// </summary>
        public enum Mode
        {
            SingleActivity,
            MultipleActivities,
            PrintPreview,
        }

        // Injected //
        [Inject]
        private ICommandDispatcher _commandDispatcher;

        // Components -> //
        [ChildReference("Overlay", null)]
        private Button _overlayButton;

        [ChildReference("Tweenpoint", null)]
        private GameObject _tweenPoint;

        [ChildReference("DynamicContainer/PopupContainer/Title", null)]
        private TMP_Text _title;

        [ChildReference("DynamicContainer/PopupContainer/SubTitle", null)]
        private TMP_Text _subTitle;

        [ChildReference("DynamicContainer/PopupContainer/SingleActivity", null)]
        private GameObject _singleActivityRoot;

        [ChildReference("DynamicContainer/PopupContainer/MultiActivity", null)]
        private GameObject _multiActivityRoot;

        /// <summary>
        /// This uses the same path as _multiActivityRoot, so it is the ScrollRect on that same
        /// object. DisplayMode uses it to reset the scroll position.
        /// </summary>
        [ChildReference("DynamicContainer/PopupContainer/MultiActivity", null)]
        private ScrollRect _multiActivityScrollRect;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview", null)]
        private GameObject _printReviewRoot;

        [ChildReference("DynamicContainer/PopupContainer/SingleActivity/ActivityContainer", null)]
        private GameObject _singleActivityContent;

        [ChildReference("DynamicContainer/PopupContainer/MultiActivity/Viewport/ActivityContainer", null)]
        private GameObject _multiActivityContent;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/PreviewPanel/Thumbnail", null)]
        private RawImage _printPreviewImage;

        /// <summary>
        /// This is the same object as _printPreviewImage. SetPreviewImage sets its ratio so the
        /// thumbnail keeps its proportions.
        /// </summary>
        [ChildReference("DynamicContainer/PopupContainer/PrintReview/PreviewPanel/Thumbnail", null)]
        private AspectRatioFitter _arFitter;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/ButtonPanel/CTAButton", null)]
        private Button _printButton;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader", null)]
        private GameObject _printableLevelSelectRoot;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader/Option1", null)]
        private Toggle _togglePrintableLevel1;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader/Option1/Label", null)]
        private TMP_Text _labelPrintableLevel1;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader/Option2", null)]
        private Toggle _togglePrintableLevel2;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader/Option2/Label", null)]
        private TMP_Text _labelPrintableLevel2;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader/Option3", null)]
        private Toggle _togglePrintableLevel3;

        [ChildReference("DynamicContainer/PopupContainer/PrintReview/SubHeader/Option3/Label", null)]
        private TMP_Text _labelPrintableLevel3;

        /// <summary>
        /// This is added in Awake, so Show and Hide depend on Awake having run first.
        /// </summary>
        private PopupAnimationController _animator;

        /// <summary>
        /// This starts as SingleActivity (the enum's zero value). The panel roots are not touched
        /// until DisplayMode is first assigned.
        /// </summary>
        private Mode _displayMode;

        private bool _isDifficultySelectionVisible;

        public PrintablesPopupView() : base()
        {

        }

        public string Title
        {
            get
            {
                return _title.text;
            }
            set
            {
                // A null or empty title hides the text object instead of leaving a blank row. The
                // text is still assigned.
                this._title.gameObject.SetActive(!string.IsNullOrEmpty(value));

                _title.text = value;
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle.text;
            }
            set
            {
                // This follows the same rule as Title: with no subtitle, its object is turned off.
                this._subTitle.gameObject.SetActive(!string.IsNullOrEmpty(value));

                _subTitle.text = value;
            }
        }

        public Mode DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                _displayMode = value;

                // Every case sets all three roots, so switching modes never leaves two panels
                // visible. Any value outside the enum hides all three.
                switch (_displayMode)
                {
                    case Mode.SingleActivity:
                        _singleActivityRoot.SetActive(true);
                        _multiActivityRoot.SetActive(false);
                        _printReviewRoot.SetActive(false);
                        break;

                    case Mode.MultipleActivities:
                        // A normalized vertical position of 1 is the top of a ScrollRect, so the
                        // list always opens scrolled to its first entry.
                        _multiActivityScrollRect.verticalNormalizedPosition = 1f;

                        _singleActivityRoot.SetActive(false);
                        _multiActivityRoot.SetActive(true);
                        _printReviewRoot.SetActive(false);
                        break;

                    case Mode.PrintPreview:
                        _singleActivityRoot.SetActive(false);
                        _multiActivityRoot.SetActive(false);
                        _printReviewRoot.SetActive(true);

                        // This selects the first difficulty toggle each time the preview opens.
                        // That fires the level 1 handler only if the toggle was off, and the
                        // handler then also requires IsDifficultySelectionVisible.
                        _togglePrintableLevel1.isOn = true;
                        break;

                    default:
                        _singleActivityRoot.SetActive(false);
                        _multiActivityRoot.SetActive(false);
                        _printReviewRoot.SetActive(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Whichever value is assigned, this resets the toggles to level 1 and the difficulty to 0,
        /// then shows or hides the selector.
        /// </summary>
        public bool IsDifficultySelectionVisible
        {
            get
            {
                return _isDifficultySelectionVisible;
            }
            set
            {
                // The field is set before the toggles change, so toggle handlers raised by the
                // reset below already see the new visibility. For example, when this is set to
                // true and level 1 was off, the handler dispatches a difficulty change for 0.
                _isDifficultySelectionVisible = value;

                _togglePrintableLevel1.isOn = true;
                _togglePrintableLevel2.isOn = false;
                _togglePrintableLevel3.isOn = false;

                this.SelectedPrintableDifficulty = 0;

                _printableLevelSelectRoot.SetActive(_isDifficultySelectionVisible);
            }
        }

        /// <summary>
        /// This ranges from 0 to 2, matching toggles 1 to 3. The controller uses it as an index
        /// into its list of preview activities.
        /// </summary>
        public int SelectedPrintableDifficulty { get; private set; }

        public GameObject Content
        {
            get
            {
                // In PrintPreview, or for any other value, this returns null, so items can only be
                // parented while one of the activity modes is set.
                switch (_displayMode)
                {
                    case Mode.SingleActivity:
                        return _singleActivityContent;

                    case Mode.MultipleActivities:
                        return _multiActivityContent;

                    default:
                        return null;
                }
            }
        }

        public Vector3 TweenOriginWorldSpace
        {
            get
            {
                return _tweenPoint.transform.position;
            }
            set
            {
                _tweenPoint.transform.position = value;
            }
        }

        public override void Init()
        {
            base.Init();

            // Listeners are removed first so that calling Init again does not make one overlay
            // click call Hide twice.
            _overlayButton.onClick.RemoveAllListeners();
            _overlayButton.onClick.AddListener(this.Hide);

            _togglePrintableLevel1.isOn = true;
            // The three difficulty labels are fixed here in code, not taken from the scene.
            _labelPrintableLevel1.text = "Beginner";
            _labelPrintableLevel2.text = "Challenge";
            _labelPrintableLevel3.text = "Super Challenge";

            _togglePrintableLevel1.onValueChanged.AddListener(this.PrintableLevel_1_ToggleValueChangedHandler);
            _togglePrintableLevel2.onValueChanged.AddListener(this.PrintableLevel_2_ToggleValueChangedHandler);
            _togglePrintableLevel3.onValueChanged.AddListener(this.PrintableLevel_3_ToggleValueChangedHandler);
        }

        /// <summary>
        /// Destroys any texture already shown before taking the new one. A null image therefore
        /// just clears the preview.
        /// </summary>
        public void SetPreviewImage(Texture2D image)
        {
            if (_printPreviewImage.texture != null)
            {
                Texture t = _printPreviewImage.texture;
                _printPreviewImage.texture = null;
                Object.Destroy(t);
            }

            if (image == null)
            {
                return;
            }

            // The cast to float avoids integer division. For example, 800x600 gives 1.333, where
            // int division would give 1.
            _arFitter.aspectRatio = image.width / (float)image.height;
            _arFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;

            _printPreviewImage.texture = image;
        }

        /// <summary>
        /// Replaces any earlier print callback. Passing null leaves the button with no click
        /// action.
        /// </summary>
        public void SetPrintButtonClickedCallback(UnityAction callback)
        {
            _printButton.onClick.RemoveAllListeners();

            if (callback != null)
            {
                _printButton.onClick.AddListener(callback);
            }
        }

        /// <summary>
        /// The object is activated before animating, because the popup may have been turned off
        /// after the last close.
        /// </summary>
        public void Show()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            _animator.AnimateUp();
        }

        /// <summary>
        /// This does not deactivate the object itself. Closing is reported only when the down
        /// animation calls back.
        /// </summary>
        public void Hide()
        {
            _animator.AnimateDown(this.AnimateDownCompleteCallback);
        }

        private void Awake()
        {
            _animator = gameObject.AddComponent<PopupAnimationController>();
        }

        private void PrintableLevel_1_ToggleValueChangedHandler(bool value)
        {
            // The handler only acts when this toggle turns on while the view is active and
            // difficulty selection is showing. That filters out the off events from the other
            // toggles and any resets made while the popup is hidden.
            if (gameObject.activeInHierarchy && this.IsDifficultySelectionVisible && value)
            {
                this.SelectedPrintableDifficulty = 0;
                _commandDispatcher.Dispatch<PrintableSelectedDifficultyChangedCommand>(new PrintableSelectedDifficultyChangedCommand());
            }
        }

        private void PrintableLevel_2_ToggleValueChangedHandler(bool value)
        {
            if (gameObject.activeInHierarchy && this.IsDifficultySelectionVisible && value)
            {
                this.SelectedPrintableDifficulty = 1;
                _commandDispatcher.Dispatch<PrintableSelectedDifficultyChangedCommand>(new PrintableSelectedDifficultyChangedCommand());
            }
        }

        private void PrintableLevel_3_ToggleValueChangedHandler(bool value)
        {
            if (gameObject.activeInHierarchy && this.IsDifficultySelectionVisible && value)
            {
                this.SelectedPrintableDifficulty = 2;
                _commandDispatcher.Dispatch<PrintableSelectedDifficultyChangedCommand>(new PrintableSelectedDifficultyChangedCommand());
            }
        }

        /// <summary>
        /// Deletes the children of the multi-activity container, walking from the last index down.
        /// The single-activity container is left as it is.
        /// </summary>
        public void ClearContent()
        {
            int numChildren = _multiActivityContent.transform.childCount;

            for (int i = numChildren - 1; i >= 0; i--)
            {
                GameObject child = _multiActivityContent.transform.GetChild(i).gameObject;
                Object.Destroy(child);
            }
        }

        /// <summary>
        /// This does the same texture release as the start of SetPreviewImage, without assigning a
        /// new image.
        /// </summary>
        public void ClearPrintPreview()
        {
            if (_printPreviewImage.texture != null)
            {
                Texture t = _printPreviewImage.texture;
                _printPreviewImage.texture = null;
                Object.Destroy(t);
            }
        }

        /// <summary>
        /// This runs once the down animation finishes, so listeners learn of the close only after
        /// the popup has left the screen.
        /// </summary>
        private void AnimateDownCompleteCallback()
        {
            _commandDispatcher.Dispatch<PrintablesPopupClosedCommand>(new PrintablesPopupClosedCommand());
        }

        /// <summary>
        /// These explicit interface members forward to the MonoBehaviour coroutine methods, so code
        /// holding ILearningPathView can run coroutines on this object.
        /// </summary>
        Coroutine ILearningPathView.StartCoroutine(System.Collections.IEnumerator co)
        {
            return this.StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(System.Collections.IEnumerator co)
        {
            this.StopCoroutine(co);
        }
    }
}
