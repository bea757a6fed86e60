using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CYDAVIK.OfflineExperience.MyDownloads;
using DG.Tweening;
namespace CYDAVIK.OfflineExperience.MyDownloads
{
    /// <summary>
    /// Moves topNav with the scroll content, holding its y between 0 (fully shown) and
    /// TOPNAV_HIDE_POS (hidden).
    /// </summary>
    public class TopNavHidingControlUserPush : MonoBehaviour
    {
        [SerializeField] private RectTransform topNav;
        [SerializeField] private RectTransform scrollViewContent;
        [SerializeField] private RectTransform scrollViewport;
        [SerializeField] private Animator topNavBackgroundAnimator;
        [SerializeField] private Animator backButtonAnimator;

        private float threshholdPassed = 0;
        [SerializeField]
        private float autoMovingThreshold = 75f;
        // Y value at/below which the offline nav should begin to hide
        private const float TOPNAV_HIDE_POS = 181f;
        // Y value at/above which should BackButton indicator should be smaller
        private const float BACK_BUTTON_SHRINK_POS = 65f;
        // Minimum movement speed when auto-moving into position
        private const float MINIMUM_AUTO_SPEED = -6f;
        // Maximum movement speed when auto-moving into position
        private const float MAXIMUM_AUTO_SPEED = -18f;
        // Distance scrollViewContent traveled since previous frame
        private float deltaY;
        // How much our topNav should move when auto-moving into position
        private float autoMoveDelta;
        // Failsafe boolean to make sure there are no duplicated Coroutines
        private bool isAutoMoving;
        private bool isHeadingDown;

        /// <summary>
        /// Starting at 1 means the first call with content at y 0 gives deltaY -1, so it counts as
        /// heading down.
        /// </summary>
        private float previousY = 1;
        private Vector2 m_resetVector = new Vector2(0, 0);

        /// <summary>
        /// OnScrollRect/ScrollView OnValueChange method to move OfflineNav nessasary distances when user scrolls
        /// </summary>
        /// <param name="newValue"></param>
        public void OnScrollRectValueChange(Vector2 newValue)
        {
            //calculate deltaY
            float scrollViewY = scrollViewContent.anchoredPosition.y;
            // Positive when the content moves up. For example, content going from y 100 to 130
            // gives +30, which pushes the nav up 30.
            deltaY = scrollViewY - previousY;
            previousY = scrollViewY;

            isHeadingDown = deltaY < 0;

            // The background shows once the content is more than 15 above the nav's own offset.
            // For example, content at 60 with the nav at 40 shows it.
            if (scrollViewY - topNav.anchoredPosition.y > 15)
            {
                topNavBackgroundAnimator.SetBool("isVisible", true);
            }
            else
            {
                topNavBackgroundAnimator.SetBool("isVisible", false);
            }
            if (scrollViewContent.anchoredPosition.y > BACK_BUTTON_SHRINK_POS)
            {
                SetBackButtonToShrink(true);
            }
            else
            {
                SetBackButtonToShrink(false);
            }

            //if we're moving in the hideable zone, move nav accordingly. If we're past the hideable zone, move nav to a good position
            if (scrollViewContent.anchoredPosition.y < TOPNAV_HIDE_POS)
            {
                // Inside the hideable zone, the nav follows the content one-to-one in both
                // directions.
                if (scrollViewContent.anchoredPosition.y > 0)
                {
                    SetNewTopNavPos(deltaY);
                }
                else if (!isAutoMoving)
                {
                    // Auto-Move to Goal
                    autoMoveDelta = MINIMUM_AUTO_SPEED;
                    // At or above the list top, the nav glides back to 0. isAutoMoving stops each
                    // value change from starting another coroutine.
                    StartCoroutine(AutoMoveToGoal());
                }
                // Returning here keeps the hideable zone out of the downward-drag tally below.
                return;
            }
            else if (newValue.y < 1) // by doing nothing when when at bottom of list, we allow for elastic drag to work at the bottom
            {
                // The clamp drops negative deltas, so past the zone the nav is only pushed up
                // (hidden), never pulled down by this branch.
                SetNewTopNavPos(Mathf.Clamp(deltaY, 0, TOPNAV_HIDE_POS));
            }

            // Check for auto-move-to-goal conditions when users drag list
            if(isHeadingDown)
            {
                // deltaY is negative here, so the tally grows by the distance dragged downward.
                threshholdPassed += -deltaY; // Add to tally of total up direction 
                if (threshholdPassed > autoMovingThreshold)//check for nav totally hidden condition and avoid lst bottom hiding
                {
                    // The viewport's bottom must still be short of the content's end, so the
                    // elastic bounce at the list bottom does not trigger a reveal.
                    if ((scrollViewport.rect.height + scrollViewY < scrollViewContent.rect.height) && !isAutoMoving)
                    {
                        // Auto-Move to Goal
                        autoMoveDelta = deltaY;
                        // The coroutine clamps this to -18..-6, so a fast drag of -40 becomes -18
                        // per frame.
                        StartCoroutine(AutoMoveToGoal());
                    }
                }
            }
            else
            {
                // Any non-downward frame restarts the tally, so only an uninterrupted downward
                // drag reaches autoMovingThreshold.
                threshholdPassed = 0;// reset tally of total up direction 
            }
        }

