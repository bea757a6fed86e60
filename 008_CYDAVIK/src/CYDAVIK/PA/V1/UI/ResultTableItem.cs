/*
 * One row of the results table. FillDesign writes the skill name, score, percentage and
 * proficiency label from a ResultElement, all colored by its state. Create instantiates the cached
 * prefab under a parent.
 */
using System;
using UnityEngine;
using TMPro;

namespace CYDAVIK.PA.V1.UI
{
    public class ResultTableItem : ResultGraphItem
    {
        public static readonly string PREFAB_NAME = "TableGraphItem";

        [SerializeField] private TextMeshProUGUI m_label;
        [SerializeField] private TextMeshProUGUI m_score;
        [SerializeField] private TextMeshProUGUI m_correct;
        [SerializeField] private TextMeshProUGUI m_proficiency;
  
        [SerializeField] private Color32[] m_colors;

        protected override void FillDesign(ResultElement item)
        {
            // elementState is used as an index into m_colors, so the array needs one entry for
            // each state.
            var color = m_colors[(int) item.elementState];
            m_label.text = item.m_label;

            // Zero correct answers shows dashes for both score and percentage, even when questions
            // were asked.
            if (item.m_correctAnswers > 0)
            {
                m_score.text = item.m_correctAnswers + " of " + item.m_totalAnswers;
                // The percentage is rounded to a whole number, so 66.7 shows as "67%".
                m_correct.text = string.Format("{0:0}%", item.m_percentage);
            }
            else
            {
                m_score.text = "-";
                m_correct.text = "-";
            }
            m_score.color = color;
            m_correct.color = color;

            // States with no case here keep the "-" label.
            string levelString = "-";

            switch (item.elementState)
            {
                case ResultElement.ResultElementState.DEVELOPED:
                    levelString = "Developing".ToUpper();
                    break;
                case ResultElement.ResultElementState.PROFICIENTED:
                    levelString = "Proficient".ToUpper();
                    break;
                case ResultElement.ResultElementState.EXCEEDED:
                    levelString = "Exceeds Proficiency".ToUpper();
                    break;
                case ResultElement.ResultElementState.BEGINNED:
                    levelString = "Beginning".ToUpper();
                    break;
            }
            if (levelString == "-")
            {
                m_proficiency.text = levelString;
            }
            else
            {
                m_proficiency.text = levelString;
            }
            m_proficiency.color = color;
        }

        public static ResultTableItem Create(Transform parent)
        {
            var go = Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
            var target = go.GetComponent<ResultTableItem>();
            go.transform.SetParent(parent, false);

            return target;
        }
    }
}
