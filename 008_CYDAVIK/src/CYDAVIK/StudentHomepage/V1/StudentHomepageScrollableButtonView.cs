/*
 * Extends the homepage button view into a swipeable carousel. Its own pointer overrides do
 * nothing. Init instead gives the base press, release and click logic to the ScrollSnapRect as
 * extra pointer callbacks, together with the arrow and swipe analytics objects, so the scroll
 * component decides when the button sees pointer events. Init also builds the page dots once and
 * reports to StudentHomepageControl that a scrollable button is ready.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using Analytics.V1;

    public class StudentHomepageScrollableButtonView : StudentHomepageButtonView
    {        
        [SerializeField]
        private ScrollSnapRect m_scrollSnapRect;

        [SerializeField]
        private RectTransform m_scrollablePanel;

        [SerializeField]
        private Image m_characterMaskImage;

        [SerializeField]
        private RectTransform m_carouselDotsPlaceholder;

        [SerializeField]
        private GameObject m_carouselDot;

        [SerializeField]
        private GameObject m_arrows;

        [SerializeField]
		private List<Image> m_arrowSprites;

        [SerializeField]
        private AnalyticsObject m_arrowsAnalytics;

        [SerializeField]
        private AnalyticsObject m_swipeAnalytics;

        [SerializeField]
        [global::Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector("student_homepage")]
        private TMPro.TextMeshProUGUI m_pleaseTranslateThisText;

        private bool m_dotsInitialized;

        public int carouselCurrentPage
        {
            get
            {
                return this.m_scrollSnapRect.currentPage;
            }
        }

        public bool scrollRectDragging
        {
            get
            {
                // True while the user is dragging and also while the snap is still lerping to a
                // page.
                return this.m_scrollSnapRect.isDragging || this.m_scrollSnapRect.isLerping;
            }
        }

        public override Image characterMaskImage
        {
            get
            {
                return m_characterMaskImage;
            }
        }

        public override void Init(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            base.Init(buttonBehaviour);
            this.SetCarouselDots(buttonBehaviour);
            this.m_scrollSnapRect.Init(m_arrowsAnalytics, m_swipeAnalytics);
            this.m_scrollSnapRect.AdditionalFunctionForEventTrigger_PointerDown = OnPointerDown_ScrollSnap;
            this.m_scrollSnapRect.AdditionalFunctionForEventTrigger_PointerUp = OnPointerUp_ScrollSnap;
            this.m_scrollSnapRect.AdditionalFunctionForEventTrigger_PointerClick = OnPointerClick_ScrollSnap;
        }

        public override void SetParentToBackgroundLimiter(RectTransform rectTransform)
        {
            // Background art goes into the scrollable panel instead of the background limiter. It
            // is fully reset and then takes the panel's size and pivot through CopySizePivot.
            rectTransform.SetParent(this.m_scrollablePanel, false);
            rectTransform.ResetLocalTransform(true, true, true);
            rectTransform.CopySizePivot(m_scrollablePanel);
        }

        public void SetCarouselDots(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            // Dots are built only once, and only when a dot template exists and the behaviour asks
            // for at least one. A request for more than 10 logs an error and builds none.
            if(!this.m_dotsInitialized && this.m_carouselDot != null && buttonBehaviour.carouselDotNumber > 0)
            {
                if (buttonBehaviour.carouselDotNumber <= 10)
                {
                    RectTransform rt = this.m_carouselDot.transform as RectTransform;
                    Vector3 dotPosition = new Vector3(rt.rect.width, 0, 0);

                    for (int i = 0; i < buttonBehaviour.carouselDotNumber; i++)
                    {
                        GameObject carouselDot = Instantiate(this.m_carouselDot);
                        carouselDot.transform.SetParent(this.m_carouselDotsPlaceholder);
                        (carouselDot.transform as RectTransform).ResetLocalTransform(true, true, true);
                        // Dots are spaced 1.5 dot widths apart and centred on zero. With width w
                        // and 4 dots, the offsets are -2.25w, -0.75w, 0.75w and 2.25w; with 3
                        // dots, they are -1.5w, 0 and 1.5w.
                        carouselDot.transform.localPosition = dotPosition * 1.5f * (i - buttonBehaviour.carouselDotNumber / 2f + 0.5f);
                    }

                    this.m_dotsInitialized = true;
                    // Reported only after the dots are built, so a button with no dots, or with
                    // too many, never reports.
                    StudentHomepageControl.instance.ScrollableButtonInitialized();
                }
                else
                {
                    Debug.LogError("You can't set more than " + 10 + " carousel dots");
                }
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            //NoOp So that Base Method will not interfere with ScrollSnapRect
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            //NoOp So that Base Method will not interfere with ScrollSnapRect
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            //NoOp So that Base Method will not interfere with ScrollSnapRect
        }

        public void OnPointerDown_ScrollSnap(PointerEventData eventData)
        {
            // Passes the event to the base handler, so the press animation and tap-and-hold
            // tracking run only when ScrollSnapRect forwards the event.
            base.OnPointerDown(eventData);            
        }

        public void OnPointerUp_ScrollSnap(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
        }

        public void OnPointerClick_ScrollSnap(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
        }
    }
}