        /// <summary>
        /// Called by PageContentScrollView before any animations are initialized to ensure the desired
        ///    Rect and ScrollView are used.
        /// </summary>
        /// <param name="p_scrollViewContent"></param>
        /// <param name="p_viewPort"></param>
        public void SetScrollViewContent(RectTransform p_scrollViewContent, RectTransform p_viewPort)
        {
            scrollViewContent = p_scrollViewContent;
            scrollViewport = p_viewPort;
            // A PageContentScrollView must exist in the scene, because the result is used without
            // a null check.
            PageContentScrollView contentScroll = UnityEngine.Object.FindObjectOfType<PageContentScrollView>();
            contentScroll.AddOnValueChangedListener(OnScrollRectValueChange);
            // A zero vector runs one pass so the nav, background and back button match the new
            // content's position straight away.
            OnScrollRectValueChange(m_resetVector);
        }

        /// <summary>
        /// Controls the BackButton size indicator
        /// </summary>
        /// <param name="shouldShrink"></param>
        public void SetBackButtonToShrink(bool shouldShrink)
        {
            if (backButtonAnimator != null)
            {
                backButtonAnimator.SetBool("ButtonShrink", shouldShrink);
            }
        }
        
        /// <summary>
        /// Sets new position for offlineNav using passed in distance
        /// </summary>
        /// <param name="amount"></param>
        private void SetNewTopNavPos(float amount)
        {
            Vector2 newNavPosition = topNav.anchoredPosition;
            newNavPosition.y += amount;
            newNavPosition.y = Mathf.Clamp(newNavPosition.y, 0, TOPNAV_HIDE_POS);
            topNav.anchoredPosition = newNavPosition;
        }

        /// <summary>
        /// Automatically moves offlineNav until it reaches either extreme (0,TOPNAV_HIDE_POS)
        /// </summary>
        /// <returns></returns>
        IEnumerator AutoMoveToGoal()
        {
            isAutoMoving = true;
            while (isAutoMoving)
            {
                // The range is -18 to -6, so every step moves the nav down. A delta of -2 becomes
                // -6.
                autoMoveDelta = Mathf.Clamp(autoMoveDelta, MAXIMUM_AUTO_SPEED, MINIMUM_AUTO_SPEED);

                SetNewTopNavPos(autoMoveDelta);

                // Exact comparison works because SetNewTopNavPos clamps to exactly these two
                // values.
                if (topNav.anchoredPosition.y == 0 || topNav.anchoredPosition.y == TOPNAV_HIDE_POS)
                {
                    isAutoMoving = false;
                }
                // One step per frame.
                yield return 0;
            }
        }
    }
}
