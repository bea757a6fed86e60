/*
 * Holds one extraction's result: the source payload, groups and assessments keyed by id, and every
 * node in a flat list in creation order.
 */
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1
{
    public class MyActivityDataHelper
    {
        public AssessmentMyActivityHomePayload Payload;
        public Dictionary<int, GroupData> GroupData = new Dictionary<int, GroupData>();
        public Dictionary<int, MyActivityAssessmentData> AssessmentData = new Dictionary<int, MyActivityAssessmentData>();
        public List<AssessmentCenterData> AssessmentCenterData = new List<AssessmentCenterData>();
    }
}
