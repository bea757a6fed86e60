using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	/// <summary>
	/// Base class for a modal (popup) UI window. Derive from this for custom UI modal windows.
	/// </summary>
	public abstract class Modal : Window, ICancelHandler, IPointerClickHandler
	{
		[SerializeField]
		protected ModalType m_modalType;
		
		[SerializeField]
		internal Text m_title;
		
		[SerializeField]
		internal Text m_message;

        [SerializeField]
        internal TMPro.TextMeshProUGUI m_titlePro;

        [SerializeField]
        internal TMPro.TextMeshProUGUI m_messagePro;

        [SerializeField]
		protected TextButton m_acceptButton;
		
		[SerializeField]
		protected CanvasGroup m_canvasGroup;
		
		/// <summary>
		/// Called when the player confirms the popup
		/// </summary>
		public System.Action Accept;
		
		/// <summary>
		/// Called when the player cancels the popup
		/// </summary>
		public System.Action Cancel;
		
		/// <summary>
		/// Called when the player loses focus on the popup
		/// </summary>
		public System.Action LoseFocus;	
		
		public enum ModalType
		{
			LARGE_WITH_IMAGE,
			LARGE_NO_IMAGE,
			SMALL_WITH_IMAGE,
			SMALL_NO_IMAGE,
		}

        /// <summary>
        /// The accept button listener is added here once, so a modal is expected to be awake only
        /// once per instance.
        /// </summary>
        override protected void Awake()
        {
            base.Awake();
            if (m_canvasGroup == null)
            {
                m_canvasGroup = gameObject.GetComponent<CanvasGroup>();
                if (m_canvasGroup == null)
                {
                    Debug.LogError("No CanvasGroup found on this UI component");
                }
            }

            // Selecting the modal lets it receive ICancelHandler events such as the cancel input.
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);

            if (m_acceptButton != null)
            {
                m_acceptButton.onClick.AddListener(OnAcceptButton);
            }
        }
		
		public virtual void OnCancel(BaseEventData baseEventData)
		{
			OnCancelButton();
		}
		
		/// <summary>
		/// Clicking the modal selects it again so cancel input keeps reaching it.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData pointerEventData)
		{
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
		
		/// <summary>
		/// Show this modal, make possitive action available
		/// </summary>
		public virtual void Show()
		{
			// Show and Hide change only alpha; raycasts and interactability of the CanvasGroup are
			// left as they are.
			m_canvasGroup.alpha = 1.0f;
		}
		
		/// <summary>
		/// Hides this modals, make possitive action disabled
		/// </summary>
		public virtual void Hide()
		{
			m_canvasGroup.alpha = 0f;
		}
		
        /// <summary>
        /// Closes this modal and notifies listener of Lose Focus
        /// </summary>
		public virtual void Close()
		{
            
            // LoseFocus runs before the window closes, so listeners can still read the modal's
            // state.
            if (LoseFocus != null)
			    LoseFocus();
			
			CloseWindowImediately();
		}
		
		/// <summary>
		/// Called when clicking Accept Button
		/// </summary>
		protected virtual void OnAcceptButton()
		{
			// Accept is invoked before Close, so LoseFocus fires after Accept.
			if (Accept != null)
				Accept();
			
			Close();
		}
		
		/// <summary>
		/// Called when clicking Cancel Button
		/// </summary>
		protected virtual void OnCancelButton()
		{
			if (Cancel != null)
				Cancel();
			
			Close();
		}
		
        /// <summary>
        /// Handle 'BackButton' pressed on Native OS
        /// </summary>
		public override void HandleNativeBackButtonPressed()
		{
			// The native back button counts as a cancel: Cancel runs, then the modal closes.
			OnCancelButton();
		}

        /// <summary>
        /// Set the title of the modal window
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            // Both the legacy Text and the TextMesh Pro field are updated when both are assigned,
            // so either kind of prefab works.
            if (m_title != null)
            {
                m_title.text = title;
            }
            if (m_titlePro != null)
            {
                m_titlePro.text = title;
            }
        }

        /// <summary>
        /// Set the message/main text of the modal windowssss
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(string message)
        {
            if (m_message != null)
            {
                m_message.text= message;
            }
            if (m_messagePro != null)
            {
                m_messagePro.text= message;
            }
        }

		/// <summary>
		/// Bundle to pass arguments to the modal
		/// </summary>
		public class Parameters
		{
			public string m_title;
			public string m_message;
			public System.Action m_acceptCallback;
			public System.Action m_cancelCallback;
		}
	}
}
