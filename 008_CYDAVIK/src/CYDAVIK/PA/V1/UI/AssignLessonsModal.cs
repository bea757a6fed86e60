/*
 * Shows a modal that lists an assessment's skills and lets the parent assign their unassigned
 * lessons, either one skill at a time or all at once. Create instantiates a hidden prefab chosen
 * by assessment type. Initialize must then run: it stores the assessment data and confirmation
 * callback, rebuilds one LessonListElement per unmastered skill and wires their buttons.
 * AssignLesson gathers the unassigned lessons of unmastered skills, closes this modal and opens a
 * confirmation popup. Only when that popup is accepted are the lessons marked NOT_STARTED and the
 * stored callback invoked with the assessment id and lesson ids.
 */
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.V1.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class AssignLessonsModal: Modal
	{
		public static readonly string PREFAB_NAME_TABLET = "Tablet/AssignLessonsModalTablet";
		public static readonly string TITLE_NAME = "Assign Lessons";
		public static readonly string PREFAB_NAME_TABLET_INDIVIDUAL = "Tablet/AssignLessonsModalTabletIndividual";

		public const string	CONFIRM_ASSESSMENT_MESSAGE			= "You are about to assign the following lessons to your child.";

		string m_assessmentId;
		string m_instanceId;

		List<string>		m_lessonsList;
		bool _isFullAssessment;
		AssessmentAssignmentLessonData _lessonData;

		private List<LessonListElement> m_skillAssessmentList = new List<LessonListElement>();

		public string comprehensiveName { get; set; }
		public string lessonsName { get; set; }

		[SerializeField] private Button m_cancelButton;
		[SerializeField] private GameObject m_content;
		[SerializeField] private TextButton m_assignLessonButton;

		private TableAssignLesson	m_tableAssignLesson;
		private AssignLessonsResult m_assignLessonsResult;
		private Action<int, int[]> m_assignLessonConfirmation;

		public GameObject content { get { return m_content; } }

		public List<LessonListElement> skillAssessmentList { 
			get { return m_skillAssessmentList; } 
			set { m_skillAssessmentList = value; }
		}

		public List<InstanceInfoPayload> InstanceInfoPayloads { get; set; }

		/// <summary>
		/// The cancel button is required, but the assign-all button may be absent from the prefab,
		/// so it is wired only when present.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			m_cancelButton.onClick.AddListener(OnCancelButton);
			if (m_assignLessonButton != null)
			{
				m_assignLessonButton.onClick.AddListener(AssignLesson);
			}
		}

		/// <summary>
		/// The full-assessment prefab is used when isFullAssessment is true and the individual one
		/// otherwise. A parameter title replaces TITLE_NAME only when non-empty, and the modal is
		/// returned hidden so the caller decides when to show it.
		/// </summary>
		public static AssignLessonsModal Create(UILayer uiLayer, bool isFullAssessment, object parameters)
		{
			string prefabName = isFullAssessment? AssignLessonsModal.PREFAB_NAME_TABLET: AssignLessonsModal.PREFAB_NAME_TABLET_INDIVIDUAL;
			string title = AssignLessonsModal.TITLE_NAME;

			GameObject popup = Instantiate(Resources.Load(prefabName)) as GameObject;
			AssignLessonsModal modal = popup.GetComponent<AssignLessonsModal>();
			popup.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				Modal.Parameters actual = parameters as Modal.Parameters;

				if (modal.m_title != null)
				{
					if (!String.IsNullOrEmpty(actual.m_title))
						modal.m_title.text = actual.m_title;
					else
						modal.m_title.text = title;
				}

				if (actual.m_cancelCallback != null)
					modal.Cancel = actual.m_cancelCallback;

				if (actual.m_acceptCallback != null)
					modal.Accept = actual.m_acceptCallback;
			}

			modal._isFullAssessment = isFullAssessment;
			modal.Hide();

			return modal;
		}

		/// <summary>
		/// Must run after Create and before showing; lessonData.AssessmentData is read here and
		/// again by BuildAssignedList.
		/// </summary>
		public void Initialize(AssignLessonsResult assignLessonsResult, AssessmentAssignmentLessonData lessonData, Action<int, int[]> assignLessonConfirmation)
		{
			AnalyticsSender.AssignLessonsModal_Opened();

			_lessonData = lessonData;

			m_assignLessonsResult = assignLessonsResult;
			m_assessmentId = lessonData.AssessmentData.Id.ToString();
			m_instanceId = lessonData.AssessmentData.InstanceId.ToString();
			m_assignLessonConfirmation = assignLessonConfirmation;

			if (m_assignLessonButton != null)
			{
				CheckAssignLessonsButton(assignLessonsResult);
			}

			// Old elements are destroyed before new ones are built, so a repeated Initialize
			// replaces the list instead of appending to it.
			ClearAssignedTableList(m_content);
			BuildAssignedList(m_content, assignLessonsResult);

			// The accept button is hidden when no lesson in the assessment is assigned yet, and
			// nothing here shows it again.
			bool hasAssignedLessons = lessonData.AssessmentData.LessonData.Any(l => l.LessonsAssigned > 0);
			if (!hasAssignedLessons && m_acceptButton != null)
			{
				m_acceptButton.gameObject.SetActive(false);
			}

			// These listeners are added after BuildAssignedList ran each element's Initialize,
			// which clears that button's listeners, so they survive. Each lambda captures its own
			// skill, so analytics report the clicked element's name.
			foreach (LessonListElement skill in skillAssessmentList)
			{
				skill.assignLessonButton.onClick.AddListener(AssignLessonButtonClicked);
				skill.assignLessonButton.onClick.AddListener(() =>
				{
					if (string.IsNullOrEmpty(comprehensiveName))
					{
						AnalyticsSender.AssignLessonsModal_ClickedAssignLesson(lessonsName, skill.name);
					}else 
					{
						AnalyticsSender.AssignLessonsModal_ClickedAssignLessonIndividual(comprehensiveName, lessonsName);
					}
				});
			}
		}

		private void AssignLesson()
		{
			if(string.IsNullOrEmpty(comprehensiveName)){
				AnalyticsSender.AssignLessonsModal_ClickedAssignAllLessons(lessonsName);
			}
			else
			{
				AnalyticsSender.AssignLessonsModal_ClickedAssignAllLessonsIndividual(comprehensiveName, lessonsName);
			}

			UILayer uiLayer = UILayer.Find();

			AssignLessonConfirmPopup.Parameters parameters = new AssignLessonConfirmPopup.Parameters();
			parameters.m_message = CONFIRM_ASSESSMENT_MESSAGE;

			List<int> lessonsToAdd = new List<int>();
			List<string> lessonsNames = new List<string>();
			List<AssignLessonInfo> lessonsToMark = new List<AssignLessonInfo>();
			// Mastery is read from the first instance payload only; with no payloads, no skill is
			// skipped as mastered.
			InstanceInfoPayload instanceInfo = (InstanceInfoPayloads != null && InstanceInfoPayloads.Count > 0) ? InstanceInfoPayloads[0] : null;
			foreach (AssignSkillAssessmentInfo assignSkillAssessment in m_assignLessonsResult.skillAssessmenList)
			{
				bool mastered = false;
				if (instanceInfo != null && instanceInfo.m_skillResults.ContainsKey(assignSkillAssessment.skillId.ToString()))
				{
					var skillResult = instanceInfo.m_skillResults[assignSkillAssessment.skillId.ToString()];
					// Proficiency level 4 counts as mastered, the same level BuildAssignedList
					// uses to leave a skill out of the list, though that method reads _lessonData
					// instead.
					if (skillResult.m_proficiencyLevel == 4)
					{
						mastered = true;
					}
				}

				if (mastered)
				{
					continue;
				}

				foreach (AssignLessonInfo assignLesson in assignSkillAssessment.assignLessonList)
				{
					if (assignLesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
					{
						lessonsToAdd.Add(assignLesson.m_id);
						lessonsNames.Add(assignLesson.m_label);

						// The state is changed locally only once the parent confirms.
						lessonsToMark.Add(assignLesson);
					}
				}
			}

			// Analytics are sent per lesson when the popup opens, not on confirm; i is the
			// lesson's position in the collected list.
			for (int i = 0; i < lessonsToAdd.Count; i++)
				AnalyticsSender.AssignLessonsModal_LessonAssigned(i, m_assessmentId, m_instanceId, lessonsNames[i]);
			
			parameters.m_lessonsNames = lessonsNames.ToArray();
			// The closure captures lessonsToMark and lessonsToAdd, so the lessons collected now
			// are the ones acted on at confirm time, after this modal has closed.
			parameters.m_acceptCallback += () =>
			{
				foreach (AssignLessonInfo lesson in lessonsToMark)
					lesson.m_lessonState = AssignLessonInfo.LessonState.NOT_STARTED;
				m_assignLessonConfirmation(_lessonData.AssessmentData.Id, lessonsToAdd.ToArray());
			};
			parameters.m_acceptButtonText = "Confirm";

			Close();

			AssignLessonConfirmPopup popup = AssignLessonConfirmPopup.Create(uiLayer, parameters);
			uiLayer.ShowModal(popup);
			popup.Show();
		}

		private void CloseAssignLessonsModal()
		{
			Close();
		}

		/// <summary>
		/// Adds one element under m_content per skill not mastered in the current instance. In a
		/// full assessment the first element added keeps its prefab state and later ones collapse;
		/// in an individual assessment every element collapses.
		/// </summary>
		private void BuildAssignedList(GameObject parent, AssignLessonsResult assignLessonsResult)
		{
			m_skillAssessmentList.Clear();
			int idx = 0;
			RectTransform rectTransform = m_content.GetComponent<RectTransform>();
			foreach (AssignSkillAssessmentInfo assignSkillAssessment in assignLessonsResult.skillAssessmenList)
			{
				bool masteredInCurrentInstance = false;
				//hided logic setting lesson with previous proficiency leftl 4, don't assign it
				if (_lessonData.AssessmentData.InstanceId.HasValue
					&& _lessonData.AssessmentData.ResultData.Exists(result => result.InstanceId == _lessonData.AssessmentData.InstanceId.Value
						&& result.SkillResults.Exists(skill => skill.SkillId == assignSkillAssessment.skillId && skill.ProficiencyLevel == 4)))
				{
					masteredInCurrentInstance = true;
				}
				if(masteredInCurrentInstance)
				{
					continue;
				}

				LessonListElement lessonPopup = LessonListElement.Create(rectTransform, this.gameObject);
				lessonPopup.Initialize(assignSkillAssessment, this, m_assignLessonConfirmation, _lessonData);
				m_skillAssessmentList.Add(lessonPopup);

				if (idx > 0 || !_isFullAssessment)
				{
					lessonPopup.Expand(false);
				}
				// idx counts only elements actually added, so when the first skill is skipped the
				// next shown one is treated as first.
				idx++;
			}
		}

		private void ClearAssignedTableList(GameObject parent)
		{
			foreach (Transform child in parent.transform)
			{
				Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Counts skills that have at least one unassigned lesson, breaking after the first hit in
		/// each, and shows the button only when two or more skills qualify. Example: two skills
		/// with one unassigned lesson each give 2 and show it. One skill with three unassigned
		/// lessons gives 1 and hides it, leaving that skill's own button.
		/// </summary>
		private void CheckAssignLessonsButton(AssignLessonsResult assignLessonsResult)
		{
			m_assignLessonButton.gameObject.SetActive(false);
			int unassignedCount = 0;
			foreach (AssignSkillAssessmentInfo assignSkillAssessment in assignLessonsResult.skillAssessmenList)
			{
				foreach (AssignLessonInfo assignLesson in assignSkillAssessment.assignLessonList)
				{
					if (assignLesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
					{
						unassignedCount++;
						break;
					}
				}
			}

			if (unassignedCount > 1)
			{
				m_assignLessonButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Bound to each element's assign button, so the element's confirmation popup is left
		/// without this modal behind it.
		/// </summary>
		private void AssignLessonButtonClicked()
		{
			Close();
		}
	}
}
