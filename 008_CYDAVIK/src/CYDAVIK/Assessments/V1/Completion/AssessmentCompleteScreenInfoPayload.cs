/*
 * Holds the data for the assessment-complete screen as deserialized from JSON by Newtonsoft.Json.
 * The nested types describe assessments, the skill, and activities. The string-keyed dictionaries
 * act as id lookups from assessments to skills to lessons to activities. Per-assessment activity
 * progress is kept in an int-keyed map, read through GetAssessmentProgress.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1.Completion
{
    public class AssessmentCompleteScreenInfoPayload : Payload
    {

        [JsonProperty("assessment_ids")] public int[] m_assessmentIDs;
        [JsonProperty("skill_info")] public SkillInfo m_skillInfo;
        /// <summary>
        /// These dictionaries start empty, so a response that leaves out the key still yields an
        /// empty map rather than null. Keys are ids written as strings.
        /// </summary>
        [JsonProperty("assessment_info")] public Dictionary<string, AssessmentInfo> m_assessmentInfo = new Dictionary<string, AssessmentInfo>();
        [JsonProperty("assessment_skills")] public Dictionary<string, int[]> m_assessmentSkills = new Dictionary<string, int[]>();
        [JsonProperty("skill_lessons")] public Dictionary<string, int[]> m_skillLessons = new Dictionary<string, int[]>();
        /// <summary>
        /// The lesson and activity maps are read through ObjectOrEmptyArrayConverter instead of the
        /// default dictionary handling.
        /// </summary>
        [JsonProperty("lesson_activities"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int[]>>))] public Dictionary<string, int[]> m_lessonActivities = new Dictionary<string, int[]>();
        [JsonProperty("activity_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, ActivityInfo>>))] public Dictionary<string, ActivityInfo> m_activityInfo = new Dictionary<string, ActivityInfo>();
        /// <summary>
        /// Keyed by int and with no initializer, so this stays null when the response omits it.
        /// </summary>
        [JsonProperty("assessment_activity_progress"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, ActivityProgress>>))] public Dictionary<int, ActivityProgress> AssessmentProgress;
        /// <summary>
        /// Returns null both when the map is absent and when the id is missing. For example, asking
        /// for id 7 when only 3 and 5 are present gives null, so callers must check the result.
        /// </summary>
        public ActivityProgress GetAssessmentProgress(int id)
        {
            ActivityProgress result;
            if (AssessmentProgress == null || !AssessmentProgress.TryGetValue(id, out result))
            {
                return null;
            }
            return result;
        }
        public class AssessmentInfo
        {
            /// <summary>
            /// Ids here are ints, while the dictionary holding these entries is keyed by the same
            /// ids as strings.
            /// </summary>
            [JsonProperty("assessment_id")] public int m_id;
            [JsonProperty("assessment_name")] public string m_name;
            [JsonProperty("assessment_keyname")] public string m_assessmentKeyName;
            [JsonProperty("assessment_scope")] public string m_assessmentScope;
            [JsonProperty("previous_instance_info")] public PreviousInstanceInfo m_previousInstanceInfo;
            [JsonProperty("next_assessment_info")] public NextAssessmentInfo m_nextAssessmentInfo;

            /// <summary>
            /// The previous attempt's score for this assessment, with both values taken as whole
            /// numbers.
            /// </summary>
            public class PreviousInstanceInfo
            {
                [JsonProperty("percentage")] public int m_percentage;
                [JsonProperty("proficiency_level")] public int m_proficiencyLevel;
            }

            /// <summary>
            /// Describes the assessment that follows this one; status, guide type and estimated
            /// time are passed on exactly as the server sends them.
            /// </summary>
            public class NextAssessmentInfo
            {
                [JsonProperty("assessment_id")] public int m_id;
                [JsonProperty("assessment_name")] public string m_name;
                [JsonProperty("assessment_keyname")] public string m_assessmentKeyName;
                [JsonProperty("assessment_instance_status")] public string m_assessmentInstanceStatus;
                [JsonProperty("assessment_instance_id")] public int m_assessmentInstanceId;
                [JsonProperty("assessment_guide_type")] public string m_assessmentGuideType;
                [JsonProperty("assessment_estimated_time")] public int m_assessmentEstimatedTime;
                [JsonProperty("progress")] public int m_progress;
            }
        }

        public class SkillInfo
        {
            [JsonProperty("skill_id")] public int m_skillId;
            [JsonProperty("skill_name")] public string m_skillName;
        }

        /// <summary>
        /// Describes one activity, looked up by string id through m_activityInfo.
        /// </summary>
        public class ActivityInfo
        {
            [JsonProperty("id")] public int m_id;
            [JsonProperty("type")] public string m_type;
            [JsonProperty("name")] public string m_name;
            [JsonProperty("icon")] public string m_icon;
            [JsonProperty("url")] public string m_url;
            [JsonProperty("sound")] public string m_sound;
            [JsonProperty("icontext")] public string m_icontext;
        }
    }
}
