/*
 * Plain response holders: each question id carries the ids, string values and numeric types of its
 * chosen answers, which QuestionResponseBuilder turns into JSON. The answer lists start empty, so
 * Add works without setup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class QuestionResponseModel
    {
        public int id { get; set; }
        public List<AnswerResponseModel> answers = new List<AnswerResponseModel>();
    }

    public class AnswerResponseModel
    {
        public int id { get; set; }
        public string value { get; set; }
        public int answerType { get; set; }
    }

    public class AnswerResponseModelCollection
    {
        public List<AnswerResponseModel> children = new List<AnswerResponseModel>();
    }
}
