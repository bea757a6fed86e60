/*
 * Turns pointer events on a homepage button into either a click or a tap-and-hold, and offers
 * helpers that reparent artwork into its placeholders and update its label and ticket. Awake
 * copies the click and hold handlers from the serialized button behaviour and finds the label
 * under a fixed child path. A pointer down starts a half-second coroutine. Horizontal movement
 * past the swipe length marks a swipe, and reaching the end marks a hold and fires the hold
 * handler. A click fires only when neither of these happened.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using DG.Tweening;
    using System.Collections;
    using TMPro;
    using CYDAVIK.Analytics.V1;
    using global::Core.Localization.LinguaFranca.Runtime;

    public class StudentHomepageButtonView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public System.Action m_OnButtonClicked;

        public System.Action m_OnButtonTapAndHold;

        [SerializeField] private Animation m_onClickAnimation;

        [SerializeField] private RectTransform m_backgroundPlaceholder;

        [SerializeField] private RectTransform m_backgroundLimiter;

        [SerializeField] private RectTransform m_characterPlaceholder;

        [SerializeField] private RectTransform m_characterLimiter;

        [SerializeField] private Image m_buttonBackgroundSprite;

        [SerializeField] private string m_GoToName;

        [SerializeField]
        [TranslationKeyIsValueInInspector("student_homepage")]
        private Text m_label;

        [SerializeField] private TextMeshProUGUI m_TMPRO_label;

        [SerializeField] private GameObject m_ticket;

        [SerializeField] private TextMeshProUGUI m_ticketLabel;

        [SerializeField] private StudentHomepageButtonBehaviour m_buttonBehaviour;

        /// <summary>
        /// CoTapAndHold sets this once the pointer stays within the swipe length for 0.5 seconds,
        /// and it suppresses the click that follows the release.
        /// </summary>
        protected bool m_isTapAndHold;

        /// <summary>
        /// Set when the coroutine sees horizontal movement past the swipe length. Both flags are
        /// reset on each pointer down.
        /// </summary>
        private bool m_isSwipe;

        public Image background
        {
            get
            {
                return this.m_buttonBackgroundSprite;
            }

            set
            {
                this.m_buttonBackgroundSprite = value;
            }
        }

        public virtual Image characterMaskImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The screen position recorded at pointer down. Its horizontal distance from
        /// Input.mousePosition decides whether the gesture is a swipe.
        /// </summary>
        private Vector2 touchPosition { get; set; }

        private float rotationAngle
        {
            get
            {
                return Random.Range(-5f, 5f);
            }
        }

        private void Awake()
        {
            // When the behaviour is not tap-animated, the animation reference is dropped, so the
            // press and release clip code is skipped.
            if (!this.m_buttonBehaviour.isTapAnimated)
            {
                this.m_onClickAnimation = null;
            }

            this.m_OnButtonClicked = this.m_buttonBehaviour.OnClickHandler;
            this.m_OnButtonTapAndHold = this.m_buttonBehaviour.TapAndHoldHandler;

            // The label is looked up by this exact child path. A Text component wins over a
            // TextMeshPro one, and the component found replaces the inspector reference. Both log
            // messages read the parent's name, so the button needs a parent.
            if (this.transform.Find("ButtonPlaceholder/NameButtonPlaceholder/Text") != null)
            {
                Transform textTransform = this.transform.Find("ButtonPlaceholder/NameButtonPlaceholder/Text");
                if (textTransform.GetComponent<Text>())
                {
                    this.m_label = textTransform.GetComponent<Text>();
                }
                else if (textTransform.GetComponent<TextMeshProUGUI>())
                {
                    this.m_TMPRO_label = textTransform.GetComponent<TextMeshProUGUI>();
                }
                else
                {
                    Debug.LogWarning(this.gameObject.transform.parent.gameObject.name + " has no text object on its button.");
                }
                
            }
            else
            {
                Debug.Log(this.gameObject.transform.parent.gameObject.name + " has no name for its button.");
            }
        }

        private void OnEnable()
        {
            // Resets rotation and scale on every enable, so a button that was hidden during a
            // tween comes back upright and at normal size.
            this.transform.localRotation = Quaternion.identity;
            this.transform.localScale = Vector3.one;
        }

        public virtual void Init(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            this.InitTicket(this.m_buttonBehaviour);
        }

        /// <summary>
        /// Shows the ticket only when ticketText is not empty, and copies the text in either case.
        /// Nothing happens when either the ticket object or its label is unassigned.
        /// </summary>
        private void InitTicket(StudentHomepageButtonBehaviour buttonBehaviour)
        {
            if (this.m_ticket != null && this.m_ticketLabel != null)
            {
                if (string.IsNullOrEmpty(buttonBehaviour.ticketText))
                    this.m_ticket.SetActive(false);
                else
                    this.m_ticket.SetActive(true);

                this.m_ticketLabel.text = buttonBehaviour.ticketText;
            }
        }

        public virtual void SetButtonPosition(RectTransform buttonTransform)
        {
            // Passing false keeps the button's local position, rotation and scale instead of its
            // world ones.
            buttonTransform.SetParent(this.m_backgroundPlaceholder, false);
        }

        public virtual void SetParentToBackgroundLimiter(RectTransform rectTransform)
        {
            rectTransform.SetParent(this.m_backgroundLimiter, false);
            rectTransform.ResetLocalTransform(false, false, true);
        }
        
        /// <summary>
        /// Unlike the background limiter, this SetParent call keeps the world position. The rect
        /// therefore stays where it was on screen unless rebase calls ResetLocalTransform with all
        /// three flags and CopySizePivot against the limiter.
        /// </summary>
        public void SetParentToCharacterLimiter(RectTransform rectTransform, bool rebase = false)
        {
            rectTransform.SetParent(m_characterLimiter);
            if (rebase)
            {
                rectTransform.ResetLocalTransform(true, true, true);
                rectTransform.CopySizePivot(m_characterLimiter);
            }
        }

        public void SetButtonViewText(string textToUpdate)
        {
            // The legacy Text label takes precedence, and TextMeshPro is used only when no Text is
            // assigned. The chosen label is activated before it is written. GetButtonViewText uses
            // the same order and returns an empty string when neither label is assigned.
            if(this.m_label != null)
            {
                this.m_label.gameObject.SetActive(true);
                this.m_label.text = textToUpdate;
            }
            else if(this.m_TMPRO_label != null)
            {
                this.m_TMPRO_label.gameObject.SetActive(true);
                this.m_TMPRO_label.text = textToUpdate;
            }
            else
            {
                Debug.LogWarning("Cannot update text because no label references exist on button.");
            }
        }

        public string GetButtonViewText()
        {
            if(this.m_label != null)
            {
                return this.m_label.text;
            }
            else if(this.m_TMPRO_label != null)
            {
                return this.m_TMPRO_label.text;
            }

            return string.Empty;
        }

        public void SetTicketNumberObjectActive(bool setToActive)
        {
            // Unlike InitTicket, this does not check m_ticket, so the button must have a ticket
            // object assigned.
            this.m_ticket.SetActive(setToActive);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            this.m_isTapAndHold = false;
            this.m_isSwipe = false;
            this.touchPosition = eventData.position;

            // Marks the event as used. OnPointerUp returns at once for any event that arrives
            // already marked as used.
            eventData.Use();

            if (this.m_onClickAnimation != null)
            {
                this.m_onClickAnimation.clip = this.m_onClickAnimation.GetClip("BaseButtonOnClickAnimation");
                this.m_onClickAnimation.Play();
            }

            // Started by name so that the string-based StopCoroutine calls in the release and
            // click handlers can cancel it.
            StartCoroutine("CoTapAndHold");
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.used)
            {
                return;
            }

            StopCoroutine("CoTapAndHold");

            if (this.m_onClickAnimation != null)
            {
                this.m_onClickAnimation.clip = this.m_onClickAnimation.GetClip("BaseButtonOnReleaseAnimation");
                this.m_onClickAnimation.Play();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {            
                        
            StopCoroutine("CoTapAndHold");

            // Compares the current mouse position, not the event's, with the press position. A
            // press at x=100 that is released at x=100+d counts as a swipe when d exceeds the
            // swipe length, and then no handler runs.
            if (Mathf.Abs(Input.mousePosition.x - touchPosition.x) > Constants.Homepage.GetSwipeDetectionLength())
            {
                m_isTapAndHold = false;
                return;
            }

            if (!m_isTapAndHold && !m_isSwipe)
            {
                // Invoked directly, so m_OnButtonClicked must be set by this point; Awake sets it
                // from the behaviour.
                this.m_OnButtonClicked();
            }

            this.m_isTapAndHold = false;            
        }

        private TweenCallback ButtonRotationAnimation(float angle)
        {
            this.transform.DORotate(new Vector3(0f, 0f, angle), 0.14f);
            return null;
        }

        private TweenCallback ButtonRotationRestoreDefaultAnimation()
        {
            this.transform.DORotate(new Vector3(0f, 0f, 0f), 0.14f);
            return null;
        }

        /// <summary>
        /// Polls each frame until Time.deltaTime adds up to 0.5 seconds, which is about 30 frames
        /// at 60 fps. If the swipe length is exceeded on any frame, the coroutine ends as a swipe
        /// and no hold fires.
        /// </summary>
        protected IEnumerator CoTapAndHold()
        {
            m_isTapAndHold = false;

            float time = 0f;

            while (time < 0.5f)
            {
                if (Mathf.Abs(Input.mousePosition.x - touchPosition.x) > Constants.Homepage.GetSwipeDetectionLength())
                {
                    m_isSwipe = true;
                    m_isTapAndHold = false;
                    yield break;
                }

                time += Time.deltaTime;
                yield return null;
            }
            m_isTapAndHold = true;
            m_isSwipe = false;
            Debug.Log("Play audio");
            // Fires while the pointer is still down. The click that follows is then ignored
            // because m_isTapAndHold is true.
            this.m_OnButtonTapAndHold();
        }

        private void OnDestroy()
        {
            // Drops the handler references so the behaviour's methods are not held through this
            // destroyed view.
            this.m_OnButtonClicked = null;
            this.m_OnButtonTapAndHold = null;            
        }
    }
}
