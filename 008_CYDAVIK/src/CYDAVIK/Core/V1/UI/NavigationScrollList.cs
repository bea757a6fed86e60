/*
 * Keeps a list of the active, layout-taking children of a content RectTransform, tracks one
 * selected item, and slides the content along one axis so that item lines up with a start
 * position. Previous and next buttons step the selected index, clamping at the ends or wrapping
 * around, then reselect, reposition and raise events. Button listeners are added in OnEnable and
 * removed in OnDisable, and the button setters move them when a button is swapped. Awake collects
 * the children, and Start selects and positions the saved index. Initialize repeats that whole
 * sequence with new settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;    
using UnityEngine.Events;

namespace CYDAVIK.Core.V1.UI
{
	/// <summary>
	/// Navigation List.
	/// 
	/// This is based off of the Unity UI ScrollRect class design, but instead of scrolling through items, each 
	/// item is navigated to through next and Previous buttons.
	/// </summary>
	[SelectionBase, RequireComponent(typeof(RectTransform))]
	public class NavigationScrollList : UIBehaviour, IPointerClickHandler, ICanvasElement, IScrollHandler, ILayoutGroup, ILayoutController
	{
		#region MAIN_OBJECT
		[Space]
		[SerializeField]
		private RectTransform m_Content;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		public enum Orientation
		{
			VERTICAL,
			HORIZONTAL,
		}
		[SerializeField]
		private Orientation m_Orientation;
		public Orientation orientation { get { return m_Orientation; } set { m_Orientation = value; } }

		public enum NavigationMode
		{
			CLAMPED,
			INFINITE,
		}
		[SerializeField]
		private NavigationMode m_NavigationMode;
		public NavigationMode navigationMode { get { return m_NavigationMode; } set { m_NavigationMode = value; } }
		#endregion

		#region BUTTONS
		[Space]
		[SerializeField]
		private Button m_previousButton;
		public Button previousButton
		{
			get
			{
				return m_previousButton;
			}

			// Unhooks the old button before storing the new one, so the old button stops driving
			// this list. The (bool) cast uses Unity's object test, so a destroyed button counts as
			// absent.
			set
			{
				if ((bool)m_previousButton)
				{
                    m_previousButton.onClick.RemoveListener(PreviousButtonClicked);
				}
				m_previousButton = value;
				if ((bool)m_previousButton)
				{
                    m_previousButton.onClick.AddListener(PreviousButtonClicked);
				}
			}
		}

		[SerializeField]
		private Button m_nextButton;
		public Button nextButton
		{
			get
			{
				return m_nextButton;
			}

			set
			{
				if ((bool)m_nextButton)
				{
                    m_nextButton.onClick.RemoveListener(NextButtonClicked);
				}
				m_nextButton = value;
				if ((bool)m_nextButton)
				{
					m_nextButton.onClick.AddListener(NextButtonClicked);
				}
			}
		}

		[SerializeField]
		private Button m_selectButton;
		public Button selectButton
		{
			get
			{
				return m_selectButton;
			}

			set
			{
				if ((bool)m_selectButton)
				{
                    m_selectButton.onClick.RemoveListener(SelectButtonClicked);
				}
				m_selectButton = value;
				if ((bool)m_selectButton)
				{
					m_selectButton.onClick.AddListener(SelectButtonClicked);
				}
			}
		}

		#endregion
		#region TARGET
		/// <summary>
		/// Not saved with the scene; addChildItens rebuilds it from the content's children.
		/// </summary>
		[NonSerialized]
		private List<RectTransform> m_itensList = new List<RectTransform>();
		protected List<RectTransform> itensList { get { return m_itensList; } }

		/// <summary>
		/// Set only by selectItem; SetContentAnchoredPosition reads it, so it must be set before
		/// any repositioning.
		/// </summary>
		[Space]
		[SerializeField]
		private RectTransform m_ItemSelected;
		public RectTransform itemSelected { get { return m_ItemSelected; } }

		[SerializeField]
		private int m_ItemSelectedIndex;
		/// <summary>
		/// The value must lie within 0 to Count - 1, because selectItem reads the list at that
		/// index.
		/// </summary>
		public int itemSelectedIndex { get { return m_ItemSelectedIndex; } set { m_ItemSelectedIndex = value; selectItem(m_ItemSelectedIndex); SetContentAnchoredPosition(); } }
		#endregion

		#region EVENTS
		[Serializable]
		public class SelectPreviousItemEvent : UnityEvent { }
		[Serializable]
		public class SelectNextItemEvent : UnityEvent { }
		[Serializable]
		public class SelectItemEvent : UnityEvent { }
		[Serializable]
		public class ScrollListEvent : UnityEvent<int> { }

		/// <summary>
		/// onPrevious and onNext fire on every click, even when clamping leaves the index where it
		/// was; onChangeSelection fires only when the index actually changes.
		/// </summary>
		[SerializeField] private SelectPreviousItemEvent m_OnPrevious = new SelectPreviousItemEvent();
		public SelectPreviousItemEvent onPrevious { get { return m_OnPrevious; } set { m_OnPrevious = value; } }

		[SerializeField] private SelectNextItemEvent m_OnNext = new SelectNextItemEvent();
		public SelectNextItemEvent onNext { get { return m_OnNext; } set { m_OnNext = value; } }

		[SerializeField] private SelectItemEvent m_OnSelect = new SelectItemEvent();
		public SelectItemEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }

		[SerializeField] private ScrollListEvent m_OnChangeSelection = new ScrollListEvent();
		public ScrollListEvent onChangeSelection { get { return m_OnChangeSelection; } set { m_OnChangeSelection = value; } }
		#endregion

		#region INTERNAL_VARS
		/// <summary>
		/// Set to true by the PostLayout rebuild and cleared in OnDisable; EnsureChildrenReorder
		/// forces a canvas update while it is still false.
		/// </summary>
		private bool m_reorderedChildren;

		private Vector2 m_ContentStartPosition = Vector2.zero;
		private RectTransform m_ViewRect;

		/// <summary>
		/// Cached on first use; RequireComponent guarantees the transform is a RectTransform.
		/// </summary>
		protected RectTransform viewRect
		{
			get
			{
				if (m_ViewRect == null)
					m_ViewRect = (RectTransform)transform;
				return m_ViewRect;
			}
		}

		protected DrivenRectTransformTracker m_Tracker;

		#endregion

		public void LayoutComplete()
		{ }

		public void GraphicUpdateComplete()
		{ }

		protected override void Awake()
		{
			addChildItens();
		}

		protected override void Start()
		{
			selectItem(m_ItemSelectedIndex);
			// Invoke looks the method up by name after a 0.01 second delay, so renaming
			// SetContentAnchoredPosition would silently stop this call.
			Invoke("SetContentAnchoredPosition", 0.01f);
		}

		/// <summary>
		/// When the list is already enabled, buttons go through the property setters so listeners
		/// move to them; otherwise they are assigned to fields and OnEnable adds the listeners.
		/// </summary>
		public void Initialize(NavigationMode navigation, Orientation orientation, Button previousButton, Button nextButton, Button selectButton, int itemSelected)
		{
			m_Orientation = orientation;
			m_NavigationMode = navigation;
			if (isActiveAndEnabled)
			{
				this.previousButton = previousButton;
				this.nextButton = nextButton;
				this.selectButton = selectButton;
			}
			else
			{
				m_previousButton = previousButton;
				m_nextButton = nextButton;
				m_selectButton = selectButton;
			}
			// Written to the field rather than the property, so selection and positioning run only
			// once, after the list below has been rebuilt.
			m_ItemSelectedIndex = itemSelected;

			addChildItens();
			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
		}

		/// <summary>
		/// Keeps sibling order and skips non-RectTransform children, inactive children and children
		/// whose ILayoutIgnorer ignores layout. Awake calls it, so m_Content must already be
		/// assigned by then.
		/// </summary>
		protected void addChildItens()
		{
			m_itensList.Clear();
			for (int i = 0; i < m_Content.childCount; i++)
			{
				RectTransform rectTransform = m_Content.GetChild(i) as RectTransform;
				if (rectTransform == null)
					continue;

				ILayoutIgnorer ignorer = rectTransform.GetComponent(typeof(ILayoutIgnorer)) as ILayoutIgnorer;

				if (rectTransform.gameObject.activeInHierarchy)
				{
					if (ignorer == null || !ignorer.ignoreLayout)
						m_itensList.Add(rectTransform);
				}
			}
		}

		protected override void OnEnable()
		{
            base.OnEnable();

			if ((bool)m_previousButton)
			{
                m_previousButton.onClick.AddListener(PreviousButtonClicked);
			}

			if ((bool)m_nextButton)
			{
				m_nextButton.onClick.AddListener(NextButtonClicked);
			}

			if ((bool)m_selectButton)
			{
				m_selectButton.onClick.AddListener(SelectButtonClicked);
			}

            // Registering here is what makes Rebuild run during layout passes; OnDisable
            // unregisters.
            CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
            m_Tracker.Clear();
		}


        protected override void OnDisable()
        {
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);

            if ((bool)m_previousButton)
            {
                m_previousButton.onClick.RemoveListener(PreviousButtonClicked);
            }

            if ((bool)m_nextButton)
            {
                m_nextButton.onClick.RemoveListener(NextButtonClicked);
            }

            if ((bool)m_selectButton)
            {
                m_selectButton.onClick.RemoveListener(SelectButtonClicked);
            }

            // Cleared so that, after re-enabling, children wait for a fresh post-layout pass.
            m_reorderedChildren = false;

            base.OnDisable();
		}	

		/// <summary>
		/// OnScroll relies on this and does nothing while content is unassigned.
		/// </summary>
		public override bool IsActive()
		{
			return base.IsActive() && m_Content != null;
		}

		private void EnsureChildrenReorder()
		{
			if (!m_reorderedChildren && !CanvasUpdateRegistry.IsRebuildingLayout())
				Canvas.ForceUpdateCanvases();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;
		}

		/// <summary>
		/// Only the PostLayout stage marks the children as laid out; every other stage is ignored.
		/// </summary>
		public virtual void Rebuild(CanvasUpdate executing)
		{
			if (executing != CanvasUpdate.PostLayout)
				return;

			m_reorderedChildren = true;
		}

		/// <summary>
		/// Example, horizontal with a start x of 0: the item sits at x = 300 with width 200 and
		/// pivot 0.5. Then val = -(300 + 0 - 100) = -200, so the content moves to x = -200 and the
		/// item's left edge (300 - 100) lands on the start position. The vertical branch works the
		/// same way with height and pivot.y.
		/// </summary>
		protected virtual void SetContentAnchoredPosition()
		{
			if (m_Orientation == Orientation.HORIZONTAL)
			{
				float val = -(m_ItemSelected.anchoredPosition.x + m_ContentStartPosition.x - (m_ItemSelected.rect.width * m_ItemSelected.pivot.x));

				Vector2 newPosition = new Vector2(m_ContentStartPosition.x + val, m_Content.anchoredPosition.y);
				m_Content.anchoredPosition = newPosition;
			}
			else
			{
				float val = -(m_ItemSelected.anchoredPosition.y + m_ContentStartPosition.y - (m_ItemSelected.rect.height * m_ItemSelected.pivot.y));

				Vector2 newPosition = new Vector2(m_Content.anchoredPosition.x, m_ContentStartPosition.y + val);
				m_Content.anchoredPosition = newPosition;
			}
		}

		#region BUTTONS_CALLBACKS
		/// <summary>
		/// Example with 5 items at index 0: the index drops to -1, then becomes 4 in INFINITE mode
		/// and 0 in CLAMPED mode. In CLAMPED mode the index is unchanged, so onChangeSelection is
		/// not raised.
		/// </summary>
		public virtual void PreviousButtonClicked()
		{
			int previousIndex = m_ItemSelectedIndex;
			m_ItemSelectedIndex--;

			if (m_ItemSelectedIndex < 0)
			{
				if (m_NavigationMode == NavigationMode.INFINITE)
				{
					m_ItemSelectedIndex = m_itensList.Count - 1;
				}
				else
				{
					m_ItemSelectedIndex = 0;
				}
			}

			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
			m_OnPrevious.Invoke();
			if (m_ItemSelectedIndex != previousIndex)
				m_OnChangeSelection.Invoke(m_ItemSelectedIndex);
		}

		/// <summary>
		/// Example with 5 items at index 4: the index rises to 5, then becomes 0 in INFINITE mode
		/// and stays at 4 in CLAMPED mode.
		/// </summary>
		private void NextButtonClicked()
		{
			int previousIndex = m_ItemSelectedIndex;
			m_ItemSelectedIndex++;

			if (m_ItemSelectedIndex >= m_itensList.Count)
			{
				if (m_NavigationMode == NavigationMode.INFINITE)
				{
					m_ItemSelectedIndex = 0;
				}
				else
				{
					m_ItemSelectedIndex = m_itensList.Count - 1;
				}
			}

			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
			m_OnNext.Invoke();
			if (m_ItemSelectedIndex != previousIndex)
				m_OnChangeSelection.Invoke(m_ItemSelectedIndex);
		}

		/// <summary>
		/// Reselects the current item only if it is still in the list; it raises no event and does
		/// not reposition.
		/// </summary>
		private void SelectButtonClicked()
		{
			if (indexOf(m_ItemSelected) < 0)
				return;

			selectItem(indexOf(m_ItemSelected));
		}
		#endregion

		#region ITEMS_METHODS
		/// <summary>
		/// Objects that are not in the list are ignored instead of changing the selection.
		/// </summary>
		public void selectItem(RectTransform itemObject)
		{
			if (indexOf(itemObject) < 0)
				return;

            selectItem(indexOf(itemObject));
		}

		/// <summary>
		/// GetRange throws if itemNum is outside 0 to Count - 1. Only m_ItemSelected changes;
		/// m_ItemSelectedIndex is left for the caller to keep in step.
		/// </summary>
		public void selectItem(int itemNum)
		{
			RectTransform itemSelected = m_itensList.GetRange(itemNum, 1)[0];
			m_ItemSelected = itemSelected;
		}

		public int indexOf(RectTransform itemObject)
		{
			return m_itensList.IndexOf(itemObject);
		}

		/// <summary>
		/// Changes only the list and the parent; m_ItemSelected and m_ItemSelectedIndex stay as
		/// they were, so the same item is repositioned.
		/// </summary>
		public void AddItem(RectTransform newItem)
		{
			m_itensList.Add(newItem);
			newItem.parent = m_Content;
			SetContentAnchoredPosition();
		}

		public void AddItemAtPosition(RectTransform newItem, int pos)
		{
			m_itensList.Insert(pos, newItem);
			newItem.parent = m_Content;
			SetContentAnchoredPosition();
		}

		/// <summary>
		/// This overload also detaches the item from its parent and repositions; the index overload
		/// below only drops the list entry.
		/// </summary>
		public void RemoveItem(RectTransform itemToRemove)
		{
			m_itensList.Remove(itemToRemove);
			itemToRemove.parent = null;
			SetContentAnchoredPosition();
		}

		public void RemoveItem(int indexToRemove)
		{
			m_itensList.RemoveAt(indexToRemove);
		}
		#endregion

		/// <summary>
		/// Explicit interface members that route the canvas registry to the UIBehaviour transform
		/// and IsDestroyed.
		/// </summary>
		Transform ICanvasElement.transform
		{
			get
			{
				return transform;
			}
		}

		bool ICanvasElement.IsDestroyed()
		{
			return IsDestroyed();
		}
	}
}
