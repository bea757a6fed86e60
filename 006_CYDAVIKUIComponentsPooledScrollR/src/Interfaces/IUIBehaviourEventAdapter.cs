using System;

namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces {
    /// <summary>
    /// Provides a UIBehaviour event interface for the gameobject. Provides us a way to extend UIBehaviour to catch OnCanvasGroupChanged, OnCanvasHierarchyChanged, OnRectTransformDimensionsChange,OnTransformParentChanged.
    /// </summary>
    public interface IUIBehaviourEventAdapter {
        /// <summary>Triggered before transform parent change</summary>
        event EventHandler BeforeTransformParentChanged;
        /// <summary>Triggered when canvas group change</summary>
        event EventHandler CanvasGroupChanged;
        /// <summary>Triggered when canvas hierarchy change</summary>
        event EventHandler CanvasHierarchyChanged;
        /// <summary>Triggered when rect transform dimensions change</summary>
        event EventHandler RectTransformDimensionsChange;
        /// <summary>Triggered after transform parent change</summary>
        event EventHandler TransformParentChanged;
    }
}
