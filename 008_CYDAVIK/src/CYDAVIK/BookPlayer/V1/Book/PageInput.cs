/*
 * Turns pointer input over the open book into page flips and page animation playback. The drag
 * handlers ask the PageFlipAnimator to start a flip on the side that was pressed. They feed it a
 * 0–1 progress while the pointer moves, then finish or cancel the flip on release; taps and
 * outer-margin clicks start and finish a flip in one step. Before a forward flip, the audio slider
 * position is compared with how much of the current audio has downloaded; audio is paused for the
 * gesture and restarted in most cases where no flip begins. m_changing and m_validDrag are shared
 * by all handlers to keep flips from overlapping, and Update runs a press timer that plays hover
 * animations after a long press.
 */
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Book
{
    /// <summary>
    /// SetAudioPlayer, SetUI and SetPageFlipAnimator must be called before pointer events arrive,
    /// because the handlers dereference all three references.
    /// </summary>
    public class PageInput : MonoBehaviour
    {
        public GameObject m_PageLeft;
        public GameObject m_PageRight;
        /// <summary>
        /// Its RectTransform is the coordinate space for every pointer position here: a local x
        /// above zero is treated as the right page, and its width scales drag distance into
        /// progress.
        /// </summary>
        public GameObject m_InputGrabber;

        /// <summary>
        /// Touch areas of the two pages; SetLowEnd resizes both.
        /// </summary>
        [SerializeField]
        private GameObject m_PageInputRight;
        [SerializeField]
        private GameObject m_PageInputLeft;

        /// <summary>
        /// Cleared when a flip begins and set again after it ends, so the release that ends a flip
        /// does not also fire a click animation in OnAnimationClicked.
        /// </summary>
        private bool m_canPlayAnimation = true;
        /// <summary>
        /// Pointer position at gesture start, in m_InputGrabber local space; its sign chooses the
        /// page side.
        /// </summary>
        private Vector2 m_beginDragPosition;
        /// <summary>
        /// Flip progress from 0 (page not turned) to 1 (fully turned), last written by Drag,
        /// EndDrag or HandleQuickSwipe and also read by OnAnimationClicked.
        /// </summary>
        private float m_progress;
        /// <summary>
        /// True only after BeginDrag got the animator to start a flip; Drag and EndDrag ignore the
        /// gesture otherwise.
        /// </summary>
        private bool m_validDrag;
        /// <summary>
        /// True while a page change is animating; it blocks taps, margin clicks and drag-started
        /// flips until the animator's completion callback clears it.
        /// </summary>
        private bool m_changing;
        private bool m_dragging;

        private BookplayerAudioPlayer m_audioPlayer;
        private PageFlipAnimator m_pageFlipAnimator;
        private UIMainManager m_mainUI;
        /// <summary>
        /// Audio slider value sampled at gesture start, compared with the download progress of the
        /// current audio.
        /// </summary>
        private float m_value;

        /// <summary>
        /// Gesture start and end in seconds since level load; EndDrag treats a difference under
        /// 0.05 s as a quick swipe.
        /// </summary>
        private float m_beginTime;
        private float m_endTime;

        /// <summary>
        /// Long-press timer and flag, advanced in Update and reset by EndDrag and
        /// OnAnimationClicked.
        /// </summary>
        private float m_timePressed;
        private bool m_pressed;

        /// <summary>
        /// Whether audio was playing at the last pointer down, so a click that paused audio does
        /// not also start an animation.
        /// </summary>
        private bool playingOnPointerDown;
        /// <summary>
        /// Hover animations found under the pointer at press time, waiting for the long-press delay
        /// in Update.
        /// </summary>
        private List<BookAnimation> m_playList = new List<BookAnimation>();

        public bool Changing
        {
            get
            {
                return m_changing;
            }
            set
            {
                m_changing = value;
            }
        }

        public void SetAudioPlayer(BookplayerAudioPlayer p_audioPlayer)
        {
            m_audioPlayer = p_audioPlayer;
        }

        public void SetUI(UIMainManager p_ui)
        {
            m_mainUI = p_ui;
        }

        public void SetPageFlipAnimator(PageFlipAnimator p_pageFlipAnimator)
        {
            m_pageFlipAnimator = p_pageFlipAnimator;
        }

        /// <summary>
        /// Gives both page input areas a fixed 1000 x 520 size centred on their anchors.
        /// </summary>
        public void SetLowEnd()
        {
            RectTransform leftInput = m_PageInputLeft.transform as RectTransform;
            RectTransform rightInput = m_PageInputRight.transform as RectTransform;

            leftInput.sizeDelta = new Vector2(1000, 520);
            rightInput.sizeDelta = new Vector2(1000, 520);

            leftInput.anchoredPosition = Vector2.zero;
            rightInput.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Starts a flip on the pressed side, or leaves m_validDrag false so the rest of the
        /// gesture is ignored.
        /// </summary>
        public void BeginDrag(BaseEventData bed)
        {
            if (!BookPlayer.PageFlipEnabled)
            {
                return;
            }

            // The page container's Mask and Image are switched on before any early return, so they
            // are on for every drag while flipping is enabled.
            m_pageFlipAnimator.m_pageContainer.GetComponent<Mask>().enabled = true;
            m_pageFlipAnimator.m_pageContainer.GetComponent<Image>().enabled = true;

            m_beginTime = Time.timeSinceLevelLoad;
            PointerEventData data = bed as PointerEventData;

            m_dragging = true;
            // m_dragging is already set, but pointers with an id above zero (extra touches) go no
            // further.
            if (data.pointerId > 0)
                return;

            if (m_pageFlipAnimator.m_isFlipping)
            {
                m_validDrag = false;
                return;
            }

            RectTransform rectTransform = m_InputGrabber.GetComponent<RectTransform>();

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, data.position, data.pressEventCamera, out localPoint);
            m_beginDragPosition = localPoint;

            // Reset first so that only a flip actually started below makes the drag valid.
            m_validDrag = false;

            // Nothing starts while a page change is animating or without an audio player.
            if (!m_changing && m_audioPlayer != null)
            {
                m_mainUI.m_footer.SetButtonsEnable(false);
                m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider>().value;

                bool wasPlaying = m_audioPlayer.isPlaying;
                m_audioPlayer.Pause(callbackNotifier: false);
                // Pressed on the right page: a forward flip.
                if (m_beginDragPosition.x > 0)
                {
                    // A forward flip is allowed when the slider is at least 0.1 behind the
                    // downloaded fraction, or the download is complete. With 0.5 downloaded, a
                    // slider at 0.35 passes (0.35 <= 0.4) but one at 0.45 does not.
                    if ((m_audioPlayer != null && m_audioPlayer.CurrentAudioInfo != null && m_value <= m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f) || (m_audioPlayer.CurrentAudioInfo != null && m_audioPlayer.CurrentAudioInfo.DownloadedProgress >= 1))
                    {
                        // When OnPageRightClick returns true, the drag becomes valid and Drag and
                        // EndDrag drive that flip; otherwise audio restarts only if it had been
                        // playing.
                        if (m_pageFlipAnimator.OnPageRightClick())
                        {
                            m_validDrag = true;
                            m_canPlayAnimation = false;
                        }
                        else if (wasPlaying)
                        {
                            m_audioPlayer.Play();
                        }
                    }
                    else
                    {
                        // Too little audio downloaded: no flip, and Play is called whether or not
                        // audio was playing before.
                        m_audioPlayer.Play();
                    }
                }
                else
                {
                    // Backward flips skip the download check.
                    if (m_pageFlipAnimator.OnPageLeftClick())
                    {
                        m_validDrag = true;
                        m_canPlayAnimation = false;
                    }
                    else if (wasPlaying)
                    {
                        m_audioPlayer.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Maps horizontal pointer travel since BeginDrag to flip progress and passes it to the
        /// animator.
        /// </summary>
        public void Drag(BaseEventData bed)
        {
            if (!BookPlayer.PageFlipEnabled)
            {
                return;
            }

            PointerEventData data = bed as PointerEventData;
            if (!m_validDrag || data.pointerId > 0 || m_pageFlipAnimator.m_isFlipping)
                return;

            RectTransform rectTransform = m_InputGrabber.GetComponent<RectTransform>();

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, data.position, data.pressEventCamera, out localPoint);
            // Example with a 1000-wide grabber: a start at x 300 and a pointer now at -100 give
            // -0.4, negated to 0.4 for a right-side start, doubled to 0.8. Half the grabber width
            // therefore turns a page fully, and a drag in the wrong direction clamps to 0.
            m_progress = (localPoint - m_beginDragPosition).x / rectTransform.sizeDelta.x;
            if (m_beginDragPosition.x > 0)
                m_progress *= -1;
            m_progress *= 2;
            m_progress = Mathf.Clamp01(m_progress);
            m_pageFlipAnimator.UpdateProgress(m_progress);
        }

        /// <summary>
        /// Calls EndDrag with a synthetic event whose pointerId is 1. That call re-enables footer
        /// buttons, clears m_dragging and records the end time, then returns before finishing or
        /// cancelling any flip.
        /// </summary>
        public void EndDrag()
        {
            if (!BookPlayer.PageFlipEnabled)
            {
                return;
            }

            PointerEventData ped = new PointerEventData(null);
            ped.pointerId = 1;
            EndDrag(ped);
        }

        /// <summary>
        /// A tap flips in one step, but only from the cover (right side at flip 0) or back from the
        /// last spread (left side).
        /// </summary>
        public void OnTap(BaseEventData bed)
        {
            // Passed to FinishPageChange: 1 when drag flipping is disabled, otherwise 0.
            float progress = 0;
            if (!BookPlayer.PageFlipEnabled)
            {
                progress = 1;
            }


            PointerEventData data = bed as PointerEventData;
            RectTransform rectTransform = m_InputGrabber.GetComponent<RectTransform>();

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, data.position, data.pressEventCamera, out localPoint);

            // Ignored when a valid drag exists, the pointer was dragged, or a change is animating,
            // so a drag's release is not also read as a tap.
            if (!m_validDrag && !data.dragging && !m_changing)
            {
                m_beginDragPosition = localPoint;
                // Right Side
                if (m_beginDragPosition.x > 0 && m_pageFlipAnimator.CurrentFlip == 0)
                {
                    m_mainUI.m_footer.SetButtonsEnable(false);
                    m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider>().value;

                    bool wasPlaying = m_audioPlayer.isPlaying;
                    m_audioPlayer.Pause(callbackNotifier: false);
                    if ((m_audioPlayer != null && m_audioPlayer.CurrentAudioInfo != null && m_value <= m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f) || (m_audioPlayer.CurrentAudioInfo != null && m_audioPlayer.CurrentAudioInfo.DownloadedProgress >= 1))
                    {

                        if (m_pageFlipAnimator.OnPageRightClick())
                        {
                            Debug.Log("OnTap (OnPageRightClick)");
                            m_canPlayAnimation = false;
                            m_changing = true;
                            // Completion callback restores the flags and footer buttons that were
                            // blocked for the flip.
                            m_pageFlipAnimator.FinishPageChange(progress, () =>
                            {
                                m_changing = false;
                                m_canPlayAnimation = true;
                                m_mainUI.m_footer.SetButtonsEnable(true);
                            });
                        }
                        else
                        {
                            m_mainUI.m_footer.SetButtonsEnable(true);
                            if (wasPlaying)
                                m_audioPlayer.Play();
                        }
                    }
                    else
                    {
                        m_mainUI.m_footer.SetButtonsEnable(true);
                        if (wasPlaying)
                            m_audioPlayer.Play();
                    }
                }
                // Left Side
                else if (m_pageFlipAnimator.CurrentFlip == m_pageFlipAnimator.m_bookData.Pages.Length / 2 && m_beginDragPosition.x < 25)
                {
                    m_mainUI.m_footer.SetButtonsEnable(false);
                    m_beginDragPosition = localPoint;
                    m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider>().value;

                    bool wasPlaying = m_audioPlayer.isPlaying;
                    m_audioPlayer.Pause(callbackNotifier: false);

                    if (m_pageFlipAnimator.OnPageLeftClick())
                    {
                        Debug.Log("OnTap (OnPageLeftClick)");
                        m_canPlayAnimation = false;
                        m_changing = true;
                        m_pageFlipAnimator.FinishPageChange(progress, () =>
                        {
                            m_changing = false;
                            m_canPlayAnimation = true;
                            m_mainUI.m_footer.SetButtonsEnable(true);
                        });
                    }
                    else
                    {
                        m_mainUI.m_footer.SetButtonsEnable(true);
                        if (wasPlaying)
                            m_audioPlayer.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Unity calls this with true when the application gains focus; in that case drag state is
        /// dropped and the footer buttons are re-enabled.
        /// </summary>
        private void OnApplicationFocus(bool p_inBackground)
        {
            if (p_inBackground)
            {
                m_dragging = false;
                m_validDrag = false;
                EndDrag();
            }
        }

        /// <summary>
        /// Settles the flip a valid drag started: quick swipes are replayed as full flips, slow
        /// drags cancel under 0.3 progress and finish otherwise.
        /// </summary>
        public void EndDrag(BaseEventData bed)
        {
            PointerEventData data = bed as PointerEventData;
            // These run before the early return, so every release restores the footer buttons and
            // clears m_dragging.
            m_mainUI.m_footer.SetButtonsEnable(true);
            m_dragging = false;

            m_endTime = Time.timeSinceLevelLoad;
            if (!m_validDrag || data.pointerId > 0 || m_pageFlipAnimator.m_isFlipping)
                return;

            m_changing = true;
            // m_canPlayAnimation comes back 0.1 s after a valid release, so the same release
            // cannot trigger an animation click.
            Invoke("EnablePlayAnimation", 0.1f);
            RectTransform rectTransform = m_InputGrabber.GetComponent<RectTransform>();

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, data.position, data.pressEventCamera, out localPoint);

            // Under 0.05 s is a quick swipe; ending left of the start means forward. The
            // m_progress computed here is replaced inside HandleQuickSwipe.
            if (m_endTime - m_beginTime < 0.05f && !m_pageFlipAnimator.m_isCoverFlip)
            {
                m_progress = (localPoint - m_beginDragPosition).x / rectTransform.sizeDelta.x;
                if (m_beginDragPosition.x > localPoint.x)
                {
                    HandleQuickSwipe(true);
                    return;
                }
                else
                {
                    HandleQuickSwipe(false);
                    return;
                }
            }

            // For a cover flip, progress is not recomputed and keeps the last value from Drag; the
            // check below never cancels it.
            if (!m_pageFlipAnimator.m_isCoverFlip)
            {
                m_progress = (localPoint - m_beginDragPosition).x / rectTransform.sizeDelta.x;
                if (m_beginDragPosition.x > 0)
                    m_progress *= -1;
                m_progress *= 2;
                m_progress = Mathf.Clamp01(m_progress);
            }


            // Example: a release at 0.25 springs the page back, one at 0.3 or more completes it.
            if (m_progress < 0.3f && !m_pageFlipAnimator.m_isCoverFlip)
            {
                m_pageFlipAnimator.CancelPageChange(m_progress, () =>
                {
                    m_changing = false;
                    m_validDrag = false;
                });
            }
            else
            {
                m_pageFlipAnimator.FinishPageChange(m_progress, () =>
                {
                    m_changing = false;
                    m_validDrag = false;
                });
            }

            // Hover animations still playing are stopped once a drag is released.
            foreach (var anim in m_audioPlayer.AnimationManager.AnimationList)
            {
                if (anim.JsonAnimation.playOnHover && anim.IsPlaying())
                {
                    anim.OnStop();
                }
            }

            // Ends any long press, so Update will not start queued hover animations after the
            // drag.
            m_pressed = false;
            m_timePressed = 0;
            m_playList.Clear();
        }

        /// <summary>
        /// Cancels the partial flip from 0.01, then in its callback starts a new flip in the
        /// swipe's direction and finishes it from 0.01, so a short flick still turns a whole page.
        /// </summary>
        private void HandleQuickSwipe(bool p_isFowardSwipe)
        {
            m_progress = 0.01f;
            if (p_isFowardSwipe)
            {
                m_pageFlipAnimator.CancelPageChange(m_progress, () =>
                {

                    m_pageFlipAnimator.OnPageRightClick();
                    m_pageFlipAnimator.FinishPageChange(m_progress, () =>
                    {
                        m_changing = false;
                        m_validDrag = false;
                    });
                });
            }
            else
            {
                m_pageFlipAnimator.CancelPageChange(m_progress, () =>
                {
                    m_pageFlipAnimator.OnPageLeftClick();
                    m_pageFlipAnimator.FinishPageChange(m_progress, () =>
                    {
                        m_changing = false;
                        m_validDrag = false;
                    });
                });
            }
        }

        public bool IsDragging()
        {
            return m_dragging;
        }

        /// <summary>
        /// Click in the left outer margin: one-step backward flip, refused during a flip, while the
        /// audio scrubber is being moved, or with no current audio.
        /// </summary>
        public void OnOutLeftPointerClick(BaseEventData bed)
        {
            PointerEventData data = bed as PointerEventData;
            if (data.pointerId > 0)
                return;

            if (m_pageFlipAnimator.m_isFlipping)
                return;
            if (m_mainUI.m_footer.m_audioSlider.m_changingScrubber)
                return;
            if (m_audioPlayer.CurrentAudioInfo == null)
                return;

            if (!m_changing && m_pageFlipAnimator.OnPageLeftClick())
            {
                m_changing = true;
                // Starts from progress 0, so the whole turn is animated.
                m_pageFlipAnimator.FinishPageChange(0, () =>
                {
                    m_changing = false;
                });
            }
        }

        /// <summary>
        /// Click in the right outer margin: one-step forward flip with the same guards as the left
        /// margin, plus the download check.
        /// </summary>
        public void OnOutRightPointerClick(BaseEventData bed)
        {
            PointerEventData data = bed as PointerEventData;
            if (data.pointerId > 0)
                return;

            if (m_pageFlipAnimator.m_isFlipping)
                return;
            if (m_mainUI.m_footer.m_audioSlider.m_changingScrubber)
                return;
            if (m_audioPlayer.CurrentAudioInfo == null)
                return;

            m_value = m_mainUI.m_footer.m_audioSlider.GetComponent<Slider>().value;
            // The inverse of the drag gate: a slider within 0.1 of the downloaded fraction blocks
            // the flip until the download completes.
            if (m_audioPlayer.CurrentAudioInfo != null && m_value >= m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f && m_audioPlayer.CurrentAudioInfo.DownloadedProgress < 1)
                return;

            if (!m_changing && m_pageFlipAnimator.OnPageRightClick())
            {
                m_changing = true;
                m_pageFlipAnimator.FinishPageChange(0, () =>
                {
                    m_changing = false;
                });
            }
        }

        private void EnablePlayAnimation()
        {
            m_canPlayAnimation = true;
        }

        /// <summary>
        /// On click, stops a playing hover animation or starts a click animation under the pointer,
        /// only while audio is not playing.
        /// </summary>
        public void OnAnimationClicked(BaseEventData bed)
        {
            PointerEventData data = bed as PointerEventData;
            m_pressed = false;
            m_timePressed = 0;
            m_playList.Clear();

            if (m_audioPlayer.AnimationManager.AnimationList.Count > 0 &&
                !m_audioPlayer.isPlaying)
            {
                List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

                EventSystem.current.RaycastAll(data, m_RaycastResultCache);
                for (int i = 0; i < m_RaycastResultCache.Count; i++)
                {
                    var anim = m_RaycastResultCache[i].gameObject.GetComponent<BookAnimation>();
                    // Only raycast hits on layer 6 that carry a BookAnimation are considered.
                    if (m_RaycastResultCache[i].gameObject.layer == 6 && anim != null)
                    {
                        if (anim.JsonAnimation.playOnHover && anim.IsPlaying())
                        {
                            anim.OnStop();
                        }
                        else if (anim.JsonAnimation.playOnClick && (m_canPlayAnimation || m_progress < 0.01f && !playingOnPointerDown))
                        {
                            anim.OnClick();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts the long-press timer and queues hover animations under the pointer that are not
        /// yet playing; Update starts them later.
        /// </summary>
        public void OnPointerDown(BaseEventData bed)
        {
            PointerEventData data = bed as PointerEventData;
            playingOnPointerDown = m_audioPlayer.isPlaying;
            m_pressed = true;
            m_pageFlipAnimator.m_stopAnims = false;
            if (m_audioPlayer.AnimationManager.AnimationList.Count > 0 && m_canPlayAnimation && !m_audioPlayer.isPlaying)
            {
                List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
                // The event position is overwritten with Input.mousePosition before raycasting.
                data.position = Input.mousePosition;
                EventSystem.current.RaycastAll(data, m_RaycastResultCache);
                for (int i = 0; i < m_RaycastResultCache.Count; i++)
                {
                    var anim = m_RaycastResultCache[i].gameObject.GetComponent<BookAnimation>();
                    if (m_RaycastResultCache[i].gameObject.layer == 6 && anim != null && anim.JsonAnimation.playOnHover && !anim.IsPlaying())
                    {
                        m_playList.Add(anim);
                    }
                }
            }
        }

        /// <summary>
        /// While pressed, starts the queued hover animations once the press passes 0.8 s, skipping
        /// each one while audio is changing. The queue is cleared after that, or earlier whenever
        /// the animator sets m_stopAnims.
        /// </summary>
        private void Update()
        {
            if (m_pressed)
            {
                m_timePressed += Time.deltaTime;
                if (m_pageFlipAnimator.m_stopAnims)
                {
                    m_playList.Clear();
                }
                if (m_timePressed > 0.8f)
                {
                    foreach (var anim in m_playList)
                    {
                        if (!m_audioPlayer.ChangingAudio)
                            anim.OnClick();
                    }
                    m_playList.Clear();
                }
            }
        }
    }
}
