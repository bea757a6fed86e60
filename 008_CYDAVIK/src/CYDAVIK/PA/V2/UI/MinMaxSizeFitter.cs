/*
 * Layout self-controller that sets its RectTransform's height to the preferred height, clamped
 * between a minimum and a maximum. Width is left alone. The tracker marks sizeDelta.y as driven
 * while the component is enabled. Enabling and disabling mark the layout for rebuild, so the
 * height is recomputed or released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.PA.V2.UI
{
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public class MinMaxSizeFitter : UIBehaviour, ILayoutSelfController
    {
        [SerializeField]
        private float m_minHeight;
        [SerializeField]
        private float m_maxHeight;

        /// <summary>
        /// Marks sizeDelta.y as controlled by this component. It is cleared on disable so the
        /// height becomes editable again.
        /// </summary>
        DrivenRectTransformTracker m_Tracker;

        private RectTransform rectTransform { get { return (RectTransform)transform; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            // The rebuild is requested after clearing, so the layout recomputes without this
            // component's constraint.
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected void SetDirty()
        {
            // Inactive components skip the rebuild request.
            if (!IsActive())
                return;

            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
        }

        /// <summary>
        /// Method called by the layout system to calculate and set the horizontal component of the size.
        /// </summary>
        public void SetLayoutHorizontal() { }

        /// <summary>
        /// Method called by the layout system to calculate and set the vertical component of the size.
        /// </summary>
        public void SetLayoutVertical()
        {
            m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);

            // For example, with min 100 and max 300, a preferred height of 450 becomes 300 and 50
            // becomes 100. If min exceeds max, min wins because Max is applied last.
            float preferredSize = Mathf.Min(m_maxHeight, LayoutUtility.GetPreferredHeight(rectTransform));
            preferredSize = Mathf.Max(m_minHeight, preferredSize);
            AdjustSize(rectTransform, RectTransform.Axis.Vertical, preferredSize);
        }
        
        private void AdjustSize(RectTransform target, RectTransform.Axis axis, float size)
        {
            var sizeDelta = target.sizeDelta;
            // Turns the wanted size into sizeDelta by subtracting the size the anchors already
            // span. For example, with parent height 400, anchors 0.25 to 0.75 and size 300,
            // sizeDelta is 300 - 200 = 100.
            sizeDelta[(int) axis] = size - GetParentSize()[(int) axis] * (target.anchorMax[(int) axis] - target.anchorMin[(int) axis]);
            target.sizeDelta = sizeDelta;
        }

        private Vector2 GetParentSize()
        {
            RectTransform parent = transform.parent as RectTransform;
            // With no RectTransform parent, zero is returned, so sizeDelta equals the wanted size.
            if (!parent)
                return Vector2.zero;
            return parent.rect.size;
        }
    }
}
