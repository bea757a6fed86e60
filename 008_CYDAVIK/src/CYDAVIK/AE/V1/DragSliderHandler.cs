/*
 * Relays Unity's begin-drag, drag and end-drag callbacks on this object as C# events, so other
 * components can follow a drag without implementing the handler interfaces; an event is skipped
 * when it has no subscribers.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.AE.V1 {
	public class DragSliderHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
		public event Action OnDragStart;
		public event Action OnDragEnd;
		public event Action<PointerEventData> OnDragProcess;

		public void OnBeginDrag(PointerEventData eventData) {
			if (OnDragStart != null) {
				OnDragStart();
			}
		}

		public void OnEndDrag(PointerEventData eventData) {
			if (OnDragEnd != null) {
				OnDragEnd();
			}
		}

		public void OnDrag(PointerEventData eventData) {
			if (OnDragProcess != null) {
				OnDragProcess(eventData);
			}
		}
	}
}
