/*
 * Makes an answer chip that the learner drags between drop zones, with tilt, scale and sprite
 * feedback. Awake injects the panel controller, and Start records the parent DropZone as both the
 * original and the last zone. OnBeginDrag lifts the chip onto the panel and stops it blocking
 * raycasts, so the DropZone under the pointer receives OnDrop; that zone's SetDropItem then calls
 * OnAssignedToZone, which updates _lastDropZone. The EventSystem runs OnDrop before OnEndDrag, so
 * OnEndDrag sees that zone and either settles the chip there or sends it back. Update eases
 * rotation and scale each frame toward the drag targets or toward the current zone's targets.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;

using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.AE.V1 {

	public class AnswerDropItem : DropItem, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {

		/// <summary>
		/// Filled in Awake; its Transform is the temporary parent while dragging.
		/// </summary>
		[Inject]
		private IQuestionPanelViewController _questionPanelViewController;

		public event Action<AnswerDropItem> Clicked;
		public event Action<AnswerDropItem, DropZone> AssignedToDropZone;

		public event Action BeginDrag;
		public event Action EndDrag;

		/// <summary>
		/// OriginalZone clears _lastDropZone at drag start, so a drop outside every zone returns
		/// the chip to its original zone. LastZone keeps it, so OnEndDrag puts the chip back in the
		/// zone it came from.
		/// </summary>
		public enum DropReturnMode {
			OriginalZone,
			LastZone
		}


		/// <summary>
		/// Zone that last accepted this chip; it stays null during an OriginalZone-mode drag until
		/// some zone accepts the drop.
		/// </summary>
		private DropZone _lastDropZone;

		AnswerView _answerView;
		/// <summary>
		/// Looks up the ancestor AnswerView on first use and caches it; a null result is looked up
		/// again on the next call.
		/// </summary>
		public AnswerView ItemAnswer {
			get {
				if (_answerView == null) {
					_answerView = GetComponentInParent<AnswerView>();
				}
				return _answerView;
			}
		}

		[SerializeField]
		private Image _image;

		[SerializeField]
		protected Sprite _defaultSprite;

		[SerializeField]
		protected Sprite _draggingSprite;

		[SerializeField]
		protected Sprite _selectedSprite;

		[SerializeField]
		protected Sprite _pressSprite;

		[SerializeField]
		private TextMeshProUGUI _textMesh;

		[SerializeField]
		private float _dragTiltDegrees;

		/// <summary>
		/// Both lerp speeds act as a fraction per second: at 60 fps with speed 10, each frame
		/// covers about 10/60 ≈ 0.17 of the remaining gap.
		/// </summary>
		[SerializeField]
		private float _dragScaleSize = 1.4f;

		[SerializeField]
		private float _dragScaleSizeLerpSpeed = 10f;

		[SerializeField]
		private float _dragTiltLerpSpeed = 10f;

		[SerializeField]
		private Color _defaultColor = new Color(106, 103, 94);

		[HideInInspector]
		public DropZone OriginalDropZone;
		public DropZone CurrentDropZone {
			get {
				return _lastDropZone;
			}
		}

		public bool AllowDropInAnswer;
		public DropReturnMode ReturnMode;

		/// <summary>
		/// Targets copied from the zone in OnAssignedToZone; Update eases toward them whenever this
		/// chip is not the one being dragged.
		/// </summary>
		private Vector3 _droppedScale = Vector3.one;
		private Vector3 _droppedRotation = Vector3.zero;

		private void Awake() {
			Context.GetContext<AEContext>().Container.Injector.Inject(this);
		}

		private void Start() {
			if (_answerView == null) {
				_answerView = GetComponentInParent<AnswerView>();
			}

			OriginalDropZone = GetComponentInParent<DropZone>();
			_lastDropZone = OriginalDropZone;

			// With no default sprite assigned, the sprite already on this object's Image becomes
			// the default, so later resets have something to restore.
			if (_defaultSprite == null) {
				Sprite tempSprite = gameObject.GetComponent<Image>().sprite;
				if (tempSprite != null) {
					_defaultSprite = tempSprite;
					_image.sprite = _defaultSprite;
				}
			}
		}

		void Update() {
			// ItemBeingDragged is static and shared by every DropItem, so only the chip being
			// dragged eases toward the tilt and the enlarged scale.
			if (this == DropItem.ItemBeingDragged) {
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, _dragTiltDegrees), Time.deltaTime * _dragTiltLerpSpeed);
				transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * _dragScaleSize, Time.deltaTime * _dragScaleSizeLerpSpeed);
			}
			else {
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(_droppedRotation), Time.deltaTime * _dragTiltLerpSpeed);
				transform.localScale = Vector3.Lerp(transform.localScale, _droppedScale, Time.deltaTime * _dragScaleSizeLerpSpeed);
			}
		}

		/// <summary>
		/// Tells the current zone the chip has left, then re-enables raycasts. If the chip isn't
		/// already in its original zone, the original zone takes it back through SetDropItem; that
		/// zone evicts any item it holds when it allows only one item or allows replacing.
		/// </summary>
		public override void SendBackToOriginalParent() {
			base.SendBackToOriginalParent();

			if (CurrentDropZone != null) {
				CurrentDropZone.OnItemRemoved(this);
			}

			ResetImage();
			if (_lastDropZone != OriginalDropZone) {
				OriginalDropZone.SetDropItem(this);
			}
		}

		public override void OnBeginDrag(PointerEventData eventData) {
			if (ReturnMode == DropReturnMode.OriginalZone) {
				_lastDropZone = null;
			}



			// Tells the zone the chip is leaving before it is reparented away.
			if (transform.parent.GetComponent<DropZone>()) {
				transform.parent.GetComponent<DropZone>().OnItemRemoved(this);
			}

			ItemBeingDragged = this;

			ItemParent = transform.parent;
			Transform parent = _questionPanelViewController.Transform;

			// Once moved under the panel, the chip is no longer a child of the zone, so that
			// zone's Items and CurrentItem stop counting it.
			transform.SetParent(parent, true);

			// Lets pointer raycasts pass through the chip to the DropZone underneath, so that
			// zone's OnDrop fires.
			GetComponent<CanvasGroup>().blocksRaycasts = false;

			Camera mainCam = UILayer.Find().transform.GetComponent<Canvas>().worldCamera;
			Vector3 worldMousePos = eventData.position;
			worldMousePos = mainCam.ScreenToWorldPoint(new Vector3(worldMousePos.x, worldMousePos.y, 1));
			// Offset from the pointer's world point at depth 1 to the chip, taken at the moment
			// the drag starts.
			StartDragPosition = transform.position - worldMousePos;
			SetSpriteAndTextColor(_draggingSprite, _defaultColor);
			if (BeginDrag != null) {
				BeginDrag();
			}
		}

		public override void OnEndDrag(PointerEventData eventData) {
			if (_lastDropZone != null) {
				transform.SetParent(_lastDropZone.transform, true);
				OnAssignedToZone(_lastDropZone);
				// An Answer zone other than the original rejects the chip unless AllowDropInAnswer
				// is set. For example, a chip dropped from answer zone A onto answer zone B is
				// parented to B and then sent straight back to A.
				if (_lastDropZone.ZoneType == DropZone.DropZoneType.Answer && _lastDropZone != OriginalDropZone && !AllowDropInAnswer) {
					SendBackToOriginalParent();
				}
			}
			else {
				SendBackToOriginalParent();
			}
			// Centres the chip in whatever parent it ended up with, restores raycasts and clears
			// the shared dragged-item slot.
			ResetImage();
			if (EndDrag != null) {
				EndDrag();
			}
		}

		private void ResetImage() {
			transform.localPosition = new Vector3(0, 0, 0);
			GetComponent<CanvasGroup>().blocksRaycasts = true;
			ItemBeingDragged = null;
		}

		private void SetSpriteAndTextColor(Sprite sprite, Color textColor) {
			if (_image != null && sprite != null) {
				_image.sprite = sprite;
			}
			if (_textMesh) {
				_textMesh.color = textColor;
			}
		}

		/// <summary>
		/// Records the zone and takes its rotation and scale as Update targets. Question zones show
		/// the selected sprite with white text; answer zones show the default look.
		/// </summary>
		public override void OnAssignedToZone(DropZone zone) {
			base.OnAssignedToZone(zone);
			_lastDropZone = zone;

			_droppedRotation = zone._dropItemRotation;

			_droppedScale = zone._dropItemScale;

			if (zone.ZoneType == DropZone.DropZoneType.Question) {
				SetSpriteAndTextColor(_selectedSprite, Color.white);
			}
			else {
				SetSpriteAndTextColor(_defaultSprite, _defaultColor);
			}
			if (AssignedToDropZone != null) {
				AssignedToDropZone(this, zone);
			}
		}

		/// <summary>
		/// A click tells the current zone the chip is leaving before Clicked listeners run.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if (CurrentDropZone != null) {
				CurrentDropZone.OnItemRemoved(this);
			}
			if (Clicked != null) {
				Clicked(this);
			}
		}

		public void OnPointerDown(PointerEventData eventData) {
			if (_pressSprite && _lastDropZone.ZoneType == DropZone.DropZoneType.Answer) {
				_image.sprite = _pressSprite;
			}
		}

		public void OnPointerUp(PointerEventData eventData) {
			// Restores the default only when the press sprite is showing, so the selected sprite
			// in a question zone is left in place.
			if (_image && _image.sprite == _pressSprite) {
				_image.sprite = _defaultSprite;
			}
		}
	}
}
