/*
 * Acts as a container card whose validity and clearing are delegated to the question cards nested
 * beneath it. HasValidResponse holds only when every nested card reports a valid response, and it
 * is true when there are none. ClearAnswers clears this card's own selections, then each nested
 * card, and then sends every drag item underneath back to its original parent.
 */
using CYDAVIK.Assessments.V1.Utils;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class MultiImageMultiAnswerDraggable : QuestionCardView
    {
        public override bool HasValidResponse
        {
            get
            {
                // GetComponentsInChildren also returns this component, so the loop skips it to
                // avoid calling this same getter again.
                QuestionCardView[] questionCardViews = GetComponentsInChildren<QuestionCardView>();
                // Allow children to specify that it not be used for checking valid responses on the parent card
                foreach (var cardView in questionCardViews)
                {
                    if (cardView != this && !cardView.HasValidResponse)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public override void ClearAnswers()
        {
            base.ClearAnswers();
            
            QuestionCardView[] questionCardViews = GetComponentsInChildren<QuestionCardView>();
            foreach (var cardView in questionCardViews)
            {
                if (cardView != this)
                {
                    cardView.ClearAnswers();
                }
            }

            // Runs after the nested cards' own clears, so even drag items they do not track go
            // back to their original parents.
            AnswerDropItem[] answerDropItems = GetComponentsInChildren<AnswerDropItem>();
            for (int i = 0; i < answerDropItems.Length; i++)
            {
                answerDropItems[i].SendBackToOriginalParent();
            }
        }
    }
}
