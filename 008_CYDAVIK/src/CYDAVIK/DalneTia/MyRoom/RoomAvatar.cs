/*
 * Shows the composite avatar texture as a draggable room object and keeps its saved position in
 * step with the server. Load reads the room's saved position, or the default position in the
 * foreground layer, and shifts it by the avatar offset times AVATAR_SCALE before placing the
 * image. Drag end undoes that same shift, then stores the position in the model and sends it
 * through APICalls, so the saved position excludes the offset.
 */
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class RoomAvatar : RoomObjectMoveable
	{
		#region constructor

		public RoomAvatar()
		{
		}

		/// <summary>
		/// Builds a new GameObject with this component and runs Setup, so callers get a ready
		/// object.
		/// </summary>
		public static RoomAvatar Create()
		{
			GameObject go = new GameObject("RoomAvatar");
			RoomAvatar newAvatar = go.AddComponent<RoomAvatar>();
			newAvatar.Setup();

			return newAvatar;
		}

		#endregion

		#region public methods

		public override void Load(long roomId, LayerMoveable layer)
		{
			base.Load(roomId, layer);

			MAvatarPosition position = MyRoomManager.Instance.model.AvatarPositionGet(this.roomId);
			if (position == null)
			{
				Vector3 dp = Constants.AVATAR_DEFAULT_POSITION;
				position = new MAvatarPosition(this.roomId, dp, MModel.MLocationLayers.FOREGROUND);
			}

			// Example: an offset of (-62, 0) at scale 0.5 places the avatar 31 units left of its
			// saved position.
			Vector3 avatarPosition = position.position + (Vector3)MyRoomManager.Instance.model.avatarData.offset * Constants.AVATAR_SCALE;

			gameObject.name = "Avatar - " + this.roomId;

			zIndex = position.position.z;
			ImageSet(MyRoomManager.Instance.model.avatarData.texture);

			Vector3 convertedPosition = ConvertPositionApiToAnchor(avatarPosition);

			SetPositionFromAnchor(convertedPosition);

			LoadComplete();
		}

		/// <summary>
		/// Clamping works in screen space, so the position is converted to screen coordinates,
		/// clamped, and converted back to world coordinates before it is applied.
		/// </summary>
		protected override void UpdateDragPosition(Vector3 positionWorld)
		{
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(positionWorld);
			Vector3 newScreenPosition = ScreenPositionClamp(screenPosition);
			Vector3 newWorldPosition = Camera.main.ScreenToWorldPoint(newScreenPosition);

			SetPositionFromWorld(newWorldPosition);
		}

		public override void EventDragEnd(PointerEventData eventData)
		{
			// Only the object being dragged, and only the pointer the input manager is tracking,
			// can end the drag; other events are ignored.
			if (InputManager.Instance.ItemDragGet() != this || InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
			{
				return;
			}

			base.EventDragEnd(eventData);

			// This is the inverse of the shift in Load, so the stored position excludes the
			// offset.
			Vector3 adjustedPosition = GetConvertedCoordinates() - (Vector3)MyRoomManager.Instance.model.avatarData.offset * Constants.AVATAR_SCALE;
			MyRoomManager.Instance.model.AvatarPositionSet(roomId, adjustedPosition);
			APICalls.SaveAvatarStatePayload(roomId, adjustedPosition, OnSaveAvatarComplete, OnSaveAvatarError, OnSaveAvatarTimeout);
		}

		/// <summary>
		/// Only logs the result; the model already holds the new position whatever the server
		/// answers.
		/// </summary>
		private void OnSaveAvatarComplete(CYDAVIKWebServicesResponse<SaveAvatarStatePayload> payload)
		{
			if (payload.m_success)
			{
				Debug.Log("payload response for save item: " + payload);
			}
			else
			{
				Debug.LogError("The API Could not retrieve the SaveItem payload.");
			}
		}

		private void OnSaveAvatarError()
		{
		}

		private void OnSaveAvatarTimeout()
		{
		}

		/// <summary>
		/// Fades through DOTween; Show and Hide make the same calls with zero duration.
		/// </summary>
		public void FadeIn(float duration)
		{
			image.DOFade(1.0f, duration);
		}

		public void FadeOut(float duration)
		{
			image.DOFade(0.0f, duration);
		}

		public void Show()
		{
			image.DOFade(1.0f, 0f);
		}

		public void Hide()
		{
			image.DOFade(0f, 0f);
		}
		#endregion
	}
}
