using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.V1;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Will attempt to fit all children within this panel and will size itself
    /// according to the largest found width and height amongst its children.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElementFitAllChildren : MonoBehaviour, ILayoutElement
    {
        #region Fields

        // Cache for retrieving the RectTransform component on this object
        private RectTransform _myRect;

        /// <summary>
        /// [Optional] Value for how flexible this element can be when processing final layout data.
        /// </summary>
        [SerializeField]
        private float FlexibleHeight = -1;

        /// <summary>
        /// [Optional] Value for how flexible this element can be when processing final layout data.
        /// </summary>
        [SerializeField]
        private float FlexibleWidth = -1;

        // Child rects considered when sizing this element
        private System.Collections.Generic.List<RectTransform> _allChildRects = new System.Collections.Generic.List<RectTransform>();

        #endregion

        #region Properties

        [HideInInspector]
        public int layoutPriority { get; private set; }

        [HideInInspector]
        public float flexibleHeight { get; private set; }

        [HideInInspector]
        public float flexibleWidth { get; private set; }

        [HideInInspector]
        public float minHeight { get; private set; }

        [HideInInspector]
        public float minWidth { get; private set; }

        [HideInInspector]
        public float preferredHeight { get; private set; }

        [HideInInspector]
        public float preferredWidth { get; private set; }

        #endregion

        #region Unity Methods

        /// <summary>
        /// Get the widest and tallest children. Attempt to set ourselves to this value.
        /// </summary>
        private void Awake()
        {
            this.CollectChildren();

            this.SetSize();
        }

        /// <summary>
        /// Intentionally empty. The size is refreshed only on Awake, OnValidate, child list changes
        /// or Rebuild, so a child that only resizes needs an explicit Rebuild.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        /// <summary>
        /// Recalculate the size of this element from the largest child dimensions.
        /// </summary>
        public void Rebuild()
        {
            // This does not recollect children, so it measures the list from the last
            // CollectChildren.
            this.SetSize();
        }

        /// <summary>
        /// Refresh the size of this element in edit mode.
        /// </summary>
        private void OnValidate()
        {
            this.CollectChildren();

            this.SetSize();
        }

        /// <summary>
        /// Called when a child was added, removed, including things like transform re-ordering.
        /// </summary>
        private void OnTransformChildrenChanged()
        {
            this.CollectChildren();

            this.SetSize();
        }

        #endregion

        #region Private Methods

        private void CollectChildren()
        {
            if (this._myRect == null)
            {
                this._myRect = GetComponent<RectTransform>();
            }

            // Collects every descendant, not just direct children. Components on inactive objects
            // are skipped.
            this._allChildRects = GetComponentsInChildren<RectTransform>().ToList();
            // GetComponentsInChildren includes this object's own RectTransform, which must not be
            // measured against itself.
            this._allChildRects.Remove(this._myRect);
        }

        private void SetSize()
        {
            float w = 0;
            float h = 0;
            for (int i = 0; i < this._allChildRects.Count; i++)
            {
                w = Mathf.Max(w, this._allChildRects[i].rect.width);
                h = Mathf.Max(h, this._allChildRects[i].rect.height);
            }

            // A rebuild is marked only on change. Marking every call would queue a new rebuild on
            // each recalculation.
            if (this.minWidth != w || this.minHeight != h)
            {
                this.minWidth = w;
                this.minHeight = h;
                LayoutRebuilder.MarkLayoutForRebuild(this._myRect);
            }

            this.flexibleHeight = this.FlexibleHeight;
            this.flexibleWidth = this.FlexibleWidth;
            this.preferredHeight = -1;
            this.preferredWidth = -1;
        }
        #endregion
    }
}
