/*
 * Maps one assessment's descriptive and status data from JSON, including group id and position, an
 * instance id, instance status, progress and display options. The nullable fields tell a missing
 * or null value apart from 0 or false, while the plain int and bool fields fall back to 0 or
 * false.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	public class AssessmentInfoData
	{
		[JsonProperty("assessment_id")]
		public int m_id;
		
		[JsonProperty("assessment_scope")]
		public string Scope;
		
        [JsonProperty("assessment_name")]
		public string m_name;
		[JsonProperty("assessment_description")]
		public string m_description;
		[JsonProperty("assessment_short_description_icon")]
		public string m_icon;
		[JsonProperty("assessment_short_description")]
		public string m_shortDescription;
		[JsonProperty("assessment_long_description")]
		public string m_longDescription;
		[JsonProperty("assessment_estimated_time")]
		public int m_estimatedTime;
		[JsonProperty("assessment_introduction")]
		public string m_introduction;
		[JsonProperty("assessment_group_id")]
		public int m_groupID;
		[JsonProperty("assessment_group_position")]
		public int m_groupPosition;
		/// <summary>
		/// Enum values may arrive as numbers or as names; a name that matches no member fails to
		/// convert.
		/// </summary>
		[JsonProperty("assessment_status")]
		public AssessmentStatus? m_assessmentStatus;
		[JsonProperty("assessment_keyname")]
		public string m_assessmentKeyName;
		[JsonProperty("assessment_instance_status")]
		public AssessmentInstanceStatus? m_assessmentInstanceStatus;
		/// <summary>
		/// Kept as raw text; no date parsing happens in this class.
		/// </summary>
		[JsonProperty("timestamp_last_update")]
		public string m_lastUpdate;
		[JsonProperty("assessment_instance_id")]
		public int? m_instanceID;
		[JsonProperty("progress")]
		public float? m_progress;
		[JsonProperty("assessment_guide_type")]
        public string m_guideType;
        /// <summary>
        /// bool? so an absent key reads as null, unlike DisplaySkillName and DisplayGroupName,
        /// which read false.
        /// </summary>
        [JsonProperty("assessment_allow_skip_skill")]
        public bool? m_skipSkill;
        [JsonProperty("assessment_display_skill_name")]
        public bool DisplaySkillName;
        [JsonProperty("assessment_display_group_name")]
        public bool DisplayGroupName;
    }
}
