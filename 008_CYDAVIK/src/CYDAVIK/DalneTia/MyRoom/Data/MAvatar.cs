/*
 * Holds the avatar's position for each room, keyed by room id, with one MAvatarPosition per room,
 * built from the info payload and extended when a room is bought.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MAvatar
	{
		public Dictionary<long, MAvatarPosition> positions;

		public MAvatar(GetInfoAvatar avatarPayload)
		{
			positions = new Dictionary<long, MAvatarPosition>();
			for (int i = 0; i < avatarPayload.m_position.Length; i++)
			{
				GetInfoAvatarPosition position = avatarPayload.m_position[i];
				PositionAdd(position);
			}
		}

		public void PositionAdd(GetInfoAvatarPosition payload)
		{
			MAvatarPosition position = new MAvatarPosition(payload);
			// Dictionary.Add throws if the payload repeats a room id or the room already has a
			// position.
			positions.Add(position.roomId, position);
		}

		public void PositionAdd(long roomId, Vector3 position, MModel.MLocationLayers layer = MModel.MLocationLayers.FOREGROUND)
		{
			// Unlike the payload overload, this one leaves an existing room unchanged, and the
			// layer defaults to FOREGROUND.
			if (!positions.ContainsKey(roomId))
			{
				MAvatarPosition pos = new MAvatarPosition(roomId, position, layer);
				positions.Add(pos.roomId, pos);
			}
		}

		public void PositionUpdate(long roomId, Vector3 position)
		{
			// An unknown room is ignored; the stored object is changed in place, so every holder
			// of that MAvatarPosition sees the new position.
			if (positions.ContainsKey(roomId))
			{
				MAvatarPosition pos = positions[roomId];
				pos.position = position;
			}
		}

		public void PayloadAppend(BuyLocationPayload payload)
		{
			for (int i = 0; i < payload.m_avatar.m_position.Length; i++)
			{
				GetInfoAvatarPosition position = payload.m_avatar.m_position[i];
				PositionAdd(position);
			}
		}
	}
}
