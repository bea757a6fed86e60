using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// By default, dragging a Scroll View must be done with the cursor on the Scroll View's content area.
// In other words, dragging by clicking on children of the content won't scroll the view.
// For example, try enabling a Toggle UI element inside a Scroll View by clicking directly on the Checkmark.
public class NestedScrollRect : ScrollRect
{
    [SerializeField] private ScrollRect _parentScrollRect = null;

    private enum DragEventType { Initialize, DragBegin, DragUpdate, DragEnd }
    private bool _passThrough;

    protected override void Start()
    {
        // Replaces any inspector value. It searches from the parent upward so the lookup cannot
        // return this ScrollRect itself.
        _parentScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
    }

    // Passes drag events to the scroll rect set to $_parentScrollRect
    // Allows scrolling by dragging on child elements of the Content of the Scroll View
    private void PassThroughDragEvent(DragEventType dragEventType, PointerEventData eventData)
    {
        if (_parentScrollRect != null)
        {
            switch (dragEventType)
            {
                case DragEventType.Initialize:
                    _parentScrollRect.OnInitializePotentialDrag(eventData);
                    break;
                case DragEventType.DragBegin:
                    _parentScrollRect.OnBeginDrag(eventData);
                    break;
                case DragEventType.DragUpdate:
                    _parentScrollRect.OnDrag(eventData);
                    break;
                case DragEventType.DragEnd:
                    _parentScrollRect.OnEndDrag(eventData);
                    break;
            }
        }
    }

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        PassThroughDragEvent(DragEventType.Initialize, eventData);
        // Both this and the parent are initialized, since the direction is only known later at
        // drag begin.
        base.OnInitializePotentialDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (_passThrough)
        {
            PassThroughDragEvent(DragEventType.DragUpdate, eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (_passThrough)
        {
            PassThroughDragEvent(DragEventType.DragEnd, eventData);
        }
        else
        {
            base.OnEndDrag(eventData);
        }

        // Reset so the next drag decides again from its own first delta.
        _passThrough = false;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        SetPassThrough(eventData);
        if (_passThrough)
        {
            PassThroughDragEvent(DragEventType.DragBegin, eventData);
        }
        else
        {
            base.OnBeginDrag(eventData);
        }
    }

    // Determines if event should be passed through to the parent ScrollRect
    private void SetPassThrough(PointerEventData eventData)
    {
        // Uses only the first delta of the drag. A diagonal start with equal x and y counts as
        // vertical.
        bool dragDeltaIsHorizontal = System.Math.Abs(eventData.delta.x) > System.Math.Abs(eventData.delta.y);
        // A drag across this rect's own axis goes to the parent. For example, a horizontal strip
        // hands vertical drags to the outer list.
        if ((!horizontal && dragDeltaIsHorizontal) || (!vertical && !dragDeltaIsHorizontal))
        {
            _passThrough = true;
        }
        else
        {
            _passThrough = false;
        }
    }
}
