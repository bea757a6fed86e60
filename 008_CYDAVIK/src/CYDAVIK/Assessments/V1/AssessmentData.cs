/*
 * Assessment-center entry for one assessment, with instance state, scores, results, lessons and
 * activities; AssessmentDataService patches InstanceStatus, Progress and InstanceId in place on
 * lifecycle changes.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentData : AssessmentCenterData
    {
        public int GroupId;
        public string Introduction;
        public string KeyName;
        public string GuideType;
        public string IconName;
        public int TimeEstimate;
        public int InstanceCount;
        /// <summary>
        /// Null when no instance exists, in which case ResetAssessment returns without a web call.
        /// </summary>
        public int? InstanceId;
        public string LastUpdate;
        public float? Progress;
        public WebService.Payloads.AssessmentInstanceStatus? InstanceStatus;
        public int PreviousInstanceScore;
        public int PreviousInstanceProficiencyLevel;
        public string Scope;
        public int[] Forms;
        public List<InstanceResultData> ResultData;
        public List<AssessmentLessonData> LessonData;
        public List<ActivityData> AssignedActivities;
        public WebService.Payloads.ActivityProgress AssessmentProgress;
    }
}
