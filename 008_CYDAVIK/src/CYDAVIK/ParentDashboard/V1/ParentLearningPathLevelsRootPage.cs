using UnityEngine;

using CYDAVIK.UI.V1;
using DG.Tweening;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	/// <summary>
	/// Horizontal carousel of the learning path level panels, moved by chevrons with a half-second
	/// slide. It opens on the level chosen on the landing page.
	/// </summary>
	public class ParentLearningPathLevelsRootPage : GroupedPage
	{
		public const int MIN_PAGE = 1;
		public const int MAX_PAGE = 5;

		const string CONTENT_PATH = "Content/UIPanel/CenterPanel/Content";
		const string LEFT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron";
		const string RIGHT_CHEVRON_PATH = "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron";

		private List<RectTransform> m_subPages;
		private Transform m_contentTransform;
		private int m_currentPage;
		private float m_tweenDuration = 0.5f;

		/// <summary>
		/// Cleared on a chevron tap and set again when the slide ends, so taps during a tween are
		/// ignored.
		/// </summary>
		private bool m_allowPageChange = true;

		private Dictionary<string, System.Action> m_childActions;

		public Transform Content
		{
			get
			{
				if (m_contentTransform == null)
				{
					m_contentTransform = transform.Find(CONTENT_PATH);
				}

				return m_contentTransform;
			}
		}

		public List<RectTransform> SubPages
		{
			get
			{
				if (m_subPages == null)
				{
					m_subPages = new List<RectTransform>();
				}
				return m_subPages;
			}
		}

		public int CurrentPage
		{
			get { return m_currentPage; }
		}

		protected override void Awake()
		{
			m_childActions = new Dictionary<string, System.Action>()
			{
				{ "BackButton", OnBackPressed },
				{ "LeftChevron", OnLeftChevron },
				{ "RightChevron", OnRightChevron }
			};
			base.Awake();
		}

		protected override void Start()
		{
			InitContent();

			base.Start();
		}

		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			System.Action childAction;
			if (m_childActions.TryGetValue(child.name, out childAction))
			{
				pointerEventHandler.OnTapAction += childAction;
			}
		}

		/// <summary>
		/// Runs in Start, so the loader must have filled SubPages by then.
		/// </summary>
		public void InitContent()
		{
			m_currentPage = Mathf.Clamp(ParentLearningPathLandingPage.initialPage, MIN_PAGE, MAX_PAGE);

			foreach (var childPage in SubPages)
			{
				childPage.gameObject.SetActive(true);
			}

			if (SubPages.Count > 0)
			{
				Vector3 position = Content.localPosition;
				Content.localPosition = new Vector3(position.x - SubPages[0].rect.width * (m_currentPage - 1), position.y, position.z);
			}

			UpdateChevrons();
		}

		void UpdateChevrons()
		{
			SetChevron(LEFT_CHEVRON_PATH, m_currentPage > MIN_PAGE);
			SetChevron(RIGHT_CHEVRON_PATH, m_currentPage < MAX_PAGE);
		}

		void SetChevron(string path, bool enabled)
		{
			Transform chevron = transform.Find(path);
			if (chevron != null)
			{
				chevron.gameObject.SetActive(enabled);
			}
		}

		/// <summary>
		/// Slides the content by one panel width: +1 shows the next level, -1 the previous one.
		/// </summary>
		void MovePage(int direction)
		{
			int page = Mathf.Clamp(m_currentPage + direction, MIN_PAGE, MAX_PAGE);
			if (page == m_currentPage || SubPages.Count == 0)
			{
				m_allowPageChange = true;
				return;
			}

			m_currentPage = page;
			UpdateChevrons();
			float width = SubPages[0].rect.width;
			Content.DOLocalMoveX(Content.localPosition.x - direction * width, m_tweenDuration).OnComplete(() => { m_allowPageChange = true; });
		}

		private void OnBackPressed()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		void OnRightChevron()
		{
			if (m_allowPageChange)
			{
				m_allowPageChange = false;
				MovePage(1);
			}
		}

		void OnLeftChevron()
		{
			if (m_allowPageChange)
			{
				m_allowPageChange = false;
				MovePage(-1);
			}
		}
	}
}
