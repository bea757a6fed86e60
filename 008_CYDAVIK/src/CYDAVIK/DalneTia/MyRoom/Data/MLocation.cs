/*
 * Builds a room model from either an acquired or an available room payload, turning each layer
 * string into an enum and starting with no items. The acquired form sets acquired to true and
 * tickets to 0. The available form takes its ticket count from the payload. Items are kept, added
 * and removed by member item id. MLocationItem holds an item's id and a position, taken either
 * from the payload's coordinates or set to the origin.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System.Collections.Generic;
using UnityEngine;
using static CYDAVIK.DalneTia.MyRoom.Data.MModel;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MLocation
	{
		public long roomId;
		public long roomSku;
		public string name;
		public string imagePath;
		public string roomNameAudioPath;
		public int tickets;
		public bool acquired;

		public List<MLocationLayers> layers;
		public Dictionary<long, MLocationItem> items;

		public MLocation(GetInfoRoomAcquired roomAcquired)
		{
			items = new Dictionary<long, MLocationItem>();
			roomId = roomAcquired.m_roomId;
			roomSku = roomAcquired.m_roomSku;
			name = roomAcquired.m_name;
			imagePath = roomAcquired.m_imagePath;
			roomNameAudioPath = roomAcquired.m_roomNameAudioPath;
			tickets = 0;
			acquired = true;
			layers = new List<MLocationLayers>();

			foreach (string layer in roomAcquired.m_layers)
			{
				layers.Add(LocationLayersToEnum(layer));
			}
		}

		public MLocation(GetInfoRoomAvailable roomAvailable)
		{
			items = new Dictionary<long, MLocationItem>();
			roomId = roomAvailable.m_roomId;
			roomSku = roomAvailable.m_roomSku;
			name = roomAvailable.m_name;
			imagePath = roomAvailable.m_imagePath;
			roomNameAudioPath = roomAvailable.m_roomNameAudioPath;
			tickets = roomAvailable.m_tickets;
			acquired = false;
			layers = new List<MLocationLayers>();

			for (int i = 0; i < roomAvailable.m_layers.Length; i++)
			{
				string layer = roomAvailable.m_layers[i];
				layers.Add(LocationLayersToEnum(layer));
			}
		}

		public void ItemAdd(MLocationItem item)
		{
			// A second item with an existing id is ignored, so the first item's position is kept.
			if(!items.ContainsKey(item.memberItemId))
			   items.Add(item.memberItemId, item);
		}

		public void ItemRemove(long itemId)
		{
			// Removing an id that is not present does nothing.
			if(items.ContainsKey(itemId))
				items.Remove(itemId);
		}

		public bool HasLayer(MLocationLayers layer)
		{
			return layers.Contains(layer);
		}
	}

	public class MLocationItem
	{
		public long memberItemId;
		public Vector3 position;

		public MLocationItem(GetInfoSubCategoryItem subCategoryItem)
		{
			memberItemId = subCategoryItem.m_memberItemId;
			position = new Vector3(subCategoryItem.m_position.m_xCoordinate, subCategoryItem.m_position.m_yCoordinate, subCategoryItem.m_position.m_zCoordinate);
		}

		public MLocationItem(long itemId)
		{
			memberItemId = itemId;
			// The id-only form always starts the item at (0, 0, 0).
			position = Vector3.zero;
		}
	}
}
