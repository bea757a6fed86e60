/*
 * Builds an item's model from its details payload by copying the fields, turning the layer string
 * into the enum through MModel.LocationLayersToEnum and wrapping the animation data. Categories
 * start empty and are filled afterwards through AddCategory.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System.Collections.Generic;
using UnityEngine;
using static CYDAVIK.DalneTia.MyRoom.Data.MModel;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MItemDetails
	{
		public long sku;
		public string name;
		public string itemImagePath;
		public string itemRoomImagePath;
		public string itemNameAudioPath;
		public string itemType;
		public MLocationLayers layer;
		public bool animateOnLoad;
		public int animateLoopCount;
		public bool draggable;
		public bool hasBackground;
		public MAnimationData animationData;

		public List<MItemDetailsCategory> categories;

		public MItemDetails(GetInfoItemDetails itemDetails)
		{
			categories = new List<MItemDetailsCategory>();

			sku = itemDetails.m_sku;
			name = itemDetails.m_name;
			itemImagePath = itemDetails.m_itemImagePath;
			itemRoomImagePath = itemDetails.m_itemRoomImagePath;
			itemNameAudioPath = itemDetails.m_itemNameAudioPath;
			itemType = itemDetails.m_type;
			layer = LocationLayersToEnum(itemDetails.m_layer);
			animateOnLoad = itemDetails.m_animateOnLoad;
			animateLoopCount = itemDetails.m_animateLoopCount;
			draggable = itemDetails.m_draggable;
			hasBackground = itemDetails.m_hasBackground;
			animationData = new MAnimationData(itemDetails.m_animationData);
		}

		public void AddCategory(MItemDetailsCategory category)
		{
			// Duplicates are not checked, so the same category can appear twice.
			categories.Add(category);
		}
	}
}
