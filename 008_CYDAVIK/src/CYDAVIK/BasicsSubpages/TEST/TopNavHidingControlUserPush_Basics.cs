/*
 * Hides and reveals a top navigation bar in step with a scroll view, driven by the scroll rect's
 * value-changed callback. Each callback measures how far the content moved since the last call and
 * pushes the bar up by the same amount, clamped between shown (0) and hidden (TOPNAV_HIDE_POS).
 * Scrolling back past a threshold, or pulling past the top, starts a per-frame coroutine that
 * slides the bar back down. The isAutoMoving flag keeps more than one such coroutine from being
 * started.
 */
using UnityEngine;
using System.Collections;

namespace CYDAVIK.BasicsSubpages.TEST
{
    public class TopNavHidingControlUserPush_Basics : MonoBehaviour {

        [SerializeField]
        RectTransform topNav;

        [SerializeField]
        RectTransform scrollViewContent;

        [SerializeField]
        RectTransform scrollViewport;

        [SerializeField]
        Animator topNavBackgroundAnimator;

        /// <summary>
        /// threshhold amount (in pixels) that, when passed, will move the viewport down to show the top nav again.
        /// </summary>
        [SerializeField]
        float autoMovingThreshold = 75;

        /// <summary>
        /// Distance the content has moved downward since it last moved upward; it is reset to 0 by
        /// any non-downward move.
        /// </summary>
        float threshholdPassed = 0;

        /// <summary>
        /// Starts at 1 rather than 0, so the first callback's delta is measured against 1.
        /// </summary>
        float previousY = 1;

        /// <summary>
        /// 164 is the height of the top nav bar
        /// </summary>
        const float TOPNAV_HIDE_POS = 164;

        const float MINIMUM_AUTO_SPEED = -6;

        const float MAXIMUM_AUTO_SPEED = -18;

        float deltaY = 0;

        float autoMoveDelta = 0;

        Vector2 m_resetVector = new Vector2(0, 0);

        bool isAutoMoving = false;

        bool isHeadingDown = false;

        /// <summary>
        /// Content y grows as the user scrolls further into the list, so a positive deltaY hides
        /// the bar and a negative one is heading back toward the top.
        /// </summary>
        public void OnScrollRectValueChange(Vector2 newValue)
        {
            float y = scrollViewContent.anchoredPosition.y;

            deltaY = y - previousY;
            previousY = y;

            isHeadingDown = deltaY < 0;

            // The background is shown once the content has moved more than 15 past the bar's
            // current offset.
            if ((y - topNav.anchoredPosition.y) > 15)
            {
                topNavBackgroundAnimator.SetBool("isVisible", true);
            }
            else
            {
                topNavBackgroundAnimator.SetBool("isVisible", false);
            }

            // While the content is still within the bar's height of the top, the bar tracks the
            // content one to one; at or above the top it slides fully back into view.
            if (scrollViewContent.anchoredPosition.y < TOPNAV_HIDE_POS)
            {
                if (scrollViewContent.anchoredPosition.y > 0)
                {
                    SetNewTopNavPos(deltaY);
                }
                else if (!isAutoMoving)
                {
                    autoMoveDelta = MINIMUM_AUTO_SPEED;
                    StartCoroutine(AutoMoveToGoal());
                }
                return;
            }


            // Only positive deltas get through the clamp, so this branch can hide the bar but
            // never reveal it.
            if (newValue.y < 1) 
            {
                SetNewTopNavPos(Mathf.Clamp(deltaY, 0, TOPNAV_HIDE_POS));
            }

            if (isHeadingDown)
            {
                threshholdPassed += -deltaY;
                if (threshholdPassed > autoMovingThreshold) {

                    // True while the viewport's lower edge has not yet reached the end of the
                    // content.
                    bool isNowAtbottom = (scrollViewport.rect.height + y) < scrollViewContent.rect.height;

                    if (isNowAtbottom && !isAutoMoving)
                    {
                        // The current scroll speed seeds the slide; the coroutine clamps it, so a
                        // delta of -30 becomes -18 per frame.
                        autoMoveDelta = deltaY;
                        StartCoroutine(AutoMoveToGoal());
                    }
                }
            }
            else
            {
                threshholdPassed = 0;
            }
            
        }

        public void SetScrollViewContent(RectTransform p_scrollViewContent, RectTransform p_viewPort)
        {
            scrollViewContent = p_scrollViewContent;
            scrollViewport = p_viewPort;
            // The zero vector has y below 1, so the bar is re-synced to the new content at once.
            OnScrollRectValueChange(m_resetVector);
        }

        void SetNewTopNavPos(float amount)
        { 
            Vector2 newPos = topNav.anchoredPosition;
            newPos.y += amount;
            // Example: the bar at 150 plus 30 gives 180, which clamps to 164, fully hidden.
            newPos.y = Mathf.Clamp(newPos.y, 0, TOPNAV_HIDE_POS);
            topNav.anchoredPosition = newPos;
        }
        
        IEnumerator AutoMoveToGoal()
        {
            isAutoMoving = true;

            while (isAutoMoving)
            {
                // Clamped to [-18, -6], so the bar always moves down by 6 to 18 per frame, and a
                // full slide from 164 takes 10 to 28 frames.
                autoMoveDelta = Mathf.Clamp(autoMoveDelta, MAXIMUM_AUTO_SPEED, MINIMUM_AUTO_SPEED);

                SetNewTopNavPos(autoMoveDelta);

                // Hitting either clamp edge ends the loop.
                if (topNav.anchoredPosition.y == 0 || topNav.anchoredPosition.y == TOPNAV_HIDE_POS)
                {
                    isAutoMoving = false;
                }

                yield return 0;
            }
        }
    }
}
