/*
 * Drives a horizontal carousel of five curriculum level pages, with a sub-header strip that slides
 * alongside it. InitContent takes the level chosen on the landing page, clamps it to 1 to 5 and
 * offsets both strips so that level is in view. The chevrons then tween both strips one page at a
 * time. UpdatePageState keeps m_currentPage in range, logs a view analytics event for the shown
 * level and hides any chevron that would step past an end. m_allowPageChange blocks further
 * chevron taps until a tween completes.
 */
using UnityEngine;

using CYDAVIK.UI.V1;
using DG.Tweening;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using System;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentCurriculumLevelsRootPage : GroupedPage
	{
		#region Definitions

		/// <summary>
		/// Tells UpdatePageState whether to take the starting level from the landing page or to
		/// step one page up or down.
		/// </summary>
		private enum PageStateModifier
		{
			INITIALIZE,
			INCREASE,
			DECREASE
		}


		public const int MIN_PAGE = 1;
		public const int MAX_PAGE = 5;

		const string CONTENT_CAM_PATH = "ContentCamera";
		const string BACK_TO_SCENE_NAME = "ParentCurriculumLanding";

		#endregion
		#region Internal

		private Camera m_contentCamera;
		private List<RectTransform> m_subPages;
		private List<RectTransform> m_subHeaders;


		private Transform m_contentTransform;
		private Transform m_subHeaderContentTransform;

		private RectTransform m_contentRectTransform;
		private RectTransform m_subHeaderContentRectTransform;
		private GameObject m_leftChevron;
		private GameObject m_rightChevron;

		/// <summary>
		/// One-based index of the level in view, kept within MIN_PAGE and MAX_PAGE by
		/// UpdatePageState.
		/// </summary>
		private int m_currentPage;

		float m_tweenDuration = 0.5f;

		/// <summary>
		/// A chevron tap clears this flag and a tween completion callback sets it again, so taps
		/// during the 0.5 second slide are ignored.
		/// </summary>
		bool m_allowPageChange = true;

		const string ASSETS_KEY = "ParentsHome";


		const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
		const string SUBHEADER_CONTENT_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content";

		const string LEFT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron";
		const string RIGHT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron";


		Dictionary<string, System.Action> m_childActions;
		Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
		#endregion
		#region Public

		public Camera ContentCamera
		{
			get
			{
				if (m_contentCamera == null)
				{
					m_contentCamera = transform.Find (CONTENT_CAM_PATH).GetComponent<Camera> ();
				}

				return m_contentCamera;
			}
		}

		public Transform Content
		{
			get
			{
				// Found once and cached; if Find returns null, the null is cached and the search
				// runs again on the next access.
				if (m_contentTransform == null)
				{
					m_contentTransform = transform.Find (CONTENT_PATH);
				}

				return m_contentTransform;
			}
		}

		Transform SubHeaderContent
		{
			get
			{
				if( m_subHeaderContentTransform == null )
				{
					m_subHeaderContentTransform = transform.Find( SUBHEADER_CONTENT_PATH );
				}

				return m_subHeaderContentTransform;
			}
		}

		public List<RectTransform> SubPages
		{
			get
			{
				if (m_subPages == null)
				{
					m_subPages = new List<RectTransform> ();
				}
				return m_subPages;
			}
		}


		public List<RectTransform> SubHeaders
		{
			get
			{
				if (m_subHeaders == null)
				{
					m_subHeaders = new List<RectTransform>();
				}
				return m_subHeaders;
			}
		}


		public GameObject LeftChevron
		{
			get
			{
				// A missing chevron is logged and left null, and the search repeats on the next
				// access; SetLeftChevron and SetRightChevron skip a null chevron.
				if( m_leftChevron == null )
				{
					Transform leftTransform = transform.Find( LEFT_CHEVRON_PATH );
					if( leftTransform != null )
					{
						m_leftChevron = leftTransform.gameObject;
					}
					else
					{
						Debug.LogError( "Could not locate the Left Chevron gameobject at path: " + LEFT_CHEVRON_PATH );
						m_leftChevron = null;
					}
				}
					

				return m_leftChevron;
			}
		}


		public GameObject RightChevron
		{
			get
			{
				if( m_rightChevron == null )
				{
					Transform rightTransform = transform.Find( RIGHT_CHEVRON_PATH );
					if( rightTransform != null )
					{
						m_rightChevron = rightTransform.gameObject;
					}
					else
					{
						Debug.LogError( "Could not locate the Right Chevron gameobject at path: " + RIGHT_CHEVRON_PATH );
						m_rightChevron = null;
					}
				}


				return m_rightChevron;
			}
		}

		public int CurrentPage
		{
			get
			{
				return m_currentPage;
			}
		}

		#endregion
		#region Pages implementation

		protected override void Awake()
		{
			// Set up child actions
			m_childActions = new Dictionary<string, System.Action>()
			{
				{ "BackButton", OnBackPressed },
				{ "LeftChevron", OnLeftChevron },
				{ "RightChevron", OnRightChevron }
			};
			// base.Awake runs only after the map above exists, because SetupPointerEventHandler
			// dereferences m_childActions.
			base.Awake();
		}

		protected override void Start()
		{
			InitContent();

			base.Start();
		}

		#endregion
		#region GroupedPage implementation

		protected override void SetupPointerEventHandler( GameObject child, PointerEventHandler pointerEventHandler )
		{
			Debug.Log("SetupPointerEventHandler " + child.name);
			System.Action childAction;
			if( m_childActions.TryGetValue( child.name, out childAction ) )
			{
				pointerEventHandler.OnTapAction += childAction;
			}
		}


		void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator( false );


			if(m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");

				return;
			}
		}

		public void InitContent()
		{
			// Set up inital page position
			UpdatePageState( PageStateModifier.INITIALIZE );

			m_contentRectTransform = Content.GetComponent<RectTransform>();
			m_subHeaderContentRectTransform = SubHeaderContent.GetComponent<RectTransform>();

			foreach( var childPage in SubPages )
			{
				childPage.gameObject.SetActive( true );
			}

			// Add sub headers to list
			for( int c = 0; c < SubHeaderContent.childCount; c++ )
			{
				// SubHeaders is filled from the sub-header content's direct children in sibling
				// order, and a second call would append them again, so InitContent must run only
				// once.
				SubHeaders.Add( SubHeaderContent.GetChild( c ).GetComponent<RectTransform>() );
			}


			// Move content rect transform left by one panel width for each subpage
			float subPageWidth = SubPages[0].rect.width;
			// Both strips treat every page as equal in width and use the first page and the first
			// header as the unit; with no level pages or headers, these indexes throw.
			float subHeaderWidth = SubHeaders[0].rect.width;

			// Counts pages from level 1: for example, initialPage 3 with 800-wide pages gives 2 *
			// 800 = 1600, so the content moves left by 1600 and level 3 is in view.
			int numSubPageWidthsToMove = ParentCurriculumLandingPage.initialPage - 1;

			float startingPageXPos = subPageWidth * numSubPageWidthsToMove;
			float startingHeaderXPos = subHeaderWidth * numSubPageWidthsToMove;

			m_contentRectTransform.localPosition = new Vector3(
				m_contentRectTransform.localPosition.x - startingPageXPos,
				m_contentRectTransform.localPosition.y,
				m_contentRectTransform.localPosition.z );

			m_subHeaderContentRectTransform.localPosition = new Vector3(
				m_subHeaderContentRectTransform.localPosition.x - startingHeaderXPos,
				m_subHeaderContentRectTransform.localPosition.y,
				m_subHeaderContentRectTransform.localPosition.z );
		}

		/// <summary>
		/// At level 1 only the right chevron shows, at level 5 only the left, and in between both.
		/// Hiding them is what stops paging past either end, since OnPageLeft and OnPageRight move
		/// the strips whatever the clamp returns.
		/// </summary>
		void UpdateChevrons()
		{
			if( m_currentPage == MIN_PAGE )
			{
				SetLeftChevron( false );
				SetRightChevron( true );
			}
			else if( m_currentPage == MAX_PAGE )
			{
				SetRightChevron( false );
				SetLeftChevron( true );
			}
			else
			{
				SetRightChevron( true );
				SetLeftChevron( true );
			}
		}

		void SetLeftChevron( bool enabled )
		{
			if( LeftChevron != null )
			{
				LeftChevron.SetActive( enabled );
			}
		}

		void SetRightChevron( bool enabled )
		{
			if( RightChevron != null )
			{
				RightChevron.SetActive( enabled );
			}
		}

		void UpdatePageState( PageStateModifier modifier )
		{
			switch( modifier )
			{
				case PageStateModifier.INITIALIZE:
					// Get initial page from parent curriculum landing page and clamp the value
					m_currentPage = Mathf.Clamp( ParentCurriculumLandingPage.initialPage, MIN_PAGE, MAX_PAGE );
					break;

				case PageStateModifier.INCREASE:
					// The increment is written to m_currentPage before Clamp runs, and the clamped
					// result then overwrites it, so 5 + 1 = 6 is stored back as 5.
					m_currentPage = Mathf.Clamp( m_currentPage += 1, MIN_PAGE, MAX_PAGE );
					break;
				case PageStateModifier.DECREASE:
					m_currentPage = Mathf.Clamp( m_currentPage -= 1, MIN_PAGE, MAX_PAGE );
					break;
			}

			// Logged on every state change, the initial one included, with the level number as the
			// last path segment.
			ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(
				"native member" + "::" + "native curriculum overview" + "::" + "native curriculum overview level" + "::" + m_currentPage,
				"native member" + "::" + "native parents",
				"native member" + "::" + "native curriculum overview" + "::" + "native curriculum overview level" + "::" + m_currentPage,
				forceSend: false);

			AnalyticsReceiver.instance.LogEvent(viewEvent);

			// Update Chevrons
			UpdateChevrons();
		}


		void OnPageLeft()
		{
			UpdatePageState( PageStateModifier.DECREASE );

			// The content strip moves by one level page width, while the header strip moves by its
			// own width divided by the header count; for example, a 1500-wide header strip with 5
			// headers moves 300.
			var width = SubPages[0].rect.width;

			// Both tweens call OnFinishedPageLeft on completion, and since they share a duration
			// either callback re-enables paging.
			m_contentRectTransform.DOLocalMoveX( m_contentRectTransform.localPosition.x + width, m_tweenDuration ).OnComplete( OnFinishedPageLeft );

			width = m_subHeaderContentRectTransform.rect.width / SubHeaders.Count;

			m_subHeaderContentRectTransform.DOLocalMoveX( m_subHeaderContentRectTransform.localPosition.x + width, m_tweenDuration ).OnComplete( OnFinishedPageLeft );
		}


		void OnFinishedPageLeft()
		{
			m_allowPageChange = true;
		}
			


		void OnPageRight()
		{
			UpdatePageState( PageStateModifier.INCREASE );

			var width = SubPages[0].rect.width;

			m_contentRectTransform.DOLocalMoveX( m_contentRectTransform.localPosition.x - width, m_tweenDuration ).OnComplete( OnFinishedPageRight );

			width = m_subHeaderContentRectTransform.rect.width / SubHeaders.Count;

			m_subHeaderContentRectTransform.DOLocalMoveX( m_subHeaderContentRectTransform.localPosition.x - width, m_tweenDuration ).OnComplete( OnFinishedPageRight );
		}


		void OnFinishedPageRight()
		{
			m_allowPageChange = true;
		}

		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			if (data.m_payload != null)
			{
				var m_payload = data.m_payload;
				m_audioAssets = m_payload.m_assets[ASSETS_KEY];
			}
			else
			{
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}


			PreloadAudioButtons();
		}

		private void OnBackPressed()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		void OnRightChevron()
		{
			// Taps during a slide are dropped, not queued.
			if( m_allowPageChange )
			{
				m_allowPageChange = false;
				this.OnPageRight();
			}
		}

		void OnLeftChevron()
		{
			if( m_allowPageChange )
			{
				m_allowPageChange = false;
				this.OnPageLeft();
			}
		}
		#endregion
	}
}
