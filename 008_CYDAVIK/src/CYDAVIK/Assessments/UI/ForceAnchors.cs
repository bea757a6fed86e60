/*
 * Keeps a UI element at fixed anchors and offsets by writing four serialized values onto its
 * RectTransform. It does this on the horizontal layout pass, when the parent changes and when
 * inspector values change. SetAnchors is the single place that writes them, so every trigger gives
 * the same rect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace CYDAVIK.Assessments.UI
{
    /// <summary>
    /// Honour an anchored position for a particular UI element.
    /// </summary>
    public class ForceAnchors : UIBehaviour, ILayoutSelfController
    {
        #region Fields

        [SerializeField]private Vector2 _anchorMin;

        [SerializeField] private Vector2 _anchorMax;

        [SerializeField] private Vector2 _offsetMin;

        [SerializeField] private Vector2 _offsetMax;

        #endregion

        #region Properties

        /// <summary>
        /// The current RectTransform.
        /// </summary>
        private RectTransform _rectTransform
        {
            get { return this.transform as RectTransform; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Layout rebuilds call this as an ILayoutSelfController; one SetAnchors call covers both
        /// axes, so the vertical pass has nothing left to do.
        /// </summary>
        public void SetLayoutHorizontal()
        {
            this.SetAnchors();
        }

        public void SetLayoutVertical()
        {
            
        }

        protected void OnBeforeTransformParentChanged()
        {
            this.SetAnchors();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            this.SetAnchors();
        }

        protected void OnValidate()
        {
            this.SetAnchors();
        }

        /// <summary>
        /// Update the anchor position.
        /// </summary>
        private void SetAnchors()
        {
            // Offsets are distances from the anchor corners, so they only give the intended rect
            // once these anchors are in place.
            this._rectTransform.anchorMin = this._anchorMin;
            this._rectTransform.anchorMax = this._anchorMax;
            this._rectTransform.offsetMax = this._offsetMax;
            this._rectTransform.offsetMin = this._offsetMin;
        }

        #endregion
    }
}
