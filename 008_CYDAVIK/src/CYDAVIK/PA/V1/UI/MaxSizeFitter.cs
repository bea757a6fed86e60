/*
 * Content size fitter that clamps the rect's sizeDelta to maxWidth and maxHeight after the base
 * sizing, when isMaxSizeUse is on. A limit of 0 means there is no limit on that axis. Setting any
 * of the three properties reapplies the clamp at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class MaxSizeFitter : ContentSizeFitter
    {
        [SerializeField]
        private float m_MaxWidth;

        [SerializeField]
        private float m_maxHeight;

        [SerializeField]
        private bool m_isMaxSizeUse;

        public float maxWidth { get { return m_MaxWidth; } set { m_MaxWidth = value; OnRectTransformDimensionsChange(); } }
        public float maxHeight { get { return m_maxHeight; } set { m_maxHeight = value; OnRectTransformDimensionsChange(); } }
        public bool isMaxSizeUse { get { return m_isMaxSizeUse; } set { m_isMaxSizeUse = value; OnRectTransformDimensionsChange(); } }

        protected override void OnRectTransformDimensionsChange()
        {
            RectTransform rt = (RectTransform)transform;
            // Base sizing runs first so the clamp acts on the fitted size, e.g. a fitted width of
            // 500 with maxWidth 300 ends at 300.
            base.OnRectTransformDimensionsChange();
            Vector2 sizeDelta = rt.sizeDelta;

            if (isMaxSizeUse && m_MaxWidth != 0 && rt.sizeDelta.x > m_MaxWidth)
            {
                sizeDelta.x = m_MaxWidth;
            }

            if (isMaxSizeUse && m_maxHeight != 0 && rt.sizeDelta.y > m_maxHeight)
            {
                sizeDelta.y = m_maxHeight;
            }

            rt.sizeDelta = sizeDelta;
        }
    }
}
