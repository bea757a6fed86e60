/*
 * Init must run before any drag or arrow press, because it fetches the ScrollRect and content that
 * every other method reads. Page positions are multiples of the viewport size along the scroll
 * axis: negative x for horizontal content and positive y for vertical. While m_lerp is set, Update
 * eases the content toward m_lerpTo each frame. A new drag clears that flag, so the user's hand
 * takes over from the easing.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Pages a ScrollRect whose content children are the pages. A drag ends by easing to the
    /// nearest page, or to the next one after a short fast swipe; the arrow buttons step one page.
    /// Pointer events are handed on to the AdditionalFunctionForEventTrigger callbacks.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// SetPage clamps this to the pages that exist, so an out-of-range value shows the first or
        /// last page.
        /// </summary>
        public int startingPage = 0;
        /// <summary>
        /// Seconds of unscaled time from drag start to drag end below which a swipe counts as fast.
        /// </summary>
        public float fastSwipeThresholdTime = 0.3f;
        /// <summary>
        /// Content movement, in UI units, that a fast swipe must exceed to step a page.
        /// </summary>
        public int fastSwipeThresholdDistance = 100;
        /// <summary>
        /// Share of the remaining gap closed per second; at 10 and 60 fps, each frame covers about
        /// 0.17 of it.
        /// </summary>
        public float decelerationRate = 10f;
        public Button prevButton;
        public Button nextButton;

        public Action<PointerEventData> AdditionalFunctionForEventTrigger_PointerDown;
        public Action<PointerEventData> AdditionalFunctionForEventTrigger_PointerUp;
        public Action<PointerEventData> AdditionalFunctionForEventTrigger_PointerClick;

        private ScrollRect m_scrollRect;
        private RectTransform m_container;
        private bool m_horizontal;
        private int m_currentPage;
        private bool m_lerp;
        private Vector2 m_lerpTo;
        private bool m_dragging;
        private float m_timeStamp;
        private Vector2 m_startPosition;
        private AnalyticsObject m_arrowsAnalytics;
        private AnalyticsObject m_swipeAnalytics;

        public int currentPage { get { return m_currentPage; } }
        public bool isDragging { get { return m_dragging; } }
        public bool isLerping { get { return m_lerp; } }

        /// <summary>
        /// Each content child is one page; the count is zero before Init.
        /// </summary>
        private int PageCount { get { return m_container != null ? m_container.childCount : 0; } }

        private float PageSize
        {
            get
            {
                // Uses the viewport rect when one is set, else the ScrollRect's own rect, so one
                // page equals one visible area.
                Rect view = ((RectTransform)(m_scrollRect.viewport != null ? m_scrollRect.viewport : m_scrollRect.transform)).rect;
                return m_horizontal ? view.width : view.height;
            }
        }

        /// <summary>
        /// Shows the starting page at once and wires the arrows; the analytics objects are tracked
        /// on arrow presses and on swipes that change the page.
        /// </summary>
        public void Init(AnalyticsObject arrowsAnalytics, AnalyticsObject swipeAnalytics)
        {
            m_arrowsAnalytics = arrowsAnalytics;
            m_swipeAnalytics = swipeAnalytics;
            m_scrollRect = GetComponent<ScrollRect>();
            m_container = m_scrollRect.content;
            m_horizontal = m_scrollRect.horizontal;

            SetPage(startingPage);

            if (prevButton != null)
            {
                prevButton.onClick.AddListener(OnPreviousArrow);
            }
            if (nextButton != null)
            {
                nextButton.onClick.AddListener(OnNextArrow);
            }
        }

        private void Update()
        {
            if (!m_lerp || m_container == null)
            {
                return;
            }

            float decelerate = Mathf.Min(decelerationRate * Time.deltaTime, 1f);
            m_container.anchoredPosition = Vector2.Lerp(m_container.anchoredPosition, m_lerpTo, decelerate);
            // The lerp only approaches the target, so within 0.5 units (squared 0.25) the content
            // snaps onto it. Zeroing the velocity keeps the ScrollRect's inertia from pulling it
            // away again.
            if (Vector2.SqrMagnitude(m_container.anchoredPosition - m_lerpTo) < 0.25f)
            {
                m_container.anchoredPosition = m_lerpTo;
                m_lerp = false;
                m_scrollRect.velocity = Vector2.zero;
            }
        }

        private Vector2 PagePosition(int page)
        {
            // Page 2 with a 300-unit viewport gives x = -600 horizontally or y = 600 vertically;
            // the other axis keeps its value.
            return m_horizontal ? new Vector2(-page * PageSize, m_container.anchoredPosition.y) : new Vector2(m_container.anchoredPosition.x, page * PageSize);
        }

        private void SetPage(int page)
        {
            // With 5 pages, 7 becomes 4 and -1 becomes 0; Max keeps the upper bound at 0 when
            // there are no pages.
            m_currentPage = Mathf.Clamp(page, 0, Mathf.Max(0, PageCount - 1));
            if (m_container != null)
            {
                m_container.anchoredPosition = PagePosition(m_currentPage);
            }
        }

        private void LerpToPage(int page)
        {
            // Only sets the target, which Update then moves toward; m_currentPage changes now,
            // before the motion ends.
            m_currentPage = Mathf.Clamp(page, 0, Mathf.Max(0, PageCount - 1));
            m_lerpTo = PagePosition(m_currentPage);
            m_lerp = true;
        }

        private int NearestPage()
        {
            float size = PageSize;
            // A zero size before layout would divide by zero, so the current page is kept.
            if (size <= 0f)
            {
                return m_currentPage;
            }
            float offset = m_horizontal ? -m_container.anchoredPosition.x : m_container.anchoredPosition.y;
            // An offset of 450 on 300-unit pages gives 1.5, which rounds to 2; exact halves round
            // to the even number.
            return Mathf.Clamp(Mathf.RoundToInt(offset / size), 0, Mathf.Max(0, PageCount - 1));
        }

        private void OnPreviousArrow()
        {
            if (m_arrowsAnalytics != null)
            {
                m_arrowsAnalytics.Track();
            }
            // At the first page the clamp keeps the page where it is, but the press is still
            // tracked.
            LerpToPage(m_currentPage - 1);
        }

        private void OnNextArrow()
        {
            if (m_arrowsAnalytics != null)
            {
                m_arrowsAnalytics.Track();
            }
            LerpToPage(m_currentPage + 1);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_lerp = false;
            m_dragging = true;
            // The start position and unscaled time feed OnEndDrag's fast-swipe test, which a
            // paused timeScale does not affect.
            m_startPosition = m_container.anchoredPosition;
            m_timeStamp = Time.unscaledTime;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_dragging = true;
        }

        /// <summary>
        /// A swipe shorter than a page but longer than the distance threshold, made within the
        /// time threshold, moves one page in its direction; otherwise the nearest page is chosen.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            m_dragging = false;
            int previousPage = m_currentPage;
            // Positive means the content moved toward later pages: left when horizontal, up when
            // vertical.
            float difference = m_horizontal ? m_startPosition.x - m_container.anchoredPosition.x : m_container.anchoredPosition.y - m_startPosition.y;

            // A 150-unit drag in 0.2 s on 300-unit pages steps one page; a drag of 300 or more
            // uses NearestPage instead.
            if (Time.unscaledTime - m_timeStamp < fastSwipeThresholdTime && Mathf.Abs(difference) > fastSwipeThresholdDistance && Mathf.Abs(difference) < PageSize)
            {
                LerpToPage(difference > 0 ? m_currentPage + 1 : m_currentPage - 1);
            }
            else
            {
                LerpToPage(NearestPage());
            }

            // Tracked only when the page actually changed, so snapping back is not counted.
            if (m_currentPage != previousPage && m_swipeAnalytics != null)
            {
                m_swipeAnalytics.Track();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (AdditionalFunctionForEventTrigger_PointerDown != null)
            {
                AdditionalFunctionForEventTrigger_PointerDown(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (AdditionalFunctionForEventTrigger_PointerUp != null)
            {
                AdditionalFunctionForEventTrigger_PointerUp(eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AdditionalFunctionForEventTrigger_PointerClick != null)
            {
                AdditionalFunctionForEventTrigger_PointerClick(eventData);
            }
        }
    }
}
