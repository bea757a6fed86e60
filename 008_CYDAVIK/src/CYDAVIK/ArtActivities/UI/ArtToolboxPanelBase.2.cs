/*
 * Base for sliding toolbox panels, which open and close by tweening their RectTransform pivot x to
 * 1 or 0 over 0.5 s with DOTween. The open flag changes at the start of each animation, and the
 * Open/Close events fire at that point too. Awake resolves and wires the close button. Subclasses
 * call setTweenIds after base.Awake, because DOTween.Kill works by id and would stop every tween
 * that shares it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Defines methods and events for extended UI panels
    /// </summary>
    public class ArtToolBoxPanelBase : MonoBehaviour
    {
        /// <summary>
        /// Changed as soon as an animation starts, not when it finishes, so a panel can be reopened
        /// while it is still sliding out.
        /// </summary>
        protected bool m_isOpen; // is the panel open

        [SerializeField]
        protected Button m_closeButton;


        public delegate void ActionDelegate();
        public event ActionDelegate ClosePanelAction;
        public event ActionDelegate OpenPanelAction;

        private Tween m_openPanelTween;
        private Tween m_closePanelTween;
        /// <summary>
        /// Defaults stay in use for any subclass that never calls setTweenIds; two such panels
        /// would kill each other's tweens.
        /// </summary>
        private string m_openPanelTweenId = "openPanel";
        private string m_closePanelTweenId = "closePanel";

        private const string CLOSE_BUTTON_NAME = "CloseButton";


        public bool isOpen
        {
            get { return m_isOpen; }
        }


        public Button closeButton
        {
            get
            {
                return m_closeButton;
            }
        }


        //---------------------------------------------------------------------
        #region MonoBehaviour Methods
        //---------------------------------------------------------------------
        public virtual void Awake()
        {
            //Check prerrequisites
            if (m_closeButton == null)
            {
                // Falls back to a direct child named CloseButton, since Transform.Find with a
                // plain name checks immediate children only.
                var closeButtonTransform = this.transform.Find(CLOSE_BUTTON_NAME);
                if (closeButtonTransform != null)
                {

                    m_closeButton = closeButtonTransform.GetComponent<Button>();
                    if (m_closeButton == null)
                    {
                        Debug.LogError("Close button is set to required, but there was no button found on the game object.");
                        // On either failure Awake returns early, so no click listener is attached
                        // and the panel can only be closed from code.
                        return;
                    }
                }
                else
                {
                    Debug.LogError("Close button is set to required, but was not assigned for found as a child.");
                    return;
                }
            }

            //Attach listeners

            if(m_closeButton != null)
            {
                this.m_closeButton.onClick.AddListener(this.ClosePanel);
            }
        }

        public virtual void Start()
        {


        }
        #endregion


        public virtual void OpenPanel()
        {
            if(this.m_isOpen == false)
            {
                // Both ids are killed first. A killed close tween does not complete, so its
                // OnComplete cannot deactivate the panel after this reopen.
                DOTween.Kill(m_openPanelTweenId);
                DOTween.Kill(m_closePanelTweenId);
                // GetComponent runs inside the getter and setter on every tween update. The target
                // pivot (1, 0.5) is the open position.
                m_openPanelTween = DOTween.To(
                    () => this.GetComponent<RectTransform>().pivot,
                    pivotTemp => this.GetComponent<RectTransform>().pivot = pivotTemp,
                    new Vector2(1.0f, 0.5f),
                    0.5f
                );
                m_openPanelTween.SetId(m_openPanelTweenId);

                this.m_isOpen = true;

                // Activated at once so the slide-in is visible; deactivation happens only when the
                // close tween completes.
                this.gameObject.SetActive(true);

                if(this.OpenPanelAction != null)
                {
                    this.OpenPanelAction.Invoke();
                }
            }
        }


        public virtual void ClosePanel()
        {
            if(this.m_isOpen == true)
            {
                DOTween.Kill(m_openPanelTweenId);
                DOTween.Kill(m_closePanelTweenId);
                // Pivot x 0 is the closed position. The object is hidden only after the 0.5 s
                // slide finishes.
                m_closePanelTween = DOTween.To(
                    () => this.GetComponent<RectTransform>().pivot,
                    pivotTemp => this.GetComponent<RectTransform>().pivot = pivotTemp,
                    new Vector2(0.0f, 0.5f),
                    0.5f
                ).OnComplete(() =>
                {
                    this.gameObject.SetActive(false);
                });
                m_closePanelTween.SetId(m_closePanelTweenId);

                this.m_isOpen = false;


                if(this.ClosePanelAction != null)
                {
                    this.ClosePanelAction.Invoke();
                }
            }
        }

        /// <summary>
        /// Call this before any Open/Close; otherwise the tweens already started keep the earlier
        /// ids and will not be killed by the new ones.
        /// </summary>
        protected void setTweenIds(string openPanelTweenId, string closePanelTweenId)
        {
            m_openPanelTweenId = openPanelTweenId;
            m_closePanelTweenId = closePanelTweenId;
        }
    }
}
