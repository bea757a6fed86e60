using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.OfflineExperience.Buttons
{
    /// <summary>
    /// Represents offline experience button.
    /// </summary>
    public class OfflineExperienceButton : Button, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        // Used to determine if player is clicking or dragging and to start hold coroutine
        private bool m_pointerDown = false;
        private Coroutine m_holdCoroutine;
        // Used to determine if clicks should be registered as clicks
        private bool m_canClick;
        // Scroll rect used to scroll parents if such exist
        private ScrollRect m_parentScrollRect;
        // Hold duration required to trigger hold
        private readonly float HOLD_THRESHOLD = 0.5f;

        // Button's info
        public OfflineExperienceInfoJson.ButtonInfo m_info = new OfflineExperienceInfoJson.ButtonInfo();

        /// <summary>
        /// Called when button is pressed.
        /// </summary>
        public Action m_onClick;
        /// <summary>
        /// Called when pointer exits the button.
        /// </summary>
        public Action m_onExit;
        /// <summary>
        /// Called when pointer enters the button.
        /// </summary>
        public Action m_onEnter;
        /// <summary>
        /// Called when button is held.
        /// </summary>
        public Action m_onHold;
        /// <summary>
        /// Determines if embedded or remote rollover audio should be played.
        /// </summary>
        public bool m_embeddedROAudio;

        #region Begin Drag (Button)
        /// <summary>
        /// Called on drag begin.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Stop player from clicking without double clicking after scrolling
            m_canClick = false;
            m_pointerDown = false;
            // Scroll the parent scroll rect
            if (m_parentScrollRect != null)
            {
                // Forwarding the drag lets a swipe that starts on the button still scroll the
                // containing list.
                m_parentScrollRect.OnBeginDrag(eventData);
            }
        }
        #endregion

        #region Drag (Button)
        /// <summary>
        /// Called on drag.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public void OnDrag(PointerEventData eventData)
        {
            // Scroll the parent scroll rect
            if (m_parentScrollRect != null)
            {
                // With no ScrollRect parent found in Start, drags are ignored apart from blocking
                // the click.
                m_parentScrollRect.OnDrag(eventData);
            }
        }
        #endregion

        #region End Drag (Button)
        /// <summary>
        /// Called on drag end.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public void OnEndDrag(PointerEventData eventData)
        {
            // End scroll rect drag
            if (m_parentScrollRect != null)
            {
                m_parentScrollRect.OnEndDrag(eventData);
            }
        }
        #endregion

        #region Pointer Click (Button)
        /// <summary>
        /// Called when pointer clicks the button.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public override void OnPointerClick(PointerEventData eventData)
        {
            // False after a drag began or after the hold threshold passed, so only short, still
            // taps count as clicks.
            if (m_canClick)
            {
                // Tracking and the callback run before the base Button onClick listeners.
                OnClick();
                base.OnPointerClick(eventData);
            }
        }
        #endregion

        #region Pointer Down (Button)
        /// <summary>
        /// Called when pointer is clicking down.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            // Each press resets click permission and starts a new hold timer, stopping the earlier
            // one.
            m_canClick = true;
            m_pointerDown = true;
            // Start hold detection
            if (m_holdCoroutine != null) StopCoroutine(m_holdCoroutine);
            m_holdCoroutine = StartCoroutine(OnHoldCoroutine());
            base.OnPointerDown(eventData);
        }
        #endregion

        #region Pointer Up (Button)
        /// <summary>
        /// Called when pointer stops clicking.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            // Releasing before the threshold stops OnHold from firing, but the pending timer still
            // clears m_canClick when it ends.
            m_pointerDown = false;
            base.OnPointerUp(eventData);
        }
        #endregion

        #region Pointer Enter (Button)
        /// <summary>
        /// Called when pointer enters button's collider.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            OnEnter();
            base.OnPointerEnter(eventData);
        }
        #endregion

        #region Pointer Exit (Button)
        /// <summary>
        /// Called when pointer exits button's collider.
        /// </summary>
        /// <param name="eventData">Pointer event data.</param>
        public override void OnPointerExit(PointerEventData eventData)
        {
            OnExit();
            base.OnPointerExit(eventData);
        }
        #endregion

        #region Hold Coroutine (Button)
        /// <summary>
        /// Handles hold detection.
        /// </summary>
        /// <returns>Enumerator.</returns>
        private IEnumerator OnHoldCoroutine()
        {
            // Example: HOLD_THRESHOLD of 0.5 means a press still down after half a second is
            // treated as a hold.
            yield return new WaitForSeconds(HOLD_THRESHOLD);
            // No longer a click, but a hold
            m_canClick = false;
            // A new press within the wait stops this timer and starts its own.
            if (m_pointerDown)
            {
                OnHold();
            }
        }
        #endregion

        #region Mono Virtual Functions
        /// <summary>
        /// Called on start.
        /// </summary>
        protected virtual void Start()
        {
            // Searched once at start. A button moved under a different ScrollRect later keeps the
            // old reference.
            m_parentScrollRect = GetComponentInParent<ScrollRect>();
        }
        #endregion

        #region Virtuals

        // Holds button key
        public virtual string ButtonKey
        {
            // An empty key by default. Subclasses override it.
            get { return string.Empty; }
        }

        #endregion

        #region Helpers
        // TRIGGERS
        // Called on button click
        private void OnClick()
        {
            Track();
            if (m_onClick != null)
            {
                m_onClick.Invoke();
            }
        }

        // Called when button is held
        private void OnHold()
        {
            // Holding, not hovering, plays the rollover sound.
            PlayROAudio();
            if (m_onHold != null)
            {
                m_onHold.Invoke();
            }
        }

        // Called wheb pointer enters button collider
        private void OnEnter()
        {
            if (m_onEnter != null)
            {
                m_onEnter.Invoke();
            }
        }

        // Called when pointer exits button collider
        private void OnExit()
        {
            if (m_onExit != null)
            {
                m_onExit.Invoke();
            }
        }

        // ANALYTICS
        protected virtual void Track()
        {
            // An empty analytics key sends no click event.
            if (!string.IsNullOrEmpty(m_info.m_analyticsClick))
            {
                Debug.Log("Sending link click analytics event : " + m_info.m_analyticsClick);
                AnalyticsReceiver.instance.LogClickEvent(m_info.m_analyticsClick);
            }
        }

        // SOUNDS
        // Plays Rollover Audio
        private void PlayROAudio()
        {
            if (!string.IsNullOrEmpty(m_info.m_roSound))
            {
                // Check if embedded
                if (m_embeddedROAudio)
                {
                    SoundConfigParamObject soundConfig = new SoundConfigParamObject();
                    soundConfig.m_pathToClip = m_info.m_roSound;
                    soundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                    UnityAudioPlayerController.instance.PlaySound(soundConfig);
                }
                else
                {
                    // Non-empty is checked above, so index 0 always exists. This makes sure
                    // exactly one slash separates "/artwork" from the path.
                    if (m_info.m_roSound[0] != '/')
                    {
                        // Writes the slash back into m_info, so later holds skip this prefixing
                        // step.
                        m_info.m_roSound = "/" + m_info.m_roSound;
                    }
                    string path = "";
                    path = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url") + "/artwork" + m_info.m_roSound;
                    SoundConfigParamObject soundConfig = new SoundConfigParamObject();
                    soundConfig.m_pathToClip = path;
                    // The id comes from the string hash of the full URL, so repeated holds on the
                    // same sound reuse one id.
                    soundConfig.m_uniqueId = path.GetHashCode().ToString();
                    soundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                    UnityAudioPlayerController.instance.PlaySound(soundConfig);
                }
            }
        }
        #endregion
    }
}
