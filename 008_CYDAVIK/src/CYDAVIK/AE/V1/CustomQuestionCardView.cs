/*
 * Builds responses for a card whose model may contain child questions, and then passes every
 * answer response to a CustomQuestionLogic component on the same object. If the first child is a
 * question model, each question child becomes one response. Otherwise the card's own model is
 * treated as the only question. Each answer response object is added both to its question response
 * and to a flat list, so the two lists share the same instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class CustomQuestionCardView : QuestionCardView
    {
        /// <summary>
        /// The GetResponses override below builds responses without calling this method.
        /// </summary>
        protected override QuestionResponseModel GetResponse()
        {
            Debug.LogWarning("This should never be caled");
            return null;
        }

        public override List<QuestionResponseModel> GetResponses()
        {
            QuestionDisplayModel displayModel = DisplayModel;

            List<QuestionDisplayModel> childDisplayModels = new List<QuestionDisplayModel>();
            List<QuestionResponseModel> questionResponses = new List<QuestionResponseModel>();
            List<AnswerResponseModel> allAnswerResponses = new List<AnswerResponseModel>();

            // A missing model or child list yields an empty response list rather than an
            // exception.
            if(displayModel == null || displayModel.children == null)
            {
                Debug.LogWarning("CustomQuestionCardView does not have proper data to generate a response");
                return questionResponses;
            }

            // The type of the first child decides the layout: if it is a question model, the
            // children are treated as sub-questions. If not, they are read as this question's own
            // answers.
            QuestionDisplayModel firstChild = displayModel.children[0] as QuestionDisplayModel;

            if(firstChild != null)
            {
                for(int i = 0; i<displayModel.children.Count; i++)
                {
                    // Non-question children are dropped from the sub-question list.
                    QuestionDisplayModel childQDisplayModel = displayModel.children[i] as QuestionDisplayModel;
                    if(childQDisplayModel != null)
                    {
                        childDisplayModels.Add(childQDisplayModel);
                    }
                }
            }
            else
            {
                childDisplayModels.Add(displayModel);
            }


            for(int i = 0; i<childDisplayModels.Count; i++)
            {
                QuestionDisplayModel child = childDisplayModels[i];
                QuestionResponseModel questionResponse = new QuestionResponseModel();

                questionResponse.id = child.id;
                questionResponse.answers = new List<AnswerResponseModel>();

                for(int j = 0; j<child.children.Count; j++)
                {
                    // Direct cast: a child of another type throws, and only null entries are
                    // filtered by the check below.
                    AnswerDisplayModel answerDisplay = (AnswerDisplayModel)child.children[j];

                    if(answerDisplay != null)
                    {
                        AnswerResponseModel answerResponse = new AnswerResponseModel();
                        answerResponse.id = answerDisplay.id;
                        // answerType is read through .Value, so each answer model reaching here
                        // needs it set.
                        answerResponse.answerType = answerDisplay.answerType.Value;
                        allAnswerResponses.Add(answerResponse);
                        questionResponse.answers.Add(answerResponse);
                    }
                }

                questionResponses.Add(questionResponse);
            }

            // The flat list holds the same objects as the per-question answer lists, so any field
            // CustomQuestionLogic sets on them shows up in the returned responses.
            CustomQuestionLogic customLogic = GetComponent<CustomQuestionLogic>();
            allAnswerResponses = customLogic.FillAnswerResponses(allAnswerResponses);

            return questionResponses;
        }

        /// <summary>
        /// Overridden so the base class instantiates no answer views for this card.
        /// </summary>
        public override void OnSetupAnswers()
        {
            // Do nothing...
        }
    }
}
