/*
 * One bar in the bar chart. FillDesign runs whenever a ResultElement is assigned. It sizes the bar
 * from the proficiency level, colors the bar and text by element state, and shows the skill name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class ResultBarItem : ResultGraphItem
    {
        public static readonly String PREFAB_NAME = "BarGraphItem";

        [SerializeField] private Image m_barImage;
        [SerializeField] private Text m_label;

        [SerializeField] private Color32[] m_colors;
        [SerializeField] private Color32[] m_textColors;

        protected override void FillDesign(ResultElement item)
        {
            if (m_barImage != null)
            {
                Vector2 anchorMax = m_barImage.rectTransform.anchorMax;
                // Only the right anchor changes, so the width is a quarter of the parent per
                // level: level 2 fills half, level 3 fills 75%, level 4 fills the whole width.
                anchorMax.x = 0.25f * item.m_proficiency_level;
                m_barImage.rectTransform.anchorMax = anchorMax;
                // elementState is used as an index, so m_colors and m_textColors each need an
                // entry for every state value.
                m_barImage.color = m_colors[(int)item.elementState];
                m_label.color = m_textColors[(int)item.elementState];
            }

            if (m_label != null)
            {
                m_label.text = item.m_label;
            }
        }

        public static ResultBarItem Create(Transform parent)
        {
            var go = Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
            var target = go.GetComponent<ResultBarItem>();
            go.transform.SetParent(parent, false);

            return target;
        }
    }
}
