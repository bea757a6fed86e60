/*
 * Base controller for a question template: SetupTemplate stores the display model, and GetResponse
 * turns the selected answers into a response model keyed by that model's id.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class TemplateViewController : ASMTViewController<ITemplateView>, ITemplateViewController
    {
        protected QuestionDisplayModel QuestionDisplayModel;
        private readonly List<AnswerView> _selectedAnswers = new List<AnswerView>();

        public virtual int NumOfSelectedAnswers => _selectedAnswers.Count;
        public GameObject GameObject => View.GameObject;

        public virtual void SetupTemplate(QuestionDisplayModel questionDisplayModel)
        {
            QuestionDisplayModel = questionDisplayModel;
        }

        /// <summary>
        /// Clears only the selection list; the stored display model stays.
        /// </summary>
        public virtual void ClearAnswers()
        {
            _selectedAnswers.Clear();
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
        }

        public void SetParent(Transform parent)
        {
            View.Transform.SetParent(parent, false);
        }

        /// <summary>
        /// SetupTemplate must run first, because the response id comes from QuestionDisplayModel.
        /// Each selected answer's toggle is cast to bool and stored as "1" or "0". A null answer
        /// type becomes 0, and an empty selection yields no answer entries.
        /// </summary>
        public virtual QuestionResponseModel GetResponse()
        {
            var responseModel = new QuestionResponseModel
            {
                id = QuestionDisplayModel.id
            };

            foreach (var ans in _selectedAnswers)
            {
                var ansResponse = new AnswerResponseModel
                {
                    id = ans.id,
                    value = Convert.ToInt32((bool) ans.toggle).ToString(),
                    answerType = ((AnswerDisplayModel) ans.modelObject).answerType.GetValueOrDefault()
                };
                responseModel.answers.Add(ansResponse);
            }

            return responseModel;
        }
    }
}
