/*
 * Shows one skill as a collapsible section with a header, an AssignedLesson row per lesson and a
 * button that assigns that skill's unassigned lessons. Create stores the GameObject of the screen
 * that built it, and Initialize fills the rows and sets up the button. A click opens a
 * confirmation popup; its accept callback passes the assessment id and the skill's unassigned
 * lesson ids to the callback given to Initialize. CheckAssignButton keeps the button and the
 * assigned text mutually exclusive.
 */
using CYDAVIK.Assessments.V1;
using CYDAVIK.Core.V1.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class LessonListElement : MonoBehaviour
	{
		public const string PREFAB_TABLET = "Tablet/LessonListElementTablet";
		public const string CONFIRM_ASSESSMENT_MESSAGE = "You are about to assign the following lessons to your child.";
		
		public const string FULL_ACCESS_MEMEBER_TEXT = "Currently you are not member of Learning Club. "+
			"In order to add these lessons for your child, you wil need to be a full member. "+
			"Join today for unlimited acces to:";
		public const string MEMBERSHIP_URL = "https://www.learningclub.example/subscription";

		// Popup screen we need to remove on top of if we go to the next screen.
		private GameObject m_previousPopup;

		[SerializeField] private Button m_assignLessonButton;
		[SerializeField] private Text m_headerLabel;
		[SerializeField] private GameObject m_lessonsParent;

		[SerializeField] private GameObject m_assignedText;

		private AssignSkillAssessmentInfo m_assignSkillAssessmentInfo;
		private List<AssignedLesson> m_assignedLessonList;
		private Action<int,int[]> m_confirmLessonCallback;
		private AssessmentAssignmentLessonData _lessonData;

		public Button assignLessonButton
		{
			get { return m_assignLessonButton; }
		}

		public Text headerLabel
		{
			get { return m_headerLabel; }
		}

		public GameObject lessonsParent
		{
			get { return m_lessonsParent; }
		}

		/// <summary>
		/// AssignLessonsModal passes its own GameObject as previous, so destroying it later also
		/// removes this element, which sits nested under that modal.
		/// </summary>
		public static LessonListElement Create(Transform parent, GameObject previous)
		{
			string prefabName = LessonListElement.PREFAB_TABLET;
			GameObject popup = Instantiate(Resources.Load(prefabName)) as GameObject;

			LessonListElement lessonPopup = popup.GetComponent<LessonListElement>();
			lessonPopup.m_previousPopup = previous;

			RectTransform rectTransform = popup.GetComponent<RectTransform>();
			rectTransform.SetParent(parent, false);

			return lessonPopup;
		}

		public void Initialize(AssignSkillAssessmentInfo assignSkillAssessment, AssignLessonsModal tableAssignLesson, Action<int, int[]> lessonConfirmation, AssessmentAssignmentLessonData lessonData)
		{
			_lessonData = lessonData;
			m_assignSkillAssessmentInfo = assignSkillAssessment;
			m_confirmLessonCallback = lessonConfirmation;
			// The count is the total number of lessons in the skill, not just unassigned ones; a
			// skill with three lessons shows its label followed by (3).
			m_headerLabel.text = assignSkillAssessment.m_label + " (" + assignSkillAssessment.assignLessonList.Count + ")";
			name = assignSkillAssessment.m_label;

			// Clearing first leaves a single handler from this class. AssignLessonsModal adds its
			// own close and analytics listeners after this method returns, so those are kept.
			m_assignLessonButton.onClick.RemoveAllListeners();
			m_assignLessonButton.onClick.AddListener(AssignLessonButtonClicked);

			CheckAssignButton(assignSkillAssessment);

			// Rows are created in list order, so m_assignedLessonList[i] matches
			// assignLessonList[i], which OnAssignLessonsButtonClick relies on.
			m_assignedLessonList = new List<AssignedLesson>();
			RectTransform rectLessons = m_lessonsParent.GetComponent<RectTransform>();
			foreach (AssignLessonInfo assignLesson in assignSkillAssessment.assignLessonList)
			{
				AssignedLesson assignedLesson = AssignedLesson.Create(rectLessons);
				assignedLesson.Initialize(assignLesson);
					
				m_assignedLessonList.Add(assignedLesson);
			}
		}

		public void Expand(bool expand)
		{
			gameObject.GetComponent<UICollapsibleAccordion>().currentState = expand
				? UICollapsibleAccordion.State.Expanded
				: UICollapsibleAccordion.State.Collapsed;
		}

		/// <summary>
		/// Marks each unassigned lesson of this skill NOT_STARTED both in the data and on its row,
		/// then refreshes, leaving the button hidden and the assigned text shown.
		/// </summary>
		public void OnAssignLessonsButtonClick()
		{
			// Transfer the unassigned to Lessons objects
			for (int i = 0; i < m_assignSkillAssessmentInfo.assignLessonList.Count; i++)
			{
				if (m_assignSkillAssessmentInfo.assignLessonList[i].m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
				{
					m_assignSkillAssessmentInfo.assignLessonList[i].m_lessonState = AssignLessonInfo.LessonState.NOT_STARTED;
					m_assignedLessonList[i].SetState(AssignLessonInfo.LessonState.NOT_STARTED);
				}
			}

			CheckAssignButton(m_assignSkillAssessmentInfo);
		}


		/// <summary>
		/// The button shows, and the assigned text hides, as soon as one lesson is UNASSIGNED; an
		/// empty or fully assigned list shows the assigned text.
		/// </summary>
		private void CheckAssignButton(AssignSkillAssessmentInfo assignSkillAssessmentInfo)
		{
			m_assignLessonButton.gameObject.SetActive(false);
			m_assignedText.SetActive(true);
			foreach (AssignLessonInfo assignLesson in assignSkillAssessmentInfo.assignLessonList)
			{
				if (assignLesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
				{
					m_assignLessonButton.gameObject.SetActive(true);
					m_assignedText.SetActive(false);
					break;
				}
			}
		}

		public void AssignLessonButtonClicked()
		{
			int isMember = 1;
			if (isMember == 0)
			{
				NotAMemberPopup();
			}
			else
			{
				AssignLessonConfirmationPopup();
			}
		}

		public delegate void AssignLessonsDelegate(string[] lesson_ids);

		/// <summary>
		/// Collects only this skill's unassigned lessons, without a mastery check; the accept
		/// callback sends their ids but leaves the lesson states as they are.
		/// </summary>
		private void AssignLessonConfirmationPopup()
		{
			UILayer uiLayer = UILayer.Find();

			AssignLessonConfirmPopup.Parameters parameters = new AssignLessonConfirmPopup.Parameters();
			parameters.m_message = CONFIRM_ASSESSMENT_MESSAGE;

			List<int> lessonsToAdd = new List<int>();
			List<string> lessonsNames = new List<string>();
			foreach (AssignLessonInfo assignLesson in m_assignSkillAssessmentInfo.assignLessonList)
			{
				if (assignLesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
				{
					lessonsToAdd.Add(assignLesson.m_id);
					lessonsNames.Add(assignLesson.m_label);
				}
			}

			parameters.m_lessonsNames = lessonsNames.ToArray();
			parameters.m_acceptCallback += () =>
			{
				m_confirmLessonCallback(_lessonData.AssessmentData.Id, lessonsToAdd.ToArray());
			};
			parameters.m_acceptButtonText = "Confirm";

			AssignLessonConfirmPopup popup = AssignLessonConfirmPopup.Create(uiLayer, parameters);
			uiLayer.ShowModal(popup);
			popup.Show();
		}

		/// <summary>
		/// Both accept and cancel destroy m_previousPopup, so the screen behind the membership
		/// popup closes whichever choice is made.
		/// </summary>
		private void NotAMemberPopup()
		{
			UILayer uiLayer = UILayer.Find();
			
			CYDAVIK.Core.V1.UI.Modal.Parameters parameters = new Modal.Parameters();
			
			parameters.m_acceptCallback += () =>
			{
				// Had to destroy the popup before we go to the URL.
				Destroy(m_previousPopup);
				Application.OpenURL(MEMBERSHIP_URL);
			};
			parameters.m_cancelCallback += () =>
			{
				Destroy(m_previousPopup);
			};

			MembershipModal popup = MembershipModal.Create(uiLayer, parameters);
			uiLayer.ShowModal(popup);
			popup.Show();
		}
	}
}
