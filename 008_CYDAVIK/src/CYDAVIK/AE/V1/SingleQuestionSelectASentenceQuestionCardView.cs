/*
 * Gives every answer view in a select-a-sentence card the width of the widest answer text, done
 * once on the card's first Update call.
 */
using CYDAVIK.Assessments.V1.Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.AE.V1
{
    public class SingleQuestionSelectASentenceQuestionCardView : QuestionCardView
    {
        private bool _didResizeAnswers;

        [SerializeField] private Toggle _toggle;

        private void Update()
        {
            // The flag is set before resizing, so the resize runs only once even though Update
            // fires every frame.
            if(!_didResizeAnswers)
            {
                _didResizeAnswers = true;
                ResizeAnswerViewsToMatchLongest();
            }
        }

        private void ResizeAnswerViewsToMatchLongest()
        {
            AnswerView[] answerViews = gameObject.GetComponentsInChildren<AnswerView>();
            AnswerView largestAnswerView = null;
            float prefWidth = 0; 

            // Measures each answer's text rect with LayoutUtility.GetPreferredWidth; on a tie the
            // earlier view stays the widest.
            for(int i = 0; i<answerViews.Length; i++)
            {
                if(largestAnswerView == null)
                {
                    largestAnswerView = answerViews[i];
                    prefWidth = LayoutUtility.GetPreferredWidth(answerViews[i].text.rectTransform);
                }
                else
                {
                    float tempPrefWidth = LayoutUtility.GetPreferredWidth(answerViews[i].text.rectTransform);
                    if(tempPrefWidth > prefWidth)
                    {
                        prefWidth = tempPrefWidth;
                        largestAnswerView = answerViews[i];
                    }
                }
            }

            for(int i = 0; i<answerViews.Length; i++)
            {
                // Every other view has its ContentSizeFitter disabled so it stops sizing the text,
                // and is given the widest preferred width. Example: widths 120, 200 and 150 leave
                // the 200 view as is and set the other two to 200. Each text needs both a
                // ContentSizeFitter and a LayoutElement.
                if(answerViews[i] != largestAnswerView)
                {
                    answerViews[i].text.GetComponent<ContentSizeFitter>().enabled = false;
                    LayoutElement layout = answerViews[i].text.GetComponent<LayoutElement>();
                    layout.preferredWidth = prefWidth;
                }
            }
        }
    }
}
