/*
 * Shows an extra Image only while the AnswerDropItem on the same object is being dragged. It
 * subscribes to that item's BeginDrag and EndDrag in Start, hides the Image at start, and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1 {
	[RequireComponent(typeof(AnswerDropItem))]
	public class AnswerDropItemToggledImage : MonoBehaviour {


		[SerializeField]
		private Image _image;

		private AnswerDropItem _dropItem;





		protected void Start() {
			_dropItem = GetComponent<AnswerDropItem>();

			_dropItem.BeginDrag += BeginDrag;
			_dropItem.EndDrag += EndDrag;

			_image.enabled = false;
		}

		protected void BeginDrag() {
			_image.enabled = true;
		}

		protected void EndDrag() {
			_image.enabled = false;
		}


		protected void OnDestroy() {
			_dropItem.BeginDrag -= BeginDrag;
			_dropItem.EndDrag -= EndDrag;
		}
	}
}
