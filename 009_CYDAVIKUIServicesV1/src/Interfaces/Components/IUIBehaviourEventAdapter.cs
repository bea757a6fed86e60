/*
 * Contract for a component that exposes five layout and hierarchy notifications as plain
 * EventHandler events, as UIBehaviourEventAdapter does.
 */
using System;

namespace CYDAVIK.UIServices.V1.Interfaces.Components
{
    public interface IUIBehaviourEventAdapter
    {
        event EventHandler BeforeTransformParentChanged;
        event EventHandler CanvasGroupChanged;
        event EventHandler CanvasHierarchyChanged;
        event EventHandler RectTransformDimensionsChange;
        event EventHandler TransformParentChanged;
    }
}
