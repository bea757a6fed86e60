using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// A row of choices switched by swiping (or the next/previous buttons): a swipe to the left
    /// moves to the next item and raises onNext, to the right to the previous one and raises
    /// onPrevious, a tap raises onSelect. Swipes are ignored while availableSwipe is off or within
    /// switchCooldown seconds of the last switch.
    /// </summary>
    public class NavigationSwipableScrollList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        private const float SWIPE_DISTANCE = 30f;

        [SerializeField] private Button m_nextButton;
        [SerializeField] private Button m_previousButton;

        private Vector2 m_dragStart;
        private bool m_dragging;
        private float m_lastSwitchTime = float.MinValue;

        public UnityEvent onSelect = new UnityEvent();
        public UnityEvent onPrevious = new UnityEvent();
        public UnityEvent onNext = new UnityEvent();

        public int itemSelectedIndex { get; set; }

        public bool availableSwipe { get; set; } = true;

        public float switchCooldown { get; set; }

        public Button nextButton
        {
            get { return m_nextButton; }
        }

        public Button previousButton
        {
            get { return m_previousButton; }
        }

        private void Awake()
        {
            if (m_nextButton != null)
            {
                m_nextButton.onClick.AddListener(() => Switch(true));
            }
            if (m_previousButton != null)
            {
                m_previousButton.onClick.AddListener(() => Switch(false));
            }
        }

        public void OnBeginDrag(PointerEventData data)
        {
            m_dragStart = data.position;
            m_dragging = true;
        }

        public void OnDrag(PointerEventData data)
        {
        }

        public void OnEndDrag(PointerEventData data)
        {
            if (!m_dragging)
            {
                return;
            }
            m_dragging = false;
            float dx = data.position.x - m_dragStart.x;
            if (!availableSwipe || Mathf.Abs(dx) < SWIPE_DISTANCE || Time.time - m_lastSwitchTime < switchCooldown)
            {
                return;
            }
            Switch(dx < 0f);
        }

        public void OnPointerClick(PointerEventData data)
        {
            if (!data.dragging)
            {
                onSelect.Invoke();
            }
        }

        private void Switch(bool next)
        {
            m_lastSwitchTime = Time.time;
            // The row moves first: the listeners read the item it moved to.
            itemSelectedIndex += next ? 1 : -1;
            if (next)
            {
                onNext.Invoke();
            }
            else
            {
                onPrevious.Invoke();
            }
        }
    }
}
