/*
 * Group node in the tree; ParentId is null for top-level grade-level groups, and children are
 * listed by id.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public class GroupData : AssessmentCenterData
    {
        public int? ParentId;
        public AssessmentCenterGroupType GroupType;
        public List<int> ChildAssessments = new List<int>();
        public List<int> ChildGroups = new List<int>();
    }
}
