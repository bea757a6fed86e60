/*
 * A question card that joins its answers into one label as selectable words. The WordSelector
 * reports taps on those words, this card adds or removes the word indices, and each change asks
 * the panel controller to recheck the answers and the submit button. GetResponse maps the selected
 * indices back to the answer children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class TextQuestionMultiAnswerQuestionCardView : QuestionCardView
    {
        [SerializeField]
        private WordSelector _wordSelector;

        /// <summary>
        /// Holds TMP word indices with no duplicates. Each index is used directly as an index into
        /// the answer children.
        /// </summary>
        private readonly List<int> _selectedWords = new List<int>();

        public override void OnSetupCard()
        {
            base.OnSetupCard();
            _wordSelector.WordSelected += OnWordSelected;
        }

        private void OnWordSelected(int wordIndex, bool state)
        {
            // The Contains check keeps each index only once, and removing an index that is not
            // there does nothing.
            if (state) { if (!_selectedWords.Contains(wordIndex)) { _selectedWords.Add(wordIndex); } }
            else { _selectedWords.Remove(wordIndex); }
            _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
        }

        protected override void OnSetupText()
        {
            string[] wordLibrary = new string[modelObject.children.Count];
            for (int i = 0; i < modelObject.children.Count; i++)
            {
                AnswerDisplayModel answer = modelObject.children[i] as AnswerDisplayModel;
                wordLibrary[i] = answer.Text;
            }

            // Answers are joined with a TMP rich-text separator. TMP word indices line up with
            // child indices only while each answer text forms exactly one TMP word.
            string fullString = string.Join("<space=0.8em> </cspace>", wordLibrary);
            _textLabel.text = fullString;
        }

        public override void ClearAnswers()
        {
            base.ClearAnswers();
            _selectedWords.Clear();
            _wordSelector.ClearSelections();
        }

        /// <summary>
        /// Submission is allowed once at least one word is selected.
        /// </summary>
        public override bool HasValidResponse => _selectedWords.Count > 0;

        protected override QuestionResponseModel GetResponse()
        {
            QuestionResponseModel responseModel = new QuestionResponseModel();

            responseModel.id = modelObject.id;
            QuestionDisplayModel question = modelObject as QuestionDisplayModel;
            foreach(int index in _selectedWords)
            {
                // Indices past the child count are skipped; for example, word index 5 with 4
                // answers adds nothing.
                if (index < question.children.Count)
                {
                    AnswerDisplayModel displayModel = question.children[index] as AnswerDisplayModel;
                    AnswerResponseModel answerResponseModel = new AnswerResponseModel
                    {
                        id = displayModel.id,
                        value = displayModel.Value,
                        answerType = displayModel.answerType.GetValueOrDefault()
                    };
                    responseModel.answers.Add(answerResponseModel);
                }
            }
            return responseModel;
        }
    }
}
