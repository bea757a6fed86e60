/*
 * Turns the answers given on the current card into the JSON body for submission. A no-response
 * screen produces one no_response entry for the first payload question. Otherwise every recorded
 * answer is written, either flattened into LegacyAnswer objects for legacy cards or grouped per
 * question into QuestionResponse objects. Both formats are wrapped as [instanceId, list].
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.AE.V1.Models;

namespace CYDAVIK.AE.V1
{
    public class QuestionResponseBuilder
    {

        
        public static String ConvertAnswerToJson(QuestionDisplayModel currentCard, List<QuestionResponseModel> responses, AssessmentPayloadData assessmentPayloadData)
        {
            // InstanceId is nullable, and .Value throws when it has no value, so the instance id
            // must be set before converting.
            int instanceId = assessmentPayloadData.InstanceId.Value;
            // This branch ignores responses entirely and uses only Questions[0], so the payload
            // must contain at least one question.
            if (assessmentPayloadData.IsNoResponse && !assessmentPayloadData.IsNoAnswer)
            {
                if (currentCard.isLegacy)
                {
                    var leagacyBulk = new List<LegacyAnswer>();
                    var leagacyAnswer = new LegacyAnswer();
                    leagacyAnswer.QuestionId = assessmentPayloadData.Questions[0].Id;
                    leagacyAnswer.Type = "no_response";
                    leagacyBulk.Add(leagacyAnswer);
                    return LegacyQuestionResponseBuilder.Build(instanceId, leagacyBulk);
                }

                // The current format nests the no_response type inside an answers list instead of
                // putting it on the question entry.
                var bulk = new List<QuestionResponse>();
                var item = new QuestionResponse();
                item.QuestionId = assessmentPayloadData.Questions[0].Id;
                var answer = new AnswerResponse();
                answer.Type = "no_response";
                item.Answers.Add(answer);
                bulk.Add(item);                
                
                return Build(instanceId, bulk);
            }

            if (currentCard.isLegacy)
            {
                // The legacy format emits one entry per answer and repeats the question id on
                // each; a question with no answers produces no entry at all.
                var leagacyBulk = new List<LegacyAnswer>();
                foreach (QuestionResponseModel responseQuestion in responses)
                {
                    foreach (AnswerResponseModel responseAnswer in responseQuestion.answers)
                    {
                        var leagacyAnswer = new LegacyAnswer();
                        leagacyAnswer.QuestionId = responseQuestion.id;
                        leagacyAnswer.AnswerId = responseAnswer.id;
                        // Type is the numeric answer type as text, for example answerType 4 gives
                        // "4".
                        leagacyAnswer.Type = responseAnswer.answerType.ToString();
                        leagacyAnswer.Response = responseAnswer.value;
                        leagacyBulk.Add(leagacyAnswer);
                    }
                }
                return LegacyQuestionResponseBuilder.Build(instanceId, leagacyBulk);
            }

            // The current format emits one entry per question, including questions with an empty
            // answers list.
            var responseBulk = new List<QuestionResponse>();
            foreach (QuestionResponseModel responseQuestion in responses)
            {
                var questionResponse = new QuestionResponse();
                questionResponse.QuestionId = responseQuestion.id;
                foreach (AnswerResponseModel responseAnswer in responseQuestion.answers)
                {
                    var answerResponse = new AnswerResponse();
                    answerResponse.AnswerId = responseAnswer.id;
                    answerResponse.Type = responseAnswer.answerType.ToString();
                    answerResponse.Response = responseAnswer.value;
                    questionResponse.Answers.Add(answerResponse);
                }
                responseBulk.Add(questionResponse);
            }

            return Build(instanceId, responseBulk);
        }

        public static string Build(int assessmentInstanceId, List<QuestionResponse> questionResponses)
        {
            // For example, id 7 with question 3 holding answer 12 of type 1 and value "yes" gives
            // [7,[{"question_id":3,"answers":[{"answer_id":12,"answer_response":"yes","type":"1"}]}]].
            var json = new object[] { assessmentInstanceId, questionResponses };
            return JsonConvert.SerializeObject(json);
        }
    }

    public class QuestionResponse
    {
        [JsonProperty("question_id")]
        public int QuestionId;

        [JsonProperty("answers")]
        public List<AnswerResponse> Answers = new List<AnswerResponse>();
    }

    public class AnswerResponse
    {
        [JsonProperty("answer_id")]
        public int AnswerId;

        [JsonProperty("answer_response")]
        public object Response;

        [JsonProperty("type")]
        public string Type;
    }
}
