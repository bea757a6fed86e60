using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	/// <summary>
	/// Base of the menus that slide in and out of the screen (ticket machine, side trays, selectors).
	/// Show and Hide route to the slide that m_inDirection and m_outDirection name; a derived menu
	/// overrides the slide to move its own panel and calls the base first.
	/// </summary>
	public class PopInMenu : MonoBehaviour
	{
		public enum Direction
		{
			IN_FROM_RIGHT,
			IN_FROM_LEFT,
			IN_FROM_TOP,
			IN_FROM_BOTTOM,
			OUT_TO_RIGHT,
			OUT_TO_LEFT,
			OUT_TO_TOP,
			OUT_TO_BOTTOM
		}

		private const float SLIDE_DURATION = 0.5f;

		[SerializeField]
		protected Button m_closeButton;

		protected Direction m_inDirection = Direction.IN_FROM_RIGHT;
		protected Direction m_outDirection = Direction.OUT_TO_RIGHT;

		/// <summary>
		/// Set to false before base.Awake when the menu has no close button of its own.
		/// </summary>
		protected bool m_isCloseButtonRequired = true;
		protected bool m_isInitialized;
		protected bool m_isShown;

		public bool isShown { get { return m_isShown; } }

		public Button CloseButton { get { return m_closeButton; } }

		protected virtual void Awake()
		{
			if (m_isCloseButtonRequired && m_closeButton != null)
			{
				m_closeButton.onClick.AddListener(Hide);
			}
		}

		public virtual void Show()
		{
			m_isShown = true;
			switch (m_inDirection)
			{
				case Direction.IN_FROM_LEFT: InFromLeft(); break;
				case Direction.IN_FROM_TOP: InFromTop(); break;
				case Direction.IN_FROM_BOTTOM: InFromBottom(); break;
				default: InFromRight(); break;
			}
		}

		public virtual void Hide()
		{
			m_isShown = false;
			switch (m_outDirection)
			{
				case Direction.OUT_TO_LEFT: OutToLeft(); break;
				case Direction.OUT_TO_TOP: OutToTop(); break;
				case Direction.OUT_TO_BOTTOM: OutToBottom(); break;
				default: OutToRight(); break;
			}
		}

		/// <summary>
		/// The right slide is the panel's own: derived menus tween it to where their layout needs.
		/// </summary>
		protected virtual void InFromRight() { }
		protected virtual void OutToRight() { }

		protected virtual void InFromLeft() { Slide(Vector2.zero); }
		protected virtual void OutToLeft() { Slide(new Vector2(-Size().x, 0f)); }
		protected virtual void InFromTop() { Slide(Vector2.zero); }
		protected virtual void OutToTop() { Slide(new Vector2(0f, Size().y)); }
		protected virtual void InFromBottom() { Slide(Vector2.zero); }
		protected virtual void OutToBottom() { Slide(new Vector2(0f, -Size().y)); }

		private Vector2 Size()
		{
			RectTransform rect = GetComponent<RectTransform>();
			return rect != null ? rect.rect.size : Vector2.zero;
		}

		private void Slide(Vector2 anchoredPosition)
		{
			RectTransform rect = GetComponent<RectTransform>();
			if (rect != null)
			{
				rect.DOAnchorPos(anchoredPosition, SLIDE_DURATION);
			}
		}
	}
}
