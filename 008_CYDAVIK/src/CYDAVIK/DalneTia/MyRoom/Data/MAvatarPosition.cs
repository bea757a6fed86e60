/*
 * Stores where the avatar stands in one room, as a room id, a drawing layer and a Unity vector,
 * taken either from a payload or from given values.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MAvatarPosition
	{
		public long roomId;
		public MModel.MLocationLayers layer;
		public Vector3 position;

		public MAvatarPosition(GetInfoAvatarPosition avatarPositionPayload)
		{
			this.roomId = avatarPositionPayload.m_roomId;
			// Layer names are parsed ignoring case; a name that matches no layer throws from
			// Enum.Parse.
			this.layer = MModel.LocationLayersToEnum(avatarPositionPayload.m_layer);

			// Each coordinate is cast to float to build the Vector3.
			float x = (float)avatarPositionPayload.m_position.m_xCoordinate;
			float y = (float)avatarPositionPayload.m_position.m_yCoordinate;
			float z = (float)avatarPositionPayload.m_position.m_zCoordinate;
			position = new Vector3(x, y, z);
		}

		public MAvatarPosition(long roomId, Vector3 position, MModel.MLocationLayers layer = MModel.MLocationLayers.FOREGROUND)
		{
			this.roomId = roomId;
			this.layer = layer;
			this.position = position;
		}
	}
}
