/*
 * A modal that shows an assessment's results in three tabs: table, bar graph and progress line
 * graph. Create instantiates the prefab under the modal canvas, builds the RotateList of instances
 * and stores the parameters. Unity's Start then calls Initialize, which wires the close button and
 * tabs and fills the rotate list with completed instances. Each tab change destroys the current
 * graph, builds a new one from the instance at the rotate list's current index, and keeps it in
 * m_graphContent. OnRotateListSelected later redraws that graph for another instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.Core.V1.UI;
using CYDAVIK.Assessments.V1.WebService.Payloads;

using System.Collections.Generic;

namespace CYDAVIK.PA.V1.UI
{
	public class ResultScreen : Modal {

		public static readonly string PREFAB_NAME = "ResultWindow";
		private static readonly string PREFAB_NAME_ROTATE_LIST = "RotateList";

		[SerializeField] private Button m_closeButton;
		[SerializeField] private TabMenu m_menu;
		[SerializeField] private TabElement[] m_tabElements;
		[SerializeField] private GameObject[] m_tabLinesElements;
		[SerializeField] private Transform m_rotateListContainer;

		[SerializeField] private Transform m_contentContainer;

		private Result m_result;
		private ResultGraph m_graphContent;
		private RotateList m_assessmentsList;

		private ResultScreenParameters m_parameters;
		
		/// <summary>
		/// AssessmentId must be a key of m_assessmentsInfo, because Initialize looks up the display
		/// name with it. m_assessmentName is the text shown in the rotate list on the line-graph
		/// tab.
		/// </summary>
		public class ResultScreenParameters {
			public Dictionary<string, SkillInfoPayload> m_skillsInfo = new Dictionary<string, SkillInfoPayload>();
			public List<InstanceInfoPayload> m_instances = new List<InstanceInfoPayload>();
			public Dictionary<string, string[]> m_assessmentsSkills = new Dictionary<string, string[]>();
			public string AssessmentId;
			public Dictionary<string, AssessmentInfoData> m_assessmentsInfo = new Dictionary<string, AssessmentInfoData>();
			public string m_assessmentName = "assessment";
		}

		/// <summary>
		/// Start never runs inside Instantiate, so Create has already stored m_parameters and built
		/// m_assessmentsList by now.
		/// </summary>
		private void Start() {
			Initialize();
		}

		// Use this for initialization
		public void Initialize () {
			m_closeButton.onClick.AddListener(() => {
				CloseResultWindow();
			});

			m_menu.OnTabSelected += delegate(int index) {
				ChangePanel(index);
			};

			m_menu.Initialize(m_tabElements);

			foreach (TabElement te in m_menu.tabItemsList) {
				te.activeColor = new Color(1f, 1f, 1f);
			}

			// Only completed instances are listed, each labelled with the assessment name, two
			// tabs and its m_lastUpdate. The last one is selected.
			if(m_parameters != null && m_parameters.m_instances.Count > 0) {
				m_assessmentsList.Clear();
				foreach(InstanceInfoPayload instance in m_parameters.m_instances) { 
					if(instance.m_assessmentStatus == AssessmentInstanceStatus.COMPLETED)
					m_assessmentsList.Add(m_parameters.m_assessmentsInfo[m_parameters.AssessmentId].m_name + "\t\t" + instance.m_lastUpdate);
				}
				m_assessmentsList.SelectIndex(m_assessmentsList.Count - 1);
			}
		}

		private void CloseResultWindow() {
			Close();
		}

		private void ChangePanel(int index) {
			// Moving the chosen tab to last sibling makes it draw above the other tabs in the UI.
			m_tabElements[index].transform.SetAsLastSibling();

			for(int i = 0; i<m_tabLinesElements.Length; i++) {
				if (i == index) {
					m_tabLinesElements[i].SetActive(true);
				} else {
					m_tabLinesElements[i].SetActive(false);
				}
			}

			// Destroys the previous graph before a new one is created in the same container.
			ClearContentContainer();

			switch (index) {
				case 0: // Assessments Table View
					m_graphContent = TableGraph.Create(m_contentContainer);
					// Guards against a current index beyond the instance list. The empty graph is
					// still created.
					if (m_parameters != null && m_parameters.m_instances.Count > m_assessmentsList.currentIndex)
					{
						ResultGraph.Parameters parameters = new ResultGraph.Parameters();
						parameters.m_skillsInfo = m_parameters.m_skillsInfo;
						parameters.instanceInfo = m_parameters.m_instances[m_assessmentsList.currentIndex];
						parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
						parameters.AssessmentId = m_parameters.AssessmentId;
						m_graphContent.FillGraph(parameters);
					}
					m_assessmentsList.UpdateCurrentIndexList();
					break;
				case 1:	// Assessments Bar Graph
					m_graphContent = BarGraph.Create(m_contentContainer);
					if (m_parameters != null && m_parameters.m_instances.Count > m_assessmentsList.currentIndex)
					{
						ResultGraph.Parameters parameters = new ResultGraph.Parameters();
						parameters.m_skillsInfo = m_parameters.m_skillsInfo;
						parameters.instanceInfo = m_parameters.m_instances[m_assessmentsList.currentIndex];
						parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
						parameters.AssessmentId = m_parameters.AssessmentId;
						m_graphContent.FillGraph(parameters);
					}
					m_assessmentsList.UpdateCurrentIndexList();
					break;
				case 2:	// Progress Line Graph
					// Unlike the other tabs, this branch uses m_parameters without a null check,
					// so it needs Create's parameters overload.
					m_assessmentsList.OffRotateList();
					m_assessmentsList.SetTextRotateList(m_parameters.m_assessmentName);
					LineGraph lineGraph = LineGraph.Create(m_contentContainer);
					m_graphContent = lineGraph;
					foreach(InstanceInfoPayload instance in m_parameters.m_instances) {
						if(instance.m_assessmentStatus == AssessmentInstanceStatus.COMPLETED) {
							ResultGraph.Parameters parameters = new ResultGraph.Parameters();
							parameters.m_skillsInfo = m_parameters.m_skillsInfo;
							parameters.instanceInfo = instance;
							parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
							parameters.AssessmentId = m_parameters.AssessmentId;
							lineGraph.AddItem(parameters);
						}
					}

					// The line graph draws from the items added above, so it is filled with null
					// instead of one instance.
					m_graphContent.FillGraph(null);

					break;


				default:
					
					break;
			}
		}

		public static ResultScreen Create(UILayer uiLayer, InstanceInfoPayload[] parameters, Dictionary<string, SkillInfoPayload> skillsInfo) {
			GameObject resultWindow = GameObject.Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
			ResultScreen resultScreen = resultWindow.GetComponent<ResultScreen>();

			resultWindow.transform.SetParent(uiLayer.modalCanvas.transform, false);

			// m_acceptButton and OnAcceptButton are not declared here, so they come from the base
			// class.
			resultScreen.m_acceptButton.onClick.AddListener(resultScreen.OnAcceptButton);

			resultScreen.m_assessmentsList = RotateList.Create(resultScreen.m_rotateListContainer, PREFAB_NAME_ROTATE_LIST);
			resultScreen.m_assessmentsList.OnItemSelected += resultScreen.OnRotateListSelected;
			resultScreen.m_assessmentsList.Initialize(null, RotateList.RotateListMode.FINITE);

			resultScreen.Hide();

			if(parameters != null) {
				// Goes through Result's explicit conversion, which keeps only completed instances,
				// then names the skills from skillsInfo.
				resultScreen.m_result = (Result)parameters;
				resultScreen.m_result.SetSkillNames(skillsInfo);
			}

			return resultScreen;
		}


		public static ResultScreen Create(UILayer uiLayer, ResultScreenParameters parameters)
		{
			GameObject resultWindow = GameObject.Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
			ResultScreen resultScreen = resultWindow.GetComponent<ResultScreen>();

			resultWindow.transform.SetParent(uiLayer.modalCanvas.transform, false);

			resultScreen.m_acceptButton.onClick.AddListener(resultScreen.OnAcceptButton);

			resultScreen.m_assessmentsList = RotateList.Create(resultScreen.m_rotateListContainer, PREFAB_NAME_ROTATE_LIST);
			resultScreen.m_assessmentsList.OnItemSelected += resultScreen.OnRotateListSelected;
			resultScreen.m_assessmentsList.Initialize(null, RotateList.RotateListMode.FINITE);

			resultScreen.Hide();

			// Stored here and read later by Initialize and ChangePanel.
			resultScreen.m_parameters = parameters;

			return resultScreen;
		}


		/// <summary>
		/// Needs m_parameters and a graph from an earlier tab change, and index must be within
		/// m_instances.
		/// </summary>
		private void OnRotateListSelected(int index) {
			ResultGraph.Parameters parameters = new ResultGraph.Parameters();
			parameters.m_skillsInfo = m_parameters.m_skillsInfo;
			parameters.instanceInfo = m_parameters.m_instances[index];
			parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
			parameters.AssessmentId = m_parameters.AssessmentId;
			m_graphContent.FillGraph(parameters);
		}


		private void ClearContentContainer() {
			// DestroyImmediate lowers childCount at once. A deferred Destroy would leave the count
			// unchanged and never end this loop.
			while (m_contentContainer.childCount > 0) {
				DestroyImmediate(m_contentContainer.GetChild (0).gameObject);
			}
		}

		/// <summary>
		/// The native back button closes the modal exactly as the close button does.
		/// </summary>
		public override void HandleNativeBackButtonPressed ()
		{
			CloseResultWindow();
		}
	}
}
