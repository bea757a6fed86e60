/*
 * Defines the My Activity home payload and the types it shares with other payloads: activity
 * progress counts, assigned activities, reassessment positions and reporting. Maps keyed by ids in
 * string form are read through getters that call ToString on an int id. The int-keyed maps are
 * read with the id as it is. MyActivityDataService reads instance skill data from
 * Reporting.SkillInfo rather than from the top-level SkillInfo.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
    /// <summary>
    /// Progress is a count out of Total; for example 3 and 5 mean three of five activities.
    /// </summary>
    public class ActivityProgress
    {
        [JsonProperty("activity_progress")] public int Progress;
        [JsonProperty("activity_count")] public int Total;
    }


    public class ActivityData
    {
        /// <summary>
        /// Neither map has an initializer, so both are null when omitted; the getters below check
        /// for null.
        /// </summary>
        [JsonProperty("assessment_activities"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, List<int>>>))] public Dictionary<string, List<int>> AssessmentActivities;
        [JsonProperty("assessment_reassess_positions"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, int[]>>))] public Dictionary<int, int[]> ReassessPositions;
        /// <summary>
        /// Gives the empty list only when the map is null; a missing id with the map present
        /// returns null, because TryGetValue writes null into result.
        /// </summary>
        public List<int> GetAssignedActivitiesById(int id)
        {
            List<int> result = new List<int>();
            if (AssessmentActivities != null)
            {
                AssessmentActivities.TryGetValue(id.ToString(), out result);
            }
            return result;
        }
        /// <summary>
        /// Returns an empty array both for a null map and for a missing id.
        /// </summary>
        public int[] GetReassessPositionsForAssessment(int id)
        {
            int[] result;
            if (ReassessPositions == null || !ReassessPositions.TryGetValue(id, out result))
            {
                return new int[0];
            }
            return result;
        }
    }

    /// <summary>
    /// Wraps a second skill_results object under the reporting key.
    /// </summary>
    public class Reporting
    {
        [JsonProperty("skill_results")] public AssessmentSkillResultInfoPayload SkillInfo;
    }

    public class AssessmentMyActivityHomePayload
    {
        [JsonProperty("master_group_ids")] public int[] MasterIDs;
        [JsonProperty("group_ids")] public int[] GroupIDs;
        [JsonProperty("assessment_ids")] public int[] AssessmentIDs;

        [JsonProperty("skill_results")] public AssessmentSkillResultInfoPayload SkillInfo;
        [JsonProperty("reporting")] public Reporting Reporting;
        [JsonProperty("recommended_lessons")] public RecommendLessonPayload LessonInfo;
        /// <summary>
        /// Initialized so an omitted key yields empty maps; the two maps below have no initializer
        /// and can be null.
        /// </summary>
        [JsonProperty("group_info")] public Dictionary<string, GroupInfoPayload> GroupInfo = new Dictionary<string, GroupInfoPayload>();
        [JsonProperty("group_assessments")] public Dictionary<string, int[]> GroupAssessments = new Dictionary<string, int[]>();
        [JsonProperty("assessment_info")] public Dictionary<string, AssessmentInfoData> AssessmentInfo = new Dictionary<string, AssessmentInfoData>();

        [JsonProperty("previous_instance_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, PreviousInstanceInfoPayload>>))]
        public Dictionary<string, PreviousInstanceInfoPayload> PreviousInstances;

        [JsonProperty("activity_data")]
        public ActivityData ActivityData;

        /// <summary>
        /// Returns null when the id is missing.
        /// </summary>
        public GroupInfoPayload GetGroupInfoById(int id)
        {
            GroupInfoPayload result;
            GroupInfo.TryGetValue(id.ToString(), out result);
            return result;
        }
        public AssessmentInfoData GetAssessmentInfoById(int id)
        {
            AssessmentInfoData result;
            AssessmentInfo.TryGetValue(id.ToString(), out result);
            return result;
        }
        /// <summary>
        /// A new default object is returned only when the map is null; a missing id in an existing
        /// map gives null.
        /// </summary>
        public PreviousInstanceInfoPayload GetPreviousInstanceInfoById(int id)
        {
            PreviousInstanceInfoPayload result = new PreviousInstanceInfoPayload();
            if (PreviousInstances != null)
            {
                PreviousInstances.TryGetValue(id.ToString(), out result);
            }
            return result;
        }

        /// <summary>
        /// A missing id gives an empty array instead of null.
        /// </summary>
        public int[] GetGroupAssessmentsById(int id)
        {
            int[] result;
            if (GroupAssessments.TryGetValue(id.ToString(), out result))
            {
                return result;
            }
            return new int[0];
        }
    }
}
