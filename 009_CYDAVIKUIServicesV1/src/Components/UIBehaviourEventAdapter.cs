/*
 * Re-raises Unity's layout and hierarchy messages for its GameObject as C# events, each sent with
 * the component as sender and empty event args. Unity calls these methods by name, so the names
 * must stay as they are. PooledScrollRect attaches one to its viewport to learn of size changes.
 */
using System;
using CYDAVIK.UIServices.V1.Interfaces.Components;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.UIServices.V1.Components
{
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviourEventAdapter : MonoBehaviour, IUIBehaviourEventAdapter
    {
        public event EventHandler BeforeTransformParentChanged;
        public event EventHandler CanvasGroupChanged;
        public event EventHandler CanvasHierarchyChanged;
        public event EventHandler RectTransformDimensionsChange;
        public event EventHandler TransformParentChanged;
 
        protected void OnBeforeTransformParentChanged()
        {
            BeforeTransformParentChanged?.Invoke(this, EventArgs.Empty);
        }
 
        protected void OnCanvasGroupChanged()
        {
            CanvasGroupChanged?.Invoke(this, EventArgs.Empty);
        }
 
        protected void OnCanvasHierarchyChanged()
        {
            CanvasHierarchyChanged?.Invoke(this, EventArgs.Empty);
        }
 
        protected void OnRectTransformDimensionsChange()
        {
            RectTransformDimensionsChange?.Invoke(this, EventArgs.Empty);
        }
 
        protected void OnTransformParentChanged()
        {
            TransformParentChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
