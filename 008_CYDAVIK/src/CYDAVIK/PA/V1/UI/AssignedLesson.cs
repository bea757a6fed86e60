/*
 * Shows one lesson as a collapsible row with its label, progress bar, state text and a horizontal
 * strip of activity items. Initialize builds every activity but leaves only a window of five
 * visible, and the scroll buttons move that window. Images are loaded only for visible items while
 * the row is expanded, and released otherwise.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class AssignedLesson : MonoBehaviour
	{
		public const string PREFAB_NAME_TABLET = "Tablet/AssignedLessonTablet";
		public const string PREFAB_NAME_PHONE = "Phone/AssignedLessonPhone";

		private const string TEXT_COMPLETED = "Completed";
		private const string TEXT_INPROGRESS = "In progress";
		private const string TEXT_UNASSIGNED = "Unassigned";
		private const string TEXT_NOTSTARTED = "Not started";

		[SerializeField] private TextMeshProUGUI m_lessonLabel;
		[SerializeField] private LessonProgressBar m_lessonProgressBar;
		[SerializeField] private GameObject m_parentActivity;

		[SerializeField] private Button m_buttonScrollLeft;
		[SerializeField] private Button m_buttonScrollRight;
		[SerializeField] private Scrollbar m_scrollBar;

		private Slider m_slider;

		private int m_activitiesShown = 5;
		private int m_currentMaxActivity = 5;

		// Collection of assigned activities.
		private List<ActivityLesson> m_activities = new List<ActivityLesson>();

		public TextMeshProUGUI lessonLabel
		{
			get { return m_lessonLabel; }
		}

		public LessonProgressBar lessonProgressBar
		{
			get { return m_lessonProgressBar; }
		}

		public GameObject parentActivity
		{
			get { return m_parentActivity; }
		}

		public Button buttonScrollLeft
		{
			get { return m_buttonScrollLeft; }
		}

		public Button buttonScrollRight
		{
			get { return m_buttonScrollRight; }
		}

		/// <summary>
		/// Always uses the tablet prefab; parenting with worldPositionStays false keeps the
		/// prefab's local layout under the new parent.
		/// </summary>
		public static AssignedLesson Create(Transform parent)
		{
			string prefabName = AssignedLesson.PREFAB_NAME_TABLET;
			GameObject popup = Instantiate(Resources.Load(prefabName)) as GameObject;

			AssignedLesson lessonsPopup = popup.GetComponent<AssignedLesson>();

			RectTransform rectTransform = popup.GetComponent<RectTransform>();
			rectTransform.SetParent(parent, false);

			return lessonsPopup;
		}

		/// <summary>
		/// Needs a UICollapsibleAccordion on the same object, since this method subscribes to its
		/// state changes.
		/// </summary>
		public void Initialize(AssignLessonInfo assignLesson)
		{
			m_lessonLabel.text = assignLesson.m_label;
			m_lessonProgressBar.progress = assignLesson.m_progress;
			name = assignLesson.m_label;
			SetState(assignLesson.m_lessonState);

			RectTransform rectActivities = m_parentActivity.GetComponent<RectTransform>();
			int idx = 0;
			foreach (AssignActivityInfo activity in assignLesson.assignActivityList)
			{
				ActivityLesson lessonPopup = ActivityLesson.Create(rectActivities);
				lessonPopup.Initialize(activity);
				m_activities.Add(lessonPopup);
				idx++;

				// idx is incremented before this check, so with five shown, the sixth and later
				// activities start hidden.
				if (idx > m_activitiesShown)
				{
					lessonPopup.gameObject.SetActive(false);
				}
			}

			// With five or fewer activities there is nothing to scroll, so both scroll buttons are
			// hidden.
			if (idx <= m_activitiesShown)
			{
				m_buttonScrollLeft.gameObject.SetActive(false);
				m_buttonScrollRight.gameObject.SetActive(false);
			}

			gameObject.GetComponent<UICollapsibleAccordion>().OnStateChange += (state) =>
			{
				switch (state)
				{
					case UICollapsibleAccordion.State.Collapsed:
						UpdateActivityImages(false);
						break;
					case UICollapsibleAccordion.State.Expanded:
						UpdateActivityImages(true);
						break;
				}
			};
		}

		/// <summary>
		/// Only the label text changes here; the label's weight and colour come from the progress
		/// bar's percentage instead.
		/// </summary>
		public void SetState(AssignLessonInfo.LessonState lessonState)
		{
			if (lessonState == AssignLessonInfo.LessonState.COMPLETED)
			{
				m_lessonProgressBar.lessonProgressLabel = TEXT_COMPLETED;
			}
			else if (lessonState == AssignLessonInfo.LessonState.IN_PROGRESS)
			{
				m_lessonProgressBar.lessonProgressLabel = TEXT_INPROGRESS;
			}
			else if (lessonState == AssignLessonInfo.LessonState.NOT_STARTED)
			{
				m_lessonProgressBar.lessonProgressLabel = TEXT_NOTSTARTED;
			}
			else if (lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
			{
				m_lessonProgressBar.lessonProgressLabel = TEXT_UNASSIGNED;
			}
		}

		protected void Awake()
		{
			m_buttonScrollLeft.onClick.AddListener(OnScrollLeft);
			m_buttonScrollRight.onClick.AddListener(OnScrollRight);
		}

		/// <summary>
		/// An expanded row loads images only for active items and releases them for hidden ones; a
		/// collapsed row releases them all.
		/// </summary>
		private void UpdateActivityImages(bool expanded)
		{
			foreach (ActivityLesson activity in m_activities)
			{
				if (expanded)
				{
					if (activity.gameObject.activeSelf)
						activity.LoadImage();
					else
						activity.RemoveImage();
				}
				else
				{
					activity.RemoveImage();
				}
			}
		}

		/// <summary>
		/// Images are updated here as well as in the accordion handler, so they follow the
		/// requested state directly.
		/// </summary>
		public void Expand(bool expand)
		{
			gameObject.GetComponent<UICollapsibleAccordion>().currentState = expand
				? UICollapsibleAccordion.State.Expanded
				: UICollapsibleAccordion.State.Collapsed;

			UpdateActivityImages(expand);
		}

		private void OnScrollLeft()
		{
			if (m_activities.Count > m_activitiesShown)
			{
				foreach (ActivityLesson activity in m_activities)
				{
					activity.gameObject.SetActive(false);
				}

				// m_currentMaxActivity is the exclusive end of the visible window, and moving left
				// subtracts five but never goes below five. Example with 12 activities at end 12:
				// 12-5=7 shows items 2 to 6. Next, 7-5=2 is below 5, so the end becomes 5 and
				// items 0 to 4 show.
				m_currentMaxActivity = (m_currentMaxActivity - m_activitiesShown) < m_activitiesShown ? m_activitiesShown : (m_currentMaxActivity - m_activitiesShown);
				for (int i = (m_currentMaxActivity - m_activitiesShown); i < m_currentMaxActivity; i++)
				{
					m_activities[i].gameObject.SetActive(true);
				}

				UpdateActivityImages(true);
			}
		}

		private void OnScrollRight()
		{
			Debug.Log("Scroll right: " + m_activities.Count + " shown: " + m_activitiesShown);
			if (m_activities.Count > m_activitiesShown)
			{
				// Hide all the current activities.
				foreach (ActivityLesson activity in m_activities)
				{
					activity.gameObject.SetActive(false);
				}

				// Moving right adds five but clamps at the activity count, so the last window can
				// overlap the previous one. Example with 12 activities from end 5: end 10 shows
				// items 5 to 9. Next, 15 clamps to 12 and shows items 7 to 11.
				m_currentMaxActivity = (m_currentMaxActivity + m_activitiesShown) > m_activities.Count ? m_activities.Count : (m_currentMaxActivity + m_activitiesShown);
				for (int i = (m_currentMaxActivity - m_activitiesShown); i < m_currentMaxActivity; i++)
				{
					m_activities[i].gameObject.SetActive(true);
				}

				UpdateActivityImages(true);
			}
		}
	}
}
