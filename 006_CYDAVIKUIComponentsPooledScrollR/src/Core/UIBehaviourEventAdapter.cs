using System;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Core {
    /// <summary>
    /// Provides a UIBehaviour event interface for the gameobject. Provides us a way to extend UIBehaviour to catch OnCanvasGroupChanged, OnCanvasHierarchyChanged, OnRectTransformDimensionsChange,OnTransformParentChanged.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviourEventAdapter : MonoBehaviour, IUIBehaviourEventAdapter {
        /// <summary>Triggered before transform parent change</summary>
        public event EventHandler BeforeTransformParentChanged;
        /// <summary>Triggered when canvas group change</summary>
        public event EventHandler CanvasGroupChanged;
        /// <summary>Triggered when canvas hierarchy change</summary>
        public event EventHandler CanvasHierarchyChanged;
        /// <summary>Triggered when rect transform dimensions change</summary>
        public event EventHandler RectTransformDimensionsChange;
        /// <summary>Triggered after transform parent change</summary>
        public event EventHandler TransformParentChanged;

        /// <summary>unity callback</summary>
        protected void OnBeforeTransformParentChanged() {
            // Unity calls these methods by name on the component. They are protected only so they
            // can be overridden, and they re-raise each call as a .NET event.
            BeforeTransformParentChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>unity callback</summary>
        protected void OnCanvasGroupChanged() {
            CanvasGroupChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>unity callback</summary>
        protected void OnCanvasHierarchyChanged() {
            CanvasHierarchyChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>unity callback</summary>
        protected void OnRectTransformDimensionsChange() {
            // Unity UI raises this on the viewport's RectTransform for resizes such as window or
            // layout changes, and PooledScrollRect listens to it.
            RectTransformDimensionsChange?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>unity callback</summary>
        protected void OnTransformParentChanged() {
            TransformParentChanged?.Invoke(this, EventArgs.Empty);
        }
    }

}
