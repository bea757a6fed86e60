/*
 * Moves a Unity object so it follows a pointer drag and raises a C# event for each pointer and
 * drag callback. On pointer down it stores the gap between the object and the touch point in world
 * space, but only when that gap is still zero. Pointer up and end drag clear the gap again. Drag
 * events from a pointer id other than the last recorded one are ignored. Subclasses can override
 * SetDragPosition to change how the position is applied.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class BaseDragBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
	{
		public PointerEventData dragEventData;
		public event Action<PointerEventData> OnDragStart = (a) => {};
		public event Action<PointerEventData> OnDragEnd = (a) => {};
		public event Action<PointerEventData> OnDragged = (a) => {};
		public event Action<PointerEventData> OnPress = (a) => {};
		public event Action<PointerEventData> OnRelease = (a) => {};

		protected Vector3 offset = Vector3.zero;

		public virtual void OnPointerDown (PointerEventData eventData)
		{
			dragEventData = eventData;

			if (offset.Equals (Vector3.zero)) {
				offset = this.transform.position - Camera.main.ScreenToWorldPoint (eventData.position);
			} 

			OnPress (eventData);
		}

		public virtual void OnPointerUp (PointerEventData eventData)
		{
			offset = Vector3.zero;

			OnRelease (eventData);
		}

		public virtual void OnBeginDrag (PointerEventData eventData)
		{
			dragEventData = eventData;
			OnDragStart (eventData);
		}
	
		public virtual void OnEndDrag (PointerEventData eventData)
		{
			offset = Vector3.zero;
			dragEventData = eventData;
			OnDragEnd (eventData);
		}

		public virtual void OnDrag (PointerEventData eventData)
		{
			// dragEventData is filled by OnPointerDown and OnBeginDrag, so a drag from a second
			// finger leaves the object where it is.
			if (eventData.pointerId != dragEventData.pointerId) {
				return;
			}

			dragEventData = eventData;
			// Example: the object is at (2,0,0) and the press lands at world (1,0,0), so the
			// offset is (1,0,0). If the pointer then reaches world (3,0,0), the object moves to
			// (4,0,0).
			SetDragPosition (Camera.main.ScreenToWorldPoint (eventData.position) + offset);
			OnDragged (eventData);
		}

		protected virtual void SetDragPosition (Vector3 newPosition)
		{
			this.transform.position = newPosition;
		}
	
	}
}
