/*
 * Display data for one answer option. AnswerView reads it for the answer's label and image, and
 * AnswerOrderComparison sorts answers by its Order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class AnswerDisplayModel : TemporarySerializableObject
    {
        public int Order { get; set; }

        public int? answerType { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }
        public Texture2D image { get; set; }
        public ToggleGroup boolUserInputGroup { get; set; }
    }
}
