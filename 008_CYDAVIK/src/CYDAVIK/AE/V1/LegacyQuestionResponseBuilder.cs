/*
 * Serializes legacy-format answers as a two-element JSON array: the assessment instance id
 * followed by a flat list of answer objects. QuestionResponseBuilder uses it for legacy cards.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.AE.V1
{
    public class LegacyQuestionResponseBuilder
    {
        public static string Build(int assessmentInstanceId, List<LegacyAnswer> answers)
        {
            // For example, id 7 with one no-response answer for question 3 gives
            // [7,[{"question_id":3,"answer_id":0,"answer_response":null,"type":"no_response"}]].
            var json = new object[] { assessmentInstanceId, answers };
            return JsonConvert.SerializeObject(json);
        }
    }

    public class LegacyAnswer
    {
        [JsonProperty("question_id")]
        public int QuestionId { get; set; }

        [JsonProperty("answer_id")]
        public int AnswerId { get; set; }

        [JsonProperty("answer_response")]
        public object Response { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
