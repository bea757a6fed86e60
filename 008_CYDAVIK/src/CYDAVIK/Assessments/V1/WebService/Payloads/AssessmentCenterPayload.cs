/*
 * Deserialized data for the assessment center, built by Newtonsoft.Json. Ids arrive as JSON object
 * keys, so most maps are keyed by strings, and the getters convert an int id with ToString before
 * the lookup. The getters differ in what they return for a missing entry. Some give an empty
 * array, some give null, and GetAssignedActivitiesById and GetPreviousInstanceInfoById give a new
 * object only when the whole map is absent.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
    public class AssessmentCenterHighlightData
    {
        [JsonProperty("recommended")] public int[] Recommended;
        /// <summary>
        /// This field has no JsonProperty attribute, so Newtonsoft binds it by its member name
        /// rather than by a snake_case key.
        /// </summary>
        public int? ScrollToAssessmentId;
    }
    public class AssessmentCenterPayload
    {
        [JsonProperty("master_group_ids")] public int[] MasterIDs;
        [JsonProperty("group_ids")] public int[] GroupIDs;
        [JsonProperty("assessment_ids")] public int[] AssessmentIDs;
        /// <summary>
        /// These maps are initialized so an omitted key leaves them empty instead of null.
        /// </summary>
        [JsonProperty("assessment_forms")] public Dictionary<string, int[]> AssessmentForms = new Dictionary<string, int[]>();
        [JsonProperty("skill_results")] public AssessmentSkillResultInfoPayload SkillInfo;
        [JsonProperty("recommended_lessons")] public RecommendLessonPayload LessonInfo;
        [JsonProperty("group_info")] public Dictionary<string, GroupInfoPayload> GroupInfo = new Dictionary<string, GroupInfoPayload>();
        [JsonProperty("group_assessments")] public Dictionary<string, int[]> GroupAssessments = new Dictionary<string, int[]>();
        [JsonProperty("assessment_info")] public Dictionary<string, AssessmentInfoData> AssessmentInfo = new Dictionary<string, AssessmentInfoData>();

        /// <summary>
        /// Has no initializer, so it is null when the response omits it;
        /// GetPreviousInstanceInfoById checks for that.
        /// </summary>
        [JsonProperty("previous_instance_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, PreviousInstanceInfoPayload>>))]
        public Dictionary<string, PreviousInstanceInfoPayload> PreviousInstances;

        [JsonProperty("scroll_to_assessment")]
        public int? ScrollToAssessment;

        [JsonProperty("highlight_assessments")]
        public AssessmentCenterHighlightData HighlightData;

        [JsonProperty("activity_data")]
        public ActivityData ActivityData;

        [JsonProperty("assessment_activities"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, List<int>>>))]
        public Dictionary<string, List<int>> AssessmentActivities;

        /// <summary>
        /// Keyed by int, unlike the other maps, so lookups use the id directly.
        /// </summary>
        [JsonProperty("assessment_activity_progress"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, ActivityProgress>>))]
        public Dictionary<int, ActivityProgress> AssessmentProgress;

        /// <summary>
        /// Returns the empty list only when the map is absent. If the map exists but lacks the id,
        /// TryGetValue overwrites result with null. For example, asking for id 4 with only key "2"
        /// present returns null.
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
        public ActivityProgress GetAssessmentProgress(int id)
        {
            ActivityProgress result;
            if (AssessmentProgress == null || !AssessmentProgress.TryGetValue(id, out result))
            {
                return null;
            }
            return result;
        }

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
        /// Follows the same pattern as GetAssignedActivitiesById: a fresh default object when the
        /// map is null, but null when the map exists without the id.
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
        /// A missing id gives a new empty array, so callers can iterate over the result without
        /// checking it.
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

        public int[] GetFormsById(int id)
        {
            int[] result;
            if (AssessmentForms.TryGetValue(id.ToString(), out result))
            {
                return result;
            }
            return new int[0];
        }
    }
}
