/*
 * Maps one answer entry of the JSON payload onto public fields by their JsonProperty names,
 * carrying its own id and the id of a question.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1
{
	public class AnswerInfoData
	{
		[JsonProperty("answer_id")]
		public int m_answerID;
		[JsonProperty("question_id")]
		public int m_questionID;
		[JsonProperty("answer_short_name")]
		public string m_shortName;
		[JsonProperty("answer_text")]
		public string m_text;
		[JsonProperty("answer_value")]
		public string m_value;
		[JsonProperty("answer_position")]
		public int? m_position;
		[JsonProperty("answer_image")]
		public string m_image;
		[JsonProperty("answer_is_no_response")]
		public int? m_isNoResponse;
		[JsonProperty("answer_type")]
		public AnswerTypes? m_type;
	}
}
