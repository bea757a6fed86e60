/*
 * A ScrollRect placed inside another ScrollRect. Drags along an axis it cannot scroll go to the
 * nearest parent ScrollRect, so a horizontal row inside a vertical list still lets vertical swipes
 * move the outer list. OnBeginDrag decides once per drag, from the offset between the press point
 * and the current point. OnDrag and OnEndDrag follow that decision until OnEndDrag resets it. The
 * potential-drag call goes to the parent and to this ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.MyLibrary.V1.Utils
{
    public class NestedScrollRect : ScrollRect 
    {
        [SerializeField]
        private ScrollRect _parentScrollRect;

        /// <summary>
        /// True while the current drag belongs to the parent; set in OnBeginDrag and cleared in
        /// OnEndDrag.
        /// </summary>
        private bool _passThrough;

        private enum DragEventType
        {
            Initialize,
            DragBegin,
            DragUpdate,
            DragEnd
        }

        public float DragThreshold;

        protected override void Start()
        {
            // The search starts at the parent transform because GetComponentInParent checks its
            // own object first and would find this ScrollRect. The result replaces any value set
            // in the Inspector.
            _parentScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
        }

        private void PassThroughDragEvent(DragEventType dragEventType, PointerEventData eventData)
        {
            // With no parent ScrollRect found, passed-through events are dropped and that drag
            // moves neither list.
            if(_parentScrollRect != null)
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

        #region IInitializePotentialDragHandler implementation

        public override void OnInitializePotentialDrag( PointerEventData eventData )
        {
            PassThroughDragEvent(DragEventType.Initialize, eventData);
            // Both receive this call because which one takes the drag is only known at begin drag;
            // it also stops any running inertia in each.
            base.OnInitializePotentialDrag( eventData );
        }

        #endregion

        #region IDragHandler implementation

        public override void OnDrag( PointerEventData eventData )
        {
            if (_passThrough)
            {
                PassThroughDragEvent(DragEventType.DragUpdate, eventData);
            }
            else
            {
                base.OnDrag( eventData );
            }
        }

        #endregion

        #region IEndDragHandler implementation

        public override void OnEndDrag( PointerEventData eventData )
        {
            if (_passThrough)
            {
                PassThroughDragEvent(DragEventType.DragEnd, eventData);
            }
            else
            {
                base.OnEndDrag( eventData );
            }

            // Reset after every drag end, so the next drag decides again.
            _passThrough = false;
        }

        #endregion

        #region IBeginDragHandler implementation

        public override void OnBeginDrag( PointerEventData eventData )
        {
            // Must run before the branch below, because the branch reads the flag it sets.
            SetPassThrough(eventData);

            if (_passThrough)
            {
                PassThroughDragEvent(DragEventType.DragBegin, eventData);
            }
            else
            {
                base.OnBeginDrag( eventData );    
            }
        }

        #endregion

        private void SetPassThrough(PointerEventData eventData)
        {
            // For example, a press at (100, 200) dragged to (160, 190) gives diff (-60, 10), so
            // isHorizontal is true. On a list that scrolls only vertically, that drag passes to
            // the parent. Equal magnitudes count as vertical.
            var diff = (eventData.pressPosition - eventData.position);
            var isHorizontal = (Mathf.Abs(diff.x) > Mathf.Abs(diff.y)); //horizontal or vertical?            
            
            // A drag that runs across this list's scroll axis is handed to the parent. A list that
            // scrolls both ways keeps every drag.
            if ((!horizontal && isHorizontal) || (!vertical && !isHorizontal))
            {
                _passThrough = true;
            }
            else
            {
                _passThrough = false;
            }
        }
    }
}
