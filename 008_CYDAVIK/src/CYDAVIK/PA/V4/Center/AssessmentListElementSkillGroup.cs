/*
 * Holds a skill group's header label and the container for its assessment rows; Build only copies
 * the group name into the label.
 */
using CYDAVIK.Assessments.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V4.Center
{
    public class AssessmentListElementSkillGroup : MonoBehaviour 
    {
        [SerializeField]
        private TextMeshProUGUI _skillName;
        public TextMeshProUGUI SkillName { get { return _skillName; } }
        [SerializeField]
        private Transform _assessmentsParent;
        public Transform AssessmentsParent { get { return _assessmentsParent; } }

        public void Build(GroupData data)
        {
            SkillName.text = data.Name;
        }
    }
}
