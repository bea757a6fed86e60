/*
 * Maps one assessment instance record from JSON; the user and parent ids are kept as strings while
 * the other ids are ints.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1
{
	public class AssessmentInstanceData
	{
		[JsonProperty("assessment_instance_id")]
		public int m_id;
		[JsonProperty("assessment_form_variation")]
		public int m_formVariation;
		[JsonProperty("assessment_id")]
		public int m_assessmentId;
		[JsonProperty("user_id")]
		public string m_userID;
		[JsonProperty("parent_id")]
		public string m_parentID;
		[JsonProperty("screen_id_current")]
		public int m_screenID;
	}
}
