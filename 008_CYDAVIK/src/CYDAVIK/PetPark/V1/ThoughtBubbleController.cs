/*
 * Drives a thought-bubble popup. Show stores the interaction type, audio path and tap callback,
 * then asks the injected image service for the icon. Only a successful load fades the bubble in,
 * starts a looping pulse on the icon and marks the bubble open. A tap hides the bubble and passes
 * the stored interaction type to the callback, while a hold plays the stored audio if a path was
 * given. View setup adds the pointer handler to the bubble button, and destroy kills any running
 * fade and removes the handler along with its event hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces;

using DG.Tweening;

namespace CYDAVIK.PetPark.V1
{
    public class ThoughtBubbleController : ViewController<IThoughtBubbleView>, IThoughtBubbleController
    {
        // External dependices
        [Inject] protected IPetParkImageService _imageService = null;
        [Inject] protected IPetParkAudioService _audioService = null;
        [Inject] protected IPetParkConstants _constants = null;

        // Callback
        private ThoughtBubbleClickedEventHandler pressedCallBack;

        // Activity specific specifics
        private string _interactionType;
        /// <summary>
        /// May be null or empty, in which case a hold plays nothing.
        /// </summary>
        private string _audioPath;

        // Pointer event
        private PointerEventHandler _pointerHandler;

        // State
        public bool IsOpen { get; private set; }

        // Setup View and associated components
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            Setup();
        }

        // Safely Cleanup
        public override void OnViewDestroy()
        {
            CleanUp();
        }

        // Interface implementaion
        public void Show(string imagePath, string interactionType, string audioPath, ThoughtBubbleClickedEventHandler callBack)
        {
            _interactionType = interactionType;
            _audioPath = audioPath;

            // Each Show replaces the callback, so only the latest caller is told about a tap.
            pressedCallBack = callBack;

            // A failed load only writes a log, so the bubble stays hidden and IsOpen keeps its
            // previous value.
            DownloadIcon(imagePath);
        }

        // Interface implementation
        public void Hide()
        {
            // Kill fading effect if it is currently active
            View.CanvasGroup.DOKill();

            // Hide bubble
            View.CanvasGroup.DOFade(0, 0.5f).OnComplete(OnHideComplete);

            // Stop Iconic Pulse
            IconPulseStop();

            _interactionType = string.Empty;

            IsOpen = false;
        }

        /// <summary>
        /// Runs only when the hide fade finishes. The DOKill in IconDownloadSuccess stops that
        /// tween without completing it, so a bubble reopened mid-fade is not switched off
        /// afterwards.
        /// </summary>
        private void OnHideComplete()
        {
            View.GameObject.SetActive(false);
        }

        // Sets the displayed icon
        protected void SetIcon(Texture2D texture)
        {
            Rect rec = new Rect(0, 0, texture.width, texture.height);
            Vector2 v2 = new Vector2(0f, 0f);
            // A pivot of (0,0) puts the sprite's origin at the bottom-left corner of the full
            // texture.
            Sprite spriteToUse = Sprite.Create(texture, rec, v2);
            
            View.Icon.sprite = spriteToUse;
        }

        // Load icon
        private void DownloadIcon(string path)
        {
            _imageService.LoadTexture(path, View.GameObject, IconDownloadSuccess, IconDownloadFailure);
        }

        // Do Stuff with Donwload
        private void IconDownloadSuccess(Texture2D texture)
        {
            // Show Texture
            SetIcon(texture);

            // Show the Bubble
            View.GameObject.SetActive(true);
            // Killing the current tween first keeps a pending hide fade from competing with this
            // fade-in.
            View.CanvasGroup.DOKill();
            View.CanvasGroup.DOFade(1, _constants.UI_FADE_TIME);
            
            // Iconic Pulse
            IconPulseStart();

            // IsOpen becomes true only here, after the icon arrives, not when Show is called.
            IsOpen = true;
        }

        private void IconDownloadFailure(string path)
        {
            Debug.Log("Thought Bubble Image Failure " + path);
        }

        // Pointer Event Callbacks
        protected void ButtonBubblePressed()
        {
            // Cached because Hide clears _interactionType before the callback runs.
            string cachedInteractionType = _interactionType;
            Hide();
            if (pressedCallBack != null)
            {
                pressedCallBack.Invoke(cachedInteractionType);
            }
        }

        protected void ButtonBubbleHold()
        {

            // Need to check if audio is null.  If it is, that is ok.
            if( !string.IsNullOrEmpty(_audioPath))
            {
                _audioService.PlaySoundByPath(_audioPath);
            }

       
        }

        // Setup
        protected void Setup()
        {
            SetupComponents();
            SetupComponentsButtons();
            // The bubble starts fully transparent until an icon load fades it in.
            View.CanvasGroup.alpha = 0;
        }

        // Setup Ui State
        protected void SetupComponents()
        {
        }

        // Clean up
        protected void CleanUp()
        {
            View.CanvasGroup.DOKill();
            CleanUpButtons();
        }

        // Setup event
        protected void SetupComponentsButtons()
        {
			// The handler is added at runtime, which is why CleanUpButtons destroys the component
			// rather than just unhooking it.
			_pointerHandler = View.ButtonBubble.gameObject.AddComponent<PointerEventHandler>();
			_pointerHandler.OnTapAction += ButtonBubblePressed;
			_pointerHandler.OnHoldAction += ButtonBubbleHold;
        }

        // Cleanup event
        protected void CleanUpButtons()
        {
            if (_pointerHandler != null)
            {
				_pointerHandler.OnTapAction -= ButtonBubblePressed;
				_pointerHandler.OnHoldAction -= ButtonBubbleHold;

                Object.Destroy(_pointerHandler);
                _pointerHandler = null;
            }
        }

        // Animations
        private void IconPulseStart()
        {
            Transform t = View.Icon.transform;
            // After a one second delay, scales to 1.1 over one second and back, repeating forever
            // (-1 loops, yoyo).
            t.DOScale(1.1f, 1f).SetLoops(-1, LoopType.Yoyo).SetDelay(1f);
        }

        private void IconPulseStop()
        {
            Transform t = View.Icon.transform;
            // DOKill(true) completes the pulse before killing it, and the scale is then reset so
            // the next pulse starts from normal size.
            t.DOKill(true);
            t.localScale = Vector3.one;
        }

    }
}
