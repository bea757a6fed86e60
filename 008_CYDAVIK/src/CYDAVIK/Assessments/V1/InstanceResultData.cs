/*
 * Result of one assessment instance: its status, last update text and per-skill results.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public class InstanceResultData
    {
        public int InstanceId;
        public int AssessmentId;
        public WebService.Payloads.AssessmentInstanceStatus AssessmentInstanceStatus;
        public string LastUpdate;
        public List<SkillResultData> SkillResults;
    }
}
