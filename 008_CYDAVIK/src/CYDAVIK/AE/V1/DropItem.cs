/*
 * Base draggable UI item. The static ItemBeingDragged tells a DropZone's OnDrop which item is
 * arriving. OnDrag puts the item at the pointer's world point at depth 1, using the camera of the
 * canvas found through UILayer. The empty virtual hooks exist for subclasses such as
 * AnswerDropItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.AE.V1 {
	public class DropItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

		/// <summary>
		/// One slot for the whole app: set at drag start and cleared at drag end.
		/// </summary>
		public static DropItem ItemBeingDragged;

		protected Vector3 StartDragPosition;
		protected Transform ItemParent;


		public virtual void OnBeginDrag(PointerEventData eventData) {

			if (transform.parent.GetComponent<DropZone>()) {
				transform.parent.GetComponent<DropZone>().OnItemRemoved(this);
			}

			ItemBeingDragged = this;

			ItemParent = transform.parent;

			transform.SetParent(ItemParent, false);

			// Lets raycasts reach the zone beneath the item, so the drop can register.
			GetComponent<CanvasGroup>().blocksRaycasts = false;
		}

		public virtual void OnDrag(PointerEventData eventData) {
			Camera mainCam = UILayer.Find().transform.GetComponent<Canvas>().worldCamera;
			Vector3 worldMousePos = eventData.position;
			worldMousePos = mainCam.ScreenToWorldPoint(new Vector3(worldMousePos.x, worldMousePos.y, 1));
			transform.position = worldMousePos;
		}

		public virtual void OnEndDrag(PointerEventData eventData) {
			if (transform.parent == ItemParent) {
				transform.SetParent(ItemParent, true);
			}

			// Restores unit scale and centres the item in its parent once the drag ends.
			transform.localScale = Vector3.one;

			transform.localPosition = new Vector3(0, 0, 0);

			GetComponent<CanvasGroup>().blocksRaycasts = true;

			ItemBeingDragged = null;
		}

		public virtual void OnAssignedToZone(DropZone zone) {

		}

		public virtual void SendBackToOriginalParent() {

		}
	}

}
