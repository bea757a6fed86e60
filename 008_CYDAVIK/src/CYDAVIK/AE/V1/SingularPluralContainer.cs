/*
 * Runs a two-column sorting card where answer drag items are placed in a left or right zone, and
 * the response records which side each item landed on. OnReadyForDisplay injects again and
 * subscribes to each drag item's assignment event. Any assignment marks the card as answered, and
 * moving an item off its starting zone switches off the panel's no-response toggle. GetResponses
 * returns only this card's own response, without looking for nested cards.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class SingularPluralContainer : QuestionCardView
    {
        [SerializeField] private TextMeshProUGUI _tableLeftHeader;
        [SerializeField] private TextMeshProUGUI _tableRightHeader;
        [SerializeField] private DropZone _leftDropZone;
        [SerializeField] private DropZone _rightDropZone;

        private bool _userHasTakenAction;
        private QuestionCardView[] _questionCardViews;

        public override bool HasValidResponse
        {
            // Set on the first assignment of any item, and no shown method resets it.
            get { return _userHasTakenAction; }
        }

        public override void OnReadyForDisplay()
        {
            base.OnReadyForDisplay();
            // A second injection at display time, in addition to the one the base class performs
            // in Awake.
            Context.GetContext<AEContext>().Container.Injector.Inject(this);

            AnswerDropItem[] answerDropItems = GetComponentsInChildren<AnswerDropItem>();

            for (int i = 0; i < answerDropItems.Length; i++)
            {
                // Wired to every drag item under the card, including those on nested objects.
                answerDropItems[i].AssignedToDropZone += OnAssignedToDropZone;
            }
        }

        private void OnAssignedToDropZone(AnswerDropItem answerDropItem, DropZone dropZone)
        {
            _userHasTakenAction = true;
            // Returning an item to its own starting zone counts as action but leaves the
            // no-response toggle alone.
            if (dropZone != answerDropItem.OriginalDropZone)
            {
                _questionPanelViewController.SetNoResponseToggleOn(false);
            }
        }

        protected override QuestionResponseModel GetResponse()
        {
            QuestionResponseModel questionResponse = new QuestionResponseModel();
            questionResponse.id = DisplayModel.id;
            questionResponse.answers = new List<AnswerResponseModel>();

            // Each drag item under the card gives one answer: left zone "1", right zone "2", and
            // anywhere else, including its starting zone, "0". Example: three items, one on each
            // side and one unmoved, give "1", "2" and "0".
            var draggables = GetComponentsInChildren<AnswerDropItem>();
            for (var i = 0; i < draggables.Length; i++)
            {
                var answerResponse = new AnswerResponseModel();
                answerResponse.id = draggables[i].ItemAnswer.id;

                if (draggables[i].CurrentDropZone == _leftDropZone)
                {
                    answerResponse.value = "1";
                }
                else if (draggables[i].CurrentDropZone == _rightDropZone)
                {
                    answerResponse.value = "2";
                }
                else
                {
                    answerResponse.value = "0";
                }

                questionResponse.answers.Add(answerResponse);
            }

            return questionResponse;
        }

        public override void ClearAnswers()
        {
            // Only sends drag items back to their original zones; base selections are not cleared.
            var draggables = GetComponentsInChildren<AnswerDropItem>();
            for (var i = 0; i < draggables.Length; i++)
            {
                draggables[i].SendBackToOriginalParent();
            }
        }

        public override List<QuestionResponseModel> GetResponses()
        {
            // Overridden so nested cards, if any, are not queried and only this card's response is
            // reported.
            return new List<QuestionResponseModel> { GetResponse() };
        }
    }
}
