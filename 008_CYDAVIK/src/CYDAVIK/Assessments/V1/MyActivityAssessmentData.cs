/*
 * Activity-view counterpart of an assessment, filled by
 * MyActivityDataExtractor.CreateAssessmentData with reassess positions and assigned activities
 * instead of results and lesson lists.
 */
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1
{
    public class MyActivityAssessmentData : AssessmentCenterData
    {
        public int GroupId;
        public string Introduction;
        public string KeyName;
        public string GuideType;
        public string IconName;
        public int TimeEstimate;
        public int InstanceCount;
        public int? InstanceId;
        public string LastUpdate;
        public float? Progress;
        public WebService.Payloads.AssessmentInstanceStatus? InstanceStatus;
        /// <summary>
        /// 0 with proficiency SKIPPED unless a first instance exists and the assessment has exactly
        /// one skill.
        /// </summary>
        public int PreviousInstanceScore;
        public int PreviousInstanceProficiencyLevel;
        public string Scope;
        public List<ActivityData> AssignedActivities;
        public int[] ReassessPositions;
        public ActivityProgress	AssessmentProgress;
    }
}
