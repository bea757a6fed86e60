/*
 * Accepts dropped items and tracks them as DropItem components under its own transform. OnDrop
 * checks the occupancy limits, then calls SetDropItem, which evicts an existing item when needed,
 * notifies the item and listeners, and snaps the item into place with this zone's scale and
 * rotation.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.AE.V1 {

	public class DropZone : MonoBehaviour, IDropHandler {

		public enum DropZoneType {
			Answer,
			Question
		};

		public bool AllowMultipleItems;
		public bool AllowItemReplace;

		public DropZoneType ZoneType = DropZoneType.Question;

		/// <summary>
		/// -1 means no limit; with 2 and two items already present, OnDrop refuses the drop.
		/// </summary>
		public int _maxItemsAllowed = -1;

		public Vector3 _dropItemRotation = Vector3.zero;
		public Vector3 _dropItemScale = Vector3.one;

		public event Action<DropItem> ItemAssigned;
		public event Action<DropItem> ItemRemoved;

		/// <summary>
		/// Recomputed on each access from the active DropItem components under this zone.
		/// </summary>
		public DropItem[] Items {
			get {
				return GetComponentsInChildren<DropItem>();
			}
		}
		public DropItem CurrentItem {
			get {
				return GetComponentInChildren<DropItem>();
			}
		}

		public void OnItemRemoved(DropItem dropItem) {
			if (ItemRemoved != null) {
				ItemRemoved(dropItem);
			}
		}


		public virtual void OnDrop(PointerEventData eventData) {

			// A single-item zone refuses a drop while occupied, so replacing an item only happens
			// when SetDropItem is called directly.
			if (!AllowMultipleItems && CurrentItem) {
				return;
			}

			if (_maxItemsAllowed > -1 && Items.Length >= _maxItemsAllowed) {
				return;
			}

			SetDropItem(DropItem.ItemBeingDragged);
		}

		public virtual void SetDropItem(DropItem item) {
			if (CurrentItem) {
				// Single-item zones evict their current item; multi-item zones evict it only when
				// AllowItemReplace is set.
				if (!AllowMultipleItems || AllowItemReplace) {
					CurrentItem.SendBackToOriginalParent();
				}
			}

			// The item is notified before it is reparented. AnswerDropItem records this zone
			// there, and its OnEndDrag also reparents to it.
			item.OnAssignedToZone(this);

			if (ItemAssigned != null) {
				ItemAssigned(item);
			}

			item.transform.SetParent(transform, true);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = _dropItemScale;
			item.transform.localEulerAngles = _dropItemRotation;
		}

	}

}
