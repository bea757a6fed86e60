/*
 * Drives one grade-level block of the assessment center list. The block has a header with a name
 * and description, containers for comprehensive assessments and skill groups, and buttons for more
 * info and My Activities. Start resolves the navigation service from AssessmentContext and hooks
 * up the controls. Build stores the group id that both the More Info event and the navigation call
 * use.
 */
using System;
using CYDAVIK.Assessments.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V1.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V4.Center
{
    public class AssessmentListElementGradeLevel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _gradeLevelName;
        [SerializeField]
        private TextMeshProUGUI _gradeLevelDescription;

        /// <summary>
        /// Read-only accessors expose the two containers and the comprehensive assessment object to
        /// other code.
        /// </summary>
        [SerializeField]
        private Transform _comprehensiveAsssessmentParent;
        public Transform ComprehensiveAsssessmentParent { get { return _comprehensiveAsssessmentParent; } }
        [SerializeField]
        private Transform _skillGroupsParent;
        public Transform SkillGroupsParent { get { return _skillGroupsParent; } }

        [SerializeField]
        private Button _myActivityButton;

        [SerializeField]
        private GameObject _comprehensiveAssessmentObject;
        public GameObject ComprehensiveAssessmentObject { get { return _comprehensiveAssessmentObject; } }

        [SerializeField]
        private UICollapsibleAccordion _gradeAccordion;

        [SerializeField]
        private UICollapsibleAccordion _skillsAccordion;

        [SerializeField]
        private TMProLinkProcessor _moreInfoButton;

        private int _groupId;

        private IAssessmentNavigationService _navigationService;

        public event Action<string> MoreInfoButtonClicked;

        private void Start()
        {
            _navigationService = Context.GetContext<AssessmentContext>().Container.Resolve<IAssessmentNavigationService>();

            // Whenever the grade accordion changes state, the skills accordion is set to the same
            // state.
            _gradeAccordion.OnStateChange += SetSkillsAccordian;
            _moreInfoButton.OnTMProLinkClick += OnMoreInfoButtonClicked;
            _myActivityButton.onClick.AddListener(NavigateToMyActivities);
        }

        private void SetSkillsAccordian(UICollapsibleAccordion.State state)
        {
            _skillsAccordion.currentState = state;
        }

        public void Build(GroupData data)
        {
            _gradeLevelName.text = data.Name;
            // The group's short description is placed in front of whatever text the label already
            // holds, and that text remains as a suffix.
            _gradeLevelDescription.text = data.ShortDescription + _gradeLevelDescription.text;

            // Used by the More Info event and by NavigateToMyActivities, so Build should run
            // before either is clicked.
            _groupId = data.Id;
        }
        /// <summary>
        /// Raises the event with the group id as a string, then sends analytics with the displayed
        /// grade name; the link's int argument is ignored.
        /// </summary>
        private void OnMoreInfoButtonClicked(int foo)
        {
            if (MoreInfoButtonClicked != null)
                MoreInfoButtonClicked(_groupId.ToString());

            AnalyticsSender.AssessmentCenterAssessmentMoreInfoGroup(_gradeLevelName.text);
        }
        private void NavigateToMyActivities()
        {
            _navigationService.NavigateToMyActivityHome(_groupId);
        }
    }
}
