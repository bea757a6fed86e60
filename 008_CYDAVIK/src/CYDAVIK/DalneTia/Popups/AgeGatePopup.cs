/*
 * Shows a popup that the user passes by swiping. A press inside the swipe handle starts tracking,
 * and each frame the fill mask widens to follow the pointer within the track. Releasing at 80
 * percent or more of the full width closes the window and runs the Action passed through
 * HandleArguments. Children are found by the names in the constants, so the prefab must use them.
 * The native back button is ignored, and any window button simply closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    public class AgeGatePopup : ELAWindow
    {
        /// <summary>
        /// Assigned to m_additionalContentJson before the base window is initialized.
        /// </summary>
        public const String ADDITIONAL_CONTENT_NAME = "Popups/AgeGatePopUpAdditionalContent";

        private const string SWIPE_FILL_NAME = "SwipeFill";
        private const string SWIPE_FILL_MASK_NAME = "SwipeFillMask";
        private const string SWIPE_HANDLE_NAME = "SwipeHandle";


        private readonly string m_swipeBackgroundHitBoxName = "SwipeBackgroundHitBox";
        /// <summary>
        /// Fraction of the track width, from 0 to 1, that the fill must reach on release. For
        /// example, with a 500-unit track the fill must be at least 400 units wide.
        /// </summary>
        private float m_swipeFillThreshold = 0.8f;

        private Camera mainCamera;

        private System.Action m_onSwipesRightCallback;

        private PointerEventHandler m_eventHandler;

        private RectTransform m_swipeFillMask;
        private RectTransform m_swipeHandle;
        private bool m_isSwiping = false;

        /// <summary>
        /// Read from the SwipeFill child's width during init. It is both the clamp limit for the
        /// mask width and the divisor for the fill percentage.
        /// </summary>
        private float m_swipeFillWidthMax;

        public override void InitAndShowWidow(String title, String message, String windowsStyle, System.Action<String> externalCallBack, List<String> lables, List<Texture2D> images, bool blockClose = true)
        {
            // Runs before the base call, so the camera, handler and swipe rects are already set
            // when the window is shown.
            InitComponents();
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        private void InitComponents()
        {
            // This camera is used for the hit test on pointer down and for converting the pointer
            // to world space each frame.
            mainCamera = GetComponentInChildren<Camera>();

            Image[] images = GetComponentsInChildren<Image>();
            foreach (Image image in images)
            {
                // Every Image with this name gets the handler. If several match, m_eventHandler
                // ends up referring to the last one.
                if (image.name == m_swipeBackgroundHitBoxName)
                {
                    AddPointerEventHandler(image.gameObject);
                }
            }

            // Passing true includes inactive children, so the rects are found even if they are
            // hidden at this moment.
            RectTransform[] rectTransforms = GetComponentsInChildren<RectTransform>(true);
            foreach (RectTransform rect in rectTransforms)
            {
                if (rect.name == SWIPE_FILL_NAME)
                {
                    m_swipeFillWidthMax = rect.sizeDelta.x;
                }
                else if (rect.name == SWIPE_FILL_MASK_NAME)
                {
                    m_swipeFillMask = rect;
                }
                else if (rect.name == SWIPE_HANDLE_NAME)
                {
                    m_swipeHandle = rect;
                }
            }
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }

        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            base.SendCustomEvent(true);
        }

        public override void HandleArguments(List<object> arguments)
        {
            // Exactly one argument is accepted. Otherwise the callback stays unset, and a
            // successful swipe closes the popup without calling anything.
            if (arguments == null || arguments.Count != 1)
            {
                Debug.LogError("The arguments of Age Gate popup cannot be null and should contain only one value.");
                return;
            }

            try
            {
                // A failed cast is logged rather than rethrown, and the previous callback value
                // stays in place.
                m_onSwipesRightCallback = (System.Action)arguments.First();
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("The Age Gate popup argument should be an Action. Exception: {0} {1}", e.Message, e.StackTrace);
            }
        }

        private void AddPointerEventHandler(GameObject child)
        {
            // Reuses a handler already on the object instead of adding a second component.
            m_eventHandler = child.GetComponent<PointerEventHandler>();

            if (m_eventHandler == null)
            {
                m_eventHandler = child.AddComponent<PointerEventHandler>();
            }

            // Only press and release are subscribed. Tracking between them comes from Update
            // reading the pointer each frame.
            m_eventHandler.OnPointerDownAction += OnSwipePointerDown;
            m_eventHandler.OnPointerUpAction += OnSwipePointerUp;
        }

        private void OnSwipePointerDown()
        {
            // Swiping starts only when the press lands on the handle itself, not anywhere else on
            // the hit box.
            bool swipeHandleContains = RectTransformUtility.RectangleContainsScreenPoint(m_swipeHandle, Input.mousePosition, mainCamera);
            if (swipeHandleContains)
            {
                m_isSwiping = true;
            }
        }

        private void OnSwipePointerUp()
        {
            m_isSwiping = false;
            // Reads the mask width that Update last set while swiping was still true, so it
            // reflects where the pointer was released.
            float swipePercent = GetSwipeFillPercent();
            if (swipePercent >= m_swipeFillThreshold)
            {
                OnSwipesRight();
            }
        }

        private void OnSwipesRight()
        {
            // Reports the click, unregisters from WindowsManager and closes the window before
            // invoking the callback, so the callback runs with the popup already closed.
            this.AnalyticsReportClick("OnSwipe");
            WindowsManager.instance.OnWindowsClosed(this);
            CloseWindowImediately();
            if (!object.ReferenceEquals(m_onSwipesRightCallback, null))
            {
                m_onSwipesRightCallback.Invoke();
            }
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Whatever the button's name, the popup closes right away after the base handling.
            base.OnWindowButtonPressed(buttonName);
            CloseWindowImediately();
        }

        public override void HandleNativeBackButtonPressed()
        {
            //Do nothing: we don't want to close Age gate when pressing native back button
        }

        private void Update()
        {
            UpdateSwipeFillSize();
        }

        private void UpdateSwipeFillSize()
        {
            Vector2 localMousePosition = GetLocalMousePosition();
            // When not swiping, the fill snaps back to 0. While swiping, a local x of 650 on a
            // 500-wide track gives 500, and -20 gives 0.
            float mouseX = m_isSwiping ? Mathf.Clamp(localMousePosition.x, 0, m_swipeFillWidthMax) : 0;
            float height = m_swipeFillMask.sizeDelta.y;
            m_swipeFillMask.sizeDelta = new Vector2(mouseX, height);
        }

        private float GetSwipeFillPercent()
        {
            float fillSize = m_swipeFillMask.sizeDelta.x;
            // For example, a 420-wide fill on a 500-wide track gives 0.84, which passes the 0.8
            // threshold.
            float percent = Mathf.Clamp01(fillSize / m_swipeFillWidthMax);
            return percent;
        }

        private Vector2 GetLocalMousePosition()
        {
            // Converting to world space and then into the mask's local space makes x relative to
            // the mask's pivot, which is what the fill width is compared against.
            Vector3 mWorldPoint = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 mWorldToLocalPoint = m_swipeFillMask.InverseTransformPoint(mWorldPoint);
            return mWorldToLocalPoint;
        }
    }
}
