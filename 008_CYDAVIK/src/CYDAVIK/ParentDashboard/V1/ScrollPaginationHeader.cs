/*
 * Snaps a horizontal ScrollRect to whole pages after a drag or a next-button press.
 * ScrollController derives the page count and scrollbar step from the viewport and content sizes.
 * ScrollPagination sets up in two delayed steps, PreInit at 0.1 s and then Init at 0.2 s. It then
 * compares drag movement to a threshold, chooses a target page and sends the page number through
 * Transmitter before tweening the content with DOTween. SkipButtonController asks the home loader
 * to save the seen-intro state and initialize again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using System;
using CYDAVIK.ParentDashboard.V1;
using DG.Tweening;

namespace CYDAVIK.ParentDashboard.V1
{
	// ScrollController Class
	// ========================================
	public class ScrollController
	{
		public Vector2 m_pageCount;
		public Vector2 m_pageIncrement;
		public Vector2 m_maxRange;
		
		/// <summary>
		/// Example: content 3000 wide in a 1000-wide viewport gives a page count of 3 and an
		/// increment of 1 / (3 - 1) = 0.5. Scrollbar values 0, 0.5 and 1 are then the page starts,
		/// and maxRange.x is -1000 * 3 * 0.5 = -1500.
		/// </summary>
		public void Init(ScrollRect sr, RectTransform rt, RectTransform crt)
		{
			this.m_pageCount = new Vector2((float)crt.rect.width / (float)rt.rect.width, (float)crt.rect.height / (float)rt.rect.height);
			this.m_pageIncrement = new Vector2(1f / (this.m_pageCount.x - 1), 1f / (this.m_pageCount.y - 1));
			this.m_maxRange = new Vector2((float)-rt.rect.size.x * this.m_pageCount.x * this.m_pageIncrement.x, (float)rt.rect.size.y * this.m_pageCount.y * this.m_pageIncrement.y);
		}
	}

	// ScrollPagination Class
	// ========================================
	public class ScrollPagination : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Set on Awake and set to null in OnDestroy.
		/// </summary>
		public static ScrollPagination instance { get; private set; }
		void Awake()
		{ instance = this; }
		
		public Ease m_easeType = Ease.OutQuart;
		public float m_scrollThreshold;
		public float m_tweenDuration;

		private int m_pageSize;

		private LayoutElement m_LayoutElement;
		/// <summary>
		/// The scrollbar step used by OnNextButtonClick before docking.
		/// </summary>
		private readonly float SCREEN_PERCENTAGE = 0.11f;
		private ScrollDirection m_scrollDirection;
		private ScrollController m_scrollController;

		private ScrollRect m_scrollControllerSR;
		private RectTransform m_scrollControllerRT;
		private RectTransform m_scrollControllerCRT;

		private bool m_scrollControllerPass;

		public int m_totalPages;

		private Scrollbar m_scrollBarX;
		
		private	Vector2 m_pageCount;
		private	Vector2 m_pageIncrement;
		private	Vector2 m_pageTab;

		private	Vector2 m_startPos;
		private	Vector2 m_endPos;
		private	Vector2 m_movement;

		void Start ()
		{
			m_scrollControllerRT = GetComponent<RectTransform> ();
			m_scrollController = new ScrollController();

			m_LayoutElement = GetComponent<LayoutElement>();
			// Needs a LayoutElement; its minWidth, truncated to an int, is the page width used by
			// GetPageNumber.
			m_pageSize = (int)m_LayoutElement.minWidth;
			
			if( m_scrollControllerRT != null && m_scrollController != null )
			{
				// Invoke calls these by name, so they must keep their names. Init must run after
				// PreInit because it reads the results PreInit stores.
				Invoke("PreInit", 0.1f);
				Invoke("Init", 0.2f);
			}
		}

		public void PreInit()
		{
			m_scrollControllerSR = m_scrollControllerRT.GetComponent<ScrollRect>();
			if( m_scrollControllerSR != null )
			{
				m_scrollControllerCRT = m_scrollControllerSR.content;
				if( m_scrollControllerCRT != null )
				{
					m_scrollController.Init( m_scrollControllerSR, m_scrollControllerRT, m_scrollControllerCRT );
					m_scrollControllerPass = true;
				}
			}
		}

		public void Init()
		{
			if( m_scrollControllerPass )
			{
				m_pageCount = m_scrollController.m_pageCount;
				// Truncated, so a page count of 3.4 gives 3 total pages.
				m_totalPages = (int)m_scrollController.m_pageCount.x;

				m_pageIncrement = m_scrollController.m_pageIncrement;

				m_scrollBarX = m_scrollControllerSR.horizontalScrollbar;
			}
		}

		public void OnBeginDrag(PointerEventData data)
		{
			m_startPos = data.position;
		}

		public void OnDestroy()
		{
			instance = null;
		}

		public void OnEndDrag(PointerEventData data)
		{
			m_endPos = data.position;
			DockToPageTab ();
		}

		public void OnNextButtonClick()
		{
			// Fakes a leftward drag just past the threshold, which selects modifier 0 below and
			// therefore the next page boundary.
			m_startPos =new Vector2(m_scrollThreshold + 1, 0);
			m_endPos = new Vector2(0, 0);
			
			m_scrollBarX.value += SCREEN_PERCENTAGE;
			DockToPageTab ();
		}

		public void DockToPageTab()
		{
			Vector2 localScrollbar = new Vector2 (0, 0);
			Vector2 localPageCount = new Vector2 (0, 0);
			Vector2 localIncrement = new Vector2 (0, 0);
			Vector2 localModifier = new Vector2 (0, 0);

			m_movement = m_endPos - m_startPos;

			// Only the horizontal-only case docks; the other three cases leave the content where
			// it is.
			if(m_scrollControllerSR.horizontal && !m_scrollControllerSR.vertical)
			{
				m_scrollDirection = ScrollDirection.Horizontal;
			}
			else if(!m_scrollControllerSR.horizontal && m_scrollControllerSR.vertical)
			{
				m_scrollDirection = ScrollDirection.Vertical;
			}
			else if(m_scrollControllerSR.horizontal && m_scrollControllerSR.vertical)
			{
				m_scrollDirection = ScrollDirection.Omni;
			}
			else
			{
				m_scrollDirection = ScrollDirection.None;
			}

			switch (m_scrollDirection)
			{
			case ScrollDirection.None:
				break;

			case ScrollDirection.Horizontal:
				// Negative because later pages sit at more negative content x.
				m_pageTab = new Vector2 (-m_scrollControllerRT.rect.size.x, 0);

				if(m_scrollBarX!=null)
				{
					// No docking at either end of the scrollbar or when there is only one page.
					if(m_pageCount.x > 1 && m_scrollBarX.value > 0 && m_scrollBarX.value <1)
					{
					localScrollbar.x = m_scrollBarX.value;
					localPageCount.x = m_pageCount.x;
					localIncrement.x = m_pageIncrement.x;

					// A drag to the right beyond the threshold, or to the left within it, gives
					// -1. The other two cases, and zero movement, give 0.
					if(m_movement.x>0)
					{
						if(m_movement.x > m_scrollThreshold)
						{
							localModifier.x = -1;
						}
						else
						{
							localModifier.x = 0;
						}
					}
					else if(m_movement.x<0)
					{
						if(m_movement.x < -m_scrollThreshold)
						{
							localModifier.x = 0;
						}
						else
						{
							localModifier.x = -1;
						}
					}
					
					PageTween(localScrollbar, localPageCount, localIncrement, localModifier);
					}
				}
				break;

			case ScrollDirection.Vertical:
				break;

			case ScrollDirection.Omni:
				break;
			}
		}

		/// <summary>
		/// Example: position -2000 with a page size of 1000 gives page 2. A page size of zero gives
		/// 0.
		/// </summary>
		public int GetPageNumber(float position)
		{
			if(m_pageSize != 0)
			{
				return ((int) Math.Abs(position)) / m_pageSize;
			}
			return 0;
		}

		/// <summary>
		/// Chooses the first boundary x where scrollbar &lt; increment * x, then targets page x +
		/// modifier. Example: with 3 pages, increment 0.5 and the scrollbar at 0.3, x is 1.
		/// Modifier 0 then tweens to -1000 and modifier -1 tweens to 0.
		/// </summary>
		public void PageTween(Vector2 scrollbar,Vector2 pageCount,Vector2 increment,Vector2 modifier)
		{
			Vector2 tweenLocation = new Vector2 (0, 0);

			for (int x=0; x<pageCount.x; x++) 
			{
				if(scrollbar.x < increment.x * (float)x)
				{
					tweenLocation.x = m_pageTab.x * ((float)x + modifier.x);
					break;
				}
			}

			// In the horizontal case m_pageTab.y is 0, so tweenLocation.y always stays 0.
			for (int y=0; y<pageCount.y; y++) 
			{
				if(scrollbar.y < increment.y * (float)y)
				{
					tweenLocation.y = m_pageTab.y * ((float)y + modifier.y);
					break;
				}
			}

			// The page number is sent before the tween starts and is based on its target position.
			IntroPageChangedSC introPageChanged = new IntroPageChangedSC(GetPageNumber(tweenLocation.x));
			Transmitter.instance.Send<IntroPageChangedSC>(introPageChanged);

			// The snapping argument is true, so the anchored position moves in whole-pixel steps.
			m_scrollControllerCRT.DOAnchorPos (tweenLocation, m_tweenDuration, true).SetEase (m_easeType);
		}
	}
	
	// SkipButtonController Class
	// ========================================
	public class SkipButtonController : MonoBehaviour
	{
		private Button m_button;
		
		void Awake()
		{
			m_button = GetComponent<Button> ();
			m_button.onClick.AddListener(OnClick);
		}

		private void OnClick()
		{
			// Reaches the home loader through its static instance, so one must exist when the
			// button is clicked.
			ParentDashboardHomeLoader.instance.SaveSeenIntro();
			ParentDashboardHomeLoader.instance.Init(true);
		}
	}
}
