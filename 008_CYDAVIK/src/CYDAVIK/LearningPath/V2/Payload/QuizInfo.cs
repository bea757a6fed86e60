/*
 * Quiz data from JSON: an int list of question ids and a dictionary of questions whose keys are
 * strings, not ints.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class QuizInfo : IQuizInfo
    {
        [JsonProperty( "question_ids" )] public int[] QuestionIDs { get; protected set; }
        [JsonProperty( "question_info" )] public Dictionary<string, QuestionInfo> QuestionInfo { get; protected set; }
    }
}
