/*
 * Maps one question entry from JSON; it names its screen by id and lists answers only as an int
 * array of ids, not as nested objects.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1
{
	public class QuestionInfoData
	{
		[JsonProperty("screen_id")]
		public int m_screenID;
		[JsonProperty("question_id")]
		public int m_questionID;
		[JsonProperty("question_short_name")]
		public string m_shortName;
		[JsonProperty("question_text")]
		public string m_text;
		[JsonProperty("question_position")]
		public int? m_position;
		[JsonProperty("question_validation")]
		public int? m_validation;
		[JsonProperty("question_image")]
		public string m_image;
		[JsonProperty("question_template_name")]
		public string m_templateName;
		[JsonProperty("answer_ids")]
		public int[] m_answerIDs;
	}
}
