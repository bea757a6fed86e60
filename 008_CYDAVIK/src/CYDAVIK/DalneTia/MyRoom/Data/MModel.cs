/*
 * Builds and holds the whole room-decoration state from a GetInfoPayload: rooms (locations) with
 * their placed items, item instances keyed by member item id, item details keyed by sku, catalog
 * categories, bundle info and avatar positions. Rooms live in a list paired with a
 * room-id-to-index dictionary, and roomIdActive and locationActiveIndex must always name the same
 * room. Construction runs the payload steps in a fixed order because later steps look up what
 * earlier ones built, and PayloadAppend merges a room purchase into the existing state the same
 * way. Audio paths and subcategory names are attached afterwards by separate calls.
 */
using CYDAVIK.DalneTia.MyRoom;
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MModel
	{
		/// <summary>
		/// Category names from payloads are matched to these members ignoring case, so
		/// "walls_and_more" parses to WALLS_AND_MORE.
		/// </summary>
		public enum MCategoryTypes
		{
			NEW_ITEMS,
			TOYS,
			FURNITURE,
			WALLS_AND_MORE
		}

		/// <summary>
		/// Layer names from payloads map onto these members the same way; LocationsItemCount leaves
		/// out items on BACKGROUND and LOCATION.
		/// </summary>
		public enum MLocationLayers
		{
			BACKGROUND,
			LOCATION,
			WALLPAPER,
			FLOORS,
			WINDOWS_AND_DOORS,
			FOREGROUND
		}

		public MAvatar avatar;
		public AvatarData avatarData;

		public List<MLocation> locations;
		/// <summary>
		/// Maps a room id to its index in locations; both are filled together, so each list entry
		/// has exactly one key.
		/// </summary>
		public Dictionary<long, int> locationsIndexReference;

		/// <summary>
		/// Keyed by sku, while items is keyed by member item id; an item's sku links the two.
		/// </summary>
		public Dictionary<long, MItemDetails> itemDetails;
		public Dictionary<long, MItem> items;
		public Dictionary<MCategoryTypes, MCategory> categories;
		public Dictionary<long, MBundleInfo> bundleInfo;

		public long roomIdActive;
		/// <summary>
		/// Index in locations of roomIdActive; LocationNext and LocationPrevious update both
		/// together.
		/// </summary>
		public int locationActiveIndex;

		/// <summary>
		/// Only itemDetails and items are created here; the other collections stay null.
		/// </summary>
		public MModel()
		{
			this.itemDetails = new Dictionary<long, MItemDetails>();
			this.items = new Dictionary<long, MItem>();
		}
		public MModel(GetInfoPayload payload)
		{
			// This dictionary is replaced by PayloadItemDetails, and items is created by
			// PayloadItems.
			this.itemDetails = new Dictionary<long, MItemDetails>();
			Payload(payload);
		}

		public static MCategoryTypes CategoryTypeToEnum(string value)
		{
			return (MCategoryTypes)Enum.Parse(typeof(MCategoryTypes), value, true); // parse ignore case
		}
		public static MLocationLayers LocationLayersToEnum(string value)
		{
			// Throws ArgumentException for a name that matches no layer, even ignoring case.
			return (MLocationLayers)Enum.Parse(typeof(MLocationLayers), value, true);
		}

		/// <summary>
		/// Category keys are looked up in lower case, e.g. FURNITURE as "furniture", while
		/// subcategory names must match exactly; categories without a match keep their empty audio
		/// id. Needs categories to be built first.
		/// </summary>
		public void SetupAudioPaths(AudioPathData audioData)
		{
			Dictionary<string, CategoryAudioData> categoryPaths = audioData.categoryPaths;
			foreach (var categoryKvp in categories)
			{
				var lowerKey = categoryKvp.Key.ToString().ToLower();
				if (categoryPaths.ContainsKey(lowerKey))
				{
					CategoryAudioData data = categoryPaths[lowerKey];
					categoryKvp.Value.audioId = data.path;
					var subcategories = categoryKvp.Value.subCategories;
					Dictionary<string, string> subcategoryPaths = data.subcategoryPaths;
					// The NEW_ITEMS category has no subcategory list, so it gets only the category
					// path.
					if (subcategories != null)
					{
						foreach (var sub in subcategories)
						{
							if (subcategoryPaths.ContainsKey(sub.name))
							{
								sub.audioUniqueId = subcategoryPaths[sub.name];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only subcategories with an entry in nameStrings get a display name; others keep theirs.
		/// </summary>
		public void SetupSubcategoryStrings(Dictionary<string, string> nameStrings)
		{
			foreach (var categoryKvp in categories)
			{
				List<MSubCategory> subCategories = categoryKvp.Value.subCategories;
				if (subCategories != null)
				{
					foreach (MSubCategory sub in subCategories)
					{
						if (nameStrings.ContainsKey(sub.name))
						{
							sub.displayName = nameStrings[sub.name];
						}
					}
				}
			}
		}

		private void Payload(GetInfoPayload payload)
		{
			this.roomIdActive = payload.m_activeRoomId;

			// Order matters: locations must exist before PayloadItems places items in rooms, and
			// item details before PayloadItemCategories tags them, since both use indexers that
			// throw KeyNotFoundException on a missing key.
			PayloadAvatar(payload);
			Payload_BundleInfo(payload);
			PayloadCategories(payload);
			PayloadLocations(payload);
			PayloadItemDetails(payload);
			PayloadItems(payload);
			PayloadItemCategories(payload);

			// Throws KeyNotFoundException if the active room is neither among the acquired nor the
			// available rooms.
			this.locationActiveIndex = this.locationsIndexReference[this.roomIdActive];
		}

		private void PayloadAvatar(GetInfoPayload payload)
		{
			this.avatar = new MAvatar(payload.m_avatar);
		}
		private void PayloadItemCategories(GetInfoPayload payload)
		{
			// One shared tag instance, with an empty subcategory, is attached to every new item.
			MItemDetailsCategory newItemsCategory = new MItemDetailsCategory(MCategoryTypes.NEW_ITEMS, string.Empty);

			// add category to each new item
			for (int i = 0; i < payload.m_newItems.Length; i++)
			{
				GetInfoNewItem item = payload.m_newItems[i];
				long sku = item.m_sku;
				// Each new item's sku must already be in itemDetails, or the indexer throws.
				this.itemDetails[sku].AddCategory(newItemsCategory);
			}

			// add category to each item in categories
			for (int idxCat = 0; idxCat < payload.m_itemCategories.Length; idxCat++)
			{
				MCategoryTypes categoryType = MModel.CategoryTypeToEnum(payload.m_itemCategories[idxCat].m_category);
				for (int idxSub = 0; idxSub < payload.m_itemCategories[idxCat].m_subCategories.Length; idxSub++)
				{
					string subCategoryType = payload.m_itemCategories[idxCat].m_subCategories[idxSub].m_type;
					for (int idxItem = 0; idxItem < payload.m_itemCategories[idxCat].m_subCategories[idxSub].m_items.Length; idxItem++)
					{
						GetInfoSubCategoryItem item = payload.m_itemCategories[idxCat].m_subCategories[idxSub].m_items[idxItem];
						// An item listed under several subcategories gets one tag per listing.
						MItemDetailsCategory category = new MItemDetailsCategory(categoryType, subCategoryType);
						this.itemDetails[item.m_sku].AddCategory(category);
					}
				}
			}
		}

		private void Payload_BundleInfo(GetInfoPayload payload)
		{
			// Without bundle data, bundleInfo stays null.
			if (payload.m_unityBundleInfo == null)
			{
				return;
			}

			this.bundleInfo = new Dictionary<long, MBundleInfo>();
			foreach (KeyValuePair<string, GetInfoUnityBundleInfo> kvp in payload.m_unityBundleInfo)
			{
				// Payload keys are numeric strings, e.g. "42" becomes 42; a non-numeric key throws
				// FormatException, and a repeated value throws from Add.
				long key = Convert.ToInt64(kvp.Key);
				GetInfoUnityBundleInfo payloadUnityBundleInfo = kvp.Value;
				MBundleInfo unityBundleInfo = new MBundleInfo(payloadUnityBundleInfo);
				this.bundleInfo.Add(key, unityBundleInfo);
			}

		}

		private void PayloadCategories(GetInfoPayload payload)
		{
			this.categories = new Dictionary<MCategoryTypes, MCategory>();
			// NEW_ITEMS is added first, so a payload category that also parses to NEW_ITEMS makes
			// Add throw.
			PayloadCategoryNewItems(payload);

			for (int i = 0; i < payload.m_itemCategories.Length; i++)
			{
				GetInfoCategory payloadCategory = payload.m_itemCategories[i];

				MCategory category = new MCategory(payloadCategory);
				MCategoryTypes key = MModel.CategoryTypeToEnum(payloadCategory.m_category);
				this.categories.Add(key, category);
			}
		}
		private void PayloadCategoryNewItems(GetInfoPayload payload)
		{
			MCategory category = new MCategory(payload.m_newItems);
			this.categories.Add(MCategoryTypes.NEW_ITEMS, category);
		}

		private void PayloadItemDetails(GetInfoPayload payload)
		{
			this.itemDetails = new Dictionary<long, MItemDetails>();
			for (int i = 0; i < payload.m_itemDetails.Length; i++)
			{
				GetInfoItemDetails payloadItemDetails = payload.m_itemDetails[i];
				MItemDetails details = new MItemDetails(payloadItemDetails);

				// The first details entry for a sku wins; later duplicates are dropped.
				if (!this.itemDetails.ContainsKey(details.sku))
				{
					this.itemDetails.Add(details.sku, details);
				}
			}
		}

		private void PayloadItems(GetInfoPayload payload)
		{
			this.items = new Dictionary<long, MItem>();
			for (int catIndex = 0; catIndex < payload.m_itemCategories.Length; catIndex++)
			{
				GetInfoCategory payloadCategory = payload.m_itemCategories[catIndex];
				for (int subCatIndex = 0; subCatIndex < payloadCategory.m_subCategories.Length; subCatIndex++)
				{
					GetInfoSubCategory payloadSubCategory = payloadCategory.m_subCategories[subCatIndex];
					for (int idx = 0; idx < payloadSubCategory.m_items.Length; idx++)
					{
						GetInfoSubCategoryItem payloadItem = payloadSubCategory.m_items[idx];
						MItem item = new MItem(payloadItem);

						// Items are keyed by member item id and only the first occurrence is kept,
						// even when the same item is listed under several subcategories.
						if (!this.items.ContainsKey(item.memberItemId))
						{
							this.items.Add(item.memberItemId, item);

							// Each room listed for the item gets its own MLocationItem; a room id
							// missing from locationsIndexReference throws.
							for (int locationIndex = 0; locationIndex < payloadItem.m_roomId.Length; locationIndex++)
							{
								long locationId = payloadItem.m_roomId[locationIndex];
								MLocationItem refItem = new MLocationItem(payloadItem);
								int locationIdex = this.locationsIndexReference[locationId];
								this.locations[locationIdex].ItemAdd(refItem);
							}
						}
					}
				}
			}
		}

		private void PayloadLocations(GetInfoPayload payload)
		{
			this.locations = new List<MLocation>();
			this.locationsIndexReference = new Dictionary<long, int>();

			// Acquired rooms are added first, so they come first in the cycling order, and a room
			// also listed as available keeps its acquired entry.
			for (int i = 0; i < payload.m_roomsAcquired.Length; i++)
			{
				GetInfoRoomAcquired payloadRoom = payload.m_roomsAcquired[i];
				MLocation location = new MLocation(payloadRoom);
				if (!this.locationsIndexReference.ContainsKey(location.roomId))
				{
					this.locations.Add(location);
					int index = this.locations.Count - 1;
					this.locationsIndexReference.Add(location.roomId, index);
				}
			}
			for (int i = 0; i < payload.m_roomsAvailable.Length; i++)
			{
				GetInfoRoomAvailable payloadRoom = payload.m_roomsAvailable[i];
				MLocation location = new MLocation(payloadRoom);
				if (!this.locationsIndexReference.ContainsKey(location.roomId))
				{
					this.locations.Add(location);
					int index = this.locations.Count - 1;
					this.locationsIndexReference.Add(location.roomId, index);
				}
			}
		}

		/// <summary>
		/// Merges a room purchase. Rooms are updated first because the background search reads
		/// items and details already held, and details are added before the purchase's items are
		/// tagged. roomIdActive is not changed here; only its index is looked up again.
		/// </summary>
		public void PayloadAppend(BuyLocationPayload payload)
		{
			PayloadAppendLocations(payload);
			PayloadAppendItemDetails(payload);
			PayloadAppendCategoryNewItems(payload);
			PayloadAppendItems(payload);
			PayloadAppendItemCategories(payload);
			PayloadAppendItemDetials(payload);
			PayloadAppendAvatar(payload);
			locationActiveIndex = locationsIndexReference[roomIdActive];
		}
		private void PayloadAppendAvatar(BuyLocationPayload payload)
		{
			avatar.PayloadAppend(payload);
		}

		private void PayloadAppendCategoryNewItems(BuyLocationPayload payload)
		{
			// The purchase's new items go to the front of the NEW_ITEMS list, which keeps its
			// length; see MCategory.PrependItems.
			MCategory newItemsCategory = this.categories[MCategoryTypes.NEW_ITEMS];
			newItemsCategory.PrependItems(payload.m_newItems);
		}

		private void PayloadAppendLocations(BuyLocationPayload payload)
		{
			for (int i = 0; i < payload.m_roomsAcquired.Length; i++)
			{
				BuyLocationRoomAcquired payloadRoom = payload.m_roomsAcquired[i];

				// The bought room must already be in locationsIndexReference, or the indexer
				// throws.
				MLocation location = this.locations[this.locationsIndexReference[payloadRoom.m_roomId]];
				location.acquired = true;

				// look for background item to update
				MLocationItem backgroundLocationItem = null;
				MItem backgroundItem = null;
				// Each placed item is resolved through items and itemDetails to find its layer; if
				// several are on BACKGROUND, the last one enumerated is used.
				foreach (KeyValuePair<long, MLocationItem> kvp in location.items)
				{
					MLocationItem current = kvp.Value;
					MItem currentItem = this.items[current.memberItemId];
					MItemDetails currentItemDetails = this.itemDetails[currentItem.sku];
					if (currentItemDetails.layer.Equals(MLocationLayers.BACKGROUND))
					{
						backgroundLocationItem = current;
						backgroundItem = currentItem;
					}
				}
				// this is a new room - no item for background
				if (backgroundItem == null)
				{
					// With no background in the room, a synthetic item is made whose member item
					// id is the room id minus 1000000, e.g. room 1000007 gives 7, and it is placed
					// in the room.
					backgroundItem = new MItem();
					backgroundItem.memberItemId = location.roomId - 1000000;
					backgroundItem.itemId = 0;
					backgroundLocationItem = new MLocationItem(backgroundItem.memberItemId);
					location.ItemAdd(backgroundLocationItem);
				}

				// Whether found or made, the background item takes the purchased sku and is
				// written back into items, which adds it when it is synthetic.
				backgroundItem.sku = payloadRoom.m_backgroundSku;
				this.items[backgroundItem.memberItemId] = backgroundItem;
			}

		}
		private void PayloadAppendItemDetails(BuyLocationPayload payload)
		{
			for (int i = 0; i < payload.m_itemDetails.Length; i++)
			{
				GetInfoItemDetails payloadItemDetails = payload.m_itemDetails[i];
				MItemDetails details = new MItemDetails(payloadItemDetails);

				// As at load time, a sku already known keeps its existing details.
				if (!this.itemDetails.ContainsKey(details.sku))
				{
					this.itemDetails.Add(details.sku, details);
				}
			}
		}
		private void PayloadAppendItems(BuyLocationPayload payload)
		{
			foreach (GetInfoCategory payloadCategory in payload.m_itemCategories)
			{
				foreach (GetInfoSubCategory payloadSubCategory in payloadCategory.m_subCategories)
				{
					foreach (GetInfoSubCategoryItem payloadItem in payloadSubCategory.m_items)
					{
						MItem item = new MItem(payloadItem);
						// Unlike PayloadItems, items is not cleared, so items already known are
						// neither replaced nor placed again.
						if (!this.items.ContainsKey(item.memberItemId))
						{
							this.items.Add(item.memberItemId, item);
							for (int locationIndex = 0; locationIndex < payloadItem.m_roomId.Length; locationIndex++)
							{
								long locationId = payloadItem.m_roomId[locationIndex];
								MLocationItem refItem = new MLocationItem(payloadItem);
								int locationIdex = this.locationsIndexReference[locationId];
								this.locations[locationIdex].ItemAdd(refItem);
							}
						}
					}
				}
			}
		}
		private void PayloadAppendItemCategories(BuyLocationPayload payload)
		{
			for (int idxCat = 0; idxCat < payload.m_itemCategories.Length; idxCat++)
			{
				GetInfoCategory payloadCategory = payload.m_itemCategories[idxCat];
				MCategoryTypes categoryType = MModel.CategoryTypeToEnum(payloadCategory.m_category);
				// The category and each of its subcategories must already exist; new subcategory
				// items are appended at their ends.
				MCategory category = this.categories[categoryType];
				category.DataAppend(payloadCategory);
			}
		}
		private void PayloadAppendItemDetials(BuyLocationPayload payload)
		{
			// Same tagging as PayloadItemCategories, applied to the purchase's items; details must
			// exist for every sku, or the indexer throws.
			MItemDetailsCategory newItemsCategory = new MItemDetailsCategory(MCategoryTypes.NEW_ITEMS, string.Empty);

			// add category to each new item
			for (int i = 0; i < payload.m_newItems.Length; i++)
			{
				GetInfoNewItem item = payload.m_newItems[i];
				long sku = item.m_sku;
				this.itemDetails[sku].AddCategory(newItemsCategory);
			}

			// add category to each item in categories
			for (int idxCat = 0; idxCat < payload.m_itemCategories.Length; idxCat++)
			{
				MCategoryTypes categoryType = MModel.CategoryTypeToEnum(payload.m_itemCategories[idxCat].m_category);
				for (int idxSub = 0; idxSub < payload.m_itemCategories[idxCat].m_subCategories.Length; idxSub++)
				{
					string subCategoryType = payload.m_itemCategories[idxCat].m_subCategories[idxSub].m_type;
					for (int idxItem = 0; idxItem < payload.m_itemCategories[idxCat].m_subCategories[idxSub].m_items.Length; idxItem++)
					{
						GetInfoSubCategoryItem item = payload.m_itemCategories[idxCat].m_subCategories[idxSub].m_items[idxItem];
						MItemDetailsCategory category = new MItemDetailsCategory(categoryType, subCategoryType);
						this.itemDetails[item.m_sku].AddCategory(category);
					}
				}
			}
		}


		/// <summary>
		/// Drops the references to these collections; methods that read them afterwards throw
		/// NullReferenceException.
		/// </summary>
		public void CleanUp()
		{
			this.avatar = null;
			this.avatarData = null;
			this.locations = null;
			this.locationsIndexReference = null;
			this.itemDetails = null;
			this.items = null;
			this.categories = null;
		}

		public MAvatarPosition AvatarPositionGet(long locationId)
		{
			// Returns null and logs when the avatar has no position for that room.
			MAvatarPosition result = null;
			if (this.avatar.positions.ContainsKey(locationId))
			{
				result = this.avatar.positions[locationId];
			}
			else
			{
				UnityEngine.Debug.Log("There is no position for the Avatar in location " + locationId);
			}
			return result;
		}
		public void AvatarPositionSet(long locationId, UnityEngine.Vector3 position)
		{
			// A missing room is only logged; no position is created, unlike MAvatar.PositionAdd.
			if (this.avatar.positions.ContainsKey(locationId))
			{
				this.avatar.positions[locationId].position = position;
			}
			else
			{
				UnityEngine.Debug.Log("There is no position for the Avatar in location " + locationId);
			}
		}


		public MBundleInfo BundleInfoGet(long sku)
		{
			MBundleInfo result = null;
			// Returns null when the sku has no bundle info.
			if (this.bundleInfo.ContainsKey(sku))
			{
				result = this.bundleInfo[sku];
			}
			return result;
		}

		/// <summary>
		/// True only when the item is placed in at least one room and is not a background, so a
		/// background reports false even while placed.
		/// </summary>
		public bool ItemInUse(long itemMemberId)
		{
			List<long> locationsList = this.ItemLocationsGet(itemMemberId);
			bool result = false;

			//check to see if item in location list
			if (locationsList.Count > 0)
			{
				result = true;
			}

			//check to see if this is the background we are checking..we cannot delete the background
			MItem item = MyRoomManager.Instance.model.ItemGet(itemMemberId);
			MItemDetails detail = MyRoomManager.Instance.model.ItemDetailsGet(item.sku);
			if (detail.layer == MLocationLayers.BACKGROUND)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Scans every room, so an item placed in two rooms yields both ids, in list order.
		/// </summary>
		public List<long> ItemLocationsGet(long itemMemberId)
		{
			List<long> locations = new List<long>();
			for (int i = 0; i < this.locations.Count; i++)
			{
				if (this.locations[i].items.ContainsKey(itemMemberId))
				{
					locations.Add(this.locations[i].roomId);
				}
			}
			return locations;
		}

		public MItemDetails ItemDetailsGet(long sku)
		{
			// The error is logged first, then the indexer throws KeyNotFoundException for the
			// missing sku.
			if (!this.itemDetails.ContainsKey(sku))
			{
				UnityEngine.Debug.LogError("Can't access item details for sku " + sku + " because it does not exists ");
			}
			return this.itemDetails[sku];
		}

		public MItem ItemGet(long itemId)
		{
			if (!this.items.ContainsKey(itemId))
			{
				UnityEngine.Debug.LogError("Can't access item " + itemId + " because it does not exists ");
			}
			return this.items[itemId];
		}

		public long LocationActiveIdGet()
		{
			return roomIdActive;
		}

		public int LocationActiveIndexGet()
		{
			return locationActiveIndex;
		}

		/// <summary>
		/// Wraps an index into range: with 4 rooms, -1 gives (4 - 1) % 4 = 3 and 4 gives 8 % 4 = 0;
		/// indexes below -Count still come out negative, and with zero rooms it throws
		/// DivideByZeroException.
		/// </summary>
		public int LocationIndexAdjust(int index)
		{
			return (this.locations.Count + index) % this.locations.Count;
		}

		public void LocationNext()
		{
			int index = this.locationActiveIndex + 1;
			index = LocationIndexAdjust(index);
			this.locationActiveIndex = index;
			// The room id follows the new index so both active fields stay in step.
			this.roomIdActive = locations[this.locationActiveIndex].roomId;
		}

		public void LocationPrevious()
		{
			int index = this.locationActiveIndex - 1;
			index = LocationIndexAdjust(index);
			this.locationActiveIndex = index;
			this.roomIdActive = locations[this.locationActiveIndex].roomId;
		}

		public int LocationCount()
		{
			return locations.Count;
		}

		/// <summary>
		/// An unknown room is logged, then the indexer throws.
		/// </summary>
		public void LocationAcquiredSet(long locationId, bool acquired)
		{
			if (!this.locationsIndexReference.ContainsKey(locationId))
			{
				UnityEngine.Debug.LogError("Can't access location " + locationId + " because it does not exists ");
			}

			int index = this.locationsIndexReference[locationId];
			this.locations[index].acquired = acquired;
		}

		public int LocationAcquiredCount()
		{
			int count = 0;
			for (int i = 0; i < this.locations.Count; i++)
			{
				if (this.locations[i].acquired)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Counts placed items across acquired rooms only, skipping BACKGROUND and LOCATION layers;
		/// an item placed in two acquired rooms counts twice.
		/// </summary>
		public int LocationsItemCount()
		{
			int count = 0;
			for (int i = 0; i < this.locations.Count; i++)
			{
				if (this.locations[i].acquired)
				{
					foreach (KeyValuePair<long, MLocationItem> kvp in this.locations[i].items)
					{
						long key = kvp.Value.memberItemId;
						MItem item = this.ItemGet(key);
						MItemDetails detail = this.ItemDetailsGet(item.sku);
						if ((detail.layer != (MLocationLayers.BACKGROUND)) && (detail.layer != MLocationLayers.LOCATION))
						{
							count++;
						}
					}
				}
			}
			return count;
		}

		public MLocation LocationGet(long locationId)
		{
			if (!this.locationsIndexReference.ContainsKey(locationId))
			{
				UnityEngine.Debug.LogError("Can't access location " + locationId + " because it does not exists ");
			}

			int index = this.locationsIndexReference[locationId];
			return LocationGetFromIndex(index);
		}

		public MLocation LocationGetFromIndex(int index)
		{
			return this.locations[index];
		}

		public long LocationIDGetFromIndex(int index)
		{
			return this.locations[index].roomId;
		}

		public MLocationItem LocationItemGet(long locationId, long itemId)
		{
			if (!this.locationsIndexReference.ContainsKey(locationId))
			{
				UnityEngine.Debug.LogError("Can't access location " + locationId + " because it does not exists ");
			}

			int index = this.locationsIndexReference[locationId];
			// Both checks only log; a missing room or item still throws from the indexer that
			// follows.
			if (!this.locations[index].items.ContainsKey(itemId))
			{
				UnityEngine.Debug.LogError("Can't access item " + itemId + " in location " + locationId + " because it does not exists ");
			}

			return this.locations[index].items[itemId];
		}

		public List<long> LocationItemsKeys(long locationId)
		{
			if (!this.locationsIndexReference.ContainsKey(locationId))
			{
				UnityEngine.Debug.LogError("Can't access location " + locationId + " because it does not exists ");
			}
			int index = this.locationsIndexReference[locationId];
			// Returns a copy of the keys, so callers may change the room's items while iterating
			// over it.
			return new List<long>(this.locations[index].items.Keys);
		}

		public string LocationAudioRoomName(long locationId)
		{
			if (!this.locationsIndexReference.ContainsKey(locationId))
			{
				UnityEngine.Debug.LogError("Can't access location " + locationId + " because it does not exists ");
			}
			int index = this.locationsIndexReference[locationId];
			return locations[index].roomNameAudioPath;
		}
	}
}
