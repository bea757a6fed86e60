/*
 * Draws one date label on the line-graph axis. Create instantiates the cached prefab under a
 * parent, and Initialize then formats the date and places and sizes the panel horizontally.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.PA.V1.UI
{
    public class GraphStepPanel : MonoBehaviour
    {
        public static readonly String PREFAB_NAME = "GraphStepPanel";

        [SerializeField] private Text m_dateText;
        [SerializeField] private float m_offsetPositionX = 1;

        public static GraphStepPanel Create(Transform parent)
        {
            var go = Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
            var target = go.GetComponent<GraphStepPanel>();
            go.transform.SetParent(parent, false);

            return target;
        }

        public void Initialize(DateTime dateTime, float positionX, float stepLine, String dateFormat = "MMM")
        {
            m_dateText.text = dateTime.ToString(dateFormat);
            RectTransform rtTransform = GetComponent<RectTransform>();
            // Only x changes and the prefab's y is kept. m_offsetPositionX (1 by default) shifts
            // every label right of its tick, and the width becomes stepLine, which LineGraph
            // passes as the width of one day.
            rtTransform.anchoredPosition = new Vector2(positionX + m_offsetPositionX, rtTransform.anchoredPosition.y);
            rtTransform.sizeDelta = new Vector2(stepLine, rtTransform.sizeDelta.y);
        }
    }
}
