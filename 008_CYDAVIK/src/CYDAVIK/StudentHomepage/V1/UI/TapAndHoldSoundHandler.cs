/*
 * Separates a plain press from a long press on a homepage button, and plays that button's audio on
 * a long press. OnPointerDown records the touch position and starts a coroutine that waits
 * timeToHover seconds. If the pointer has not moved past the swipe distance horizontally by then,
 * IsTapAndHold becomes true and the sound at audioUrl plays through the audio service. Pointer up
 * or click stops the coroutine early. StudentHomepageController sets audioUrl through Populate and
 * reads IsTapAndHold in its click listeners.
 */
namespace CYDAVIK.StudentHomepage.V1.UI
{
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.StudentHomepage.V1.Interfaces;
    using CYDAVIK.WebServices.V1;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Tap and hold sound handler.
    /// </summary>
    public class TapAndHoldSoundHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ITapAndHoldSoundHandler
    {
        [Inject]
        private IStudentHomepageAudioService _audioService;

        /// <summary>
        /// On button tap and hold.
        /// </summary>
        /// <value>The on button tap and hold.</value>
        public Action OnButtonTapAndHold { get; set; }

        public const float SWIPE_DETECTION_LENGTH = 1f;
        public bool IsTapAndHold { get { return isTapAndHold; } }

        private bool isTapAndHold;
        private Vector2 touchPosition;
        private Coroutine coroutine;

        /// <summary>
        /// Passing null clears the sound, so a later hold reaches the else branch in PlayAudio,
        /// which resets IsTapAndHold.
        /// </summary>
        public void Populate(string audioUrl, float timeToHover = 0.3f)
        {
            this.audioUrl = audioUrl;
            this.timeToHover = timeToHover;
        }

        private string audioUrl;
        private float timeToHover;

        #region IPointerDownHandler implementation

        /// <summary>
        /// Raises the pointer down event.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            isTapAndHold = false;
            touchPosition = eventData.position;
            // Each pointer down starts a new coroutine and keeps only the latest handle, which
            // pointer up and click then stop.
            coroutine = StartCoroutine(CoTapAndHold());
        }

        #region IPointerUpHandler implementation

        /// <summary>
        /// Raises the pointer up event.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        #endregion

        /// <summary>
        /// Raises the pointer click event.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            //if tapping fast and moving, it's swiping
            if(Mathf.Abs(Input.mousePosition.x - touchPosition.x) > Constants.Homepage.GetSwipeDetectionLength())   
            {
                isTapAndHold = false;
                return;
            }
            
            isTapAndHold = false;
        }

        #endregion

        protected IEnumerator CoTapAndHold()
        {
            isTapAndHold = false;
            float time = 0f;
            // Input.mousePosition is polled once per frame; only horizontal movement past the
            // swipe length cancels the hold, so vertical drift does not.
            while (time < timeToHover)
            {
                if(Mathf.Abs(Input.mousePosition.x-touchPosition.x) > GetSwipeDetectionLength())
                {
                    isTapAndHold = false;
                    yield break;
                }

                time += Time.deltaTime;
                yield return null;
            }

            // Reached only after timeToHover seconds with no horizontal swipe and no stop from
            // pointer up or click.
            isTapAndHold = true;

            PlayAudio();
        }

        private float GetSwipeDetectionLength()
        {
            // Converts SWIPE_DETECTION_LENGTH from centimetres to pixels. Screen.dpi is pixels per
            // inch and an inch is 2.54 cm, so at 254 dpi the 1 cm threshold is 100 pixels.
            return SWIPE_DETECTION_LENGTH * Screen.dpi / 2.54f;
        }

        private void PlayAudio()
        {
            Debug.Log("_audioService = " + _audioService);
            Debug.Log("WebServicesWrapper.instance = " + WebServicesWrapper.instance);
            if (!string.IsNullOrEmpty(audioUrl))
            {
                // audioUrl is a relative path; it is appended to the domain stored under
                // cdn_content_root_url.
                _audioService.PlaySoundByPath(WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + audioUrl);
            }
            else
            {
                // With no URL nothing plays, so the press is not treated as a long press and the
                // button's click listener can still navigate.
                isTapAndHold = false;
            }
        }
    }
}
