/*
 * Holds the store_items list returned for a category. Each item carries its own SKU map, so
 * payload data is read by item index and SKU key. The class extends BundlePayload, so the same
 * object also answers bundle questions for those SKUs. Only GetItemCount handles a null item
 * array, and only GetItemId and GetItemName handle a null element. The rest assume valid indices
 * and keys.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Store.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Store.Payloads
{
	[System.Serializable]
	public class CategoryItemsPayload : BundlePayload, ICategoryItemsPayload
	{
		[JsonProperty("store_items")] public CategoryItem[] m_storeItems;

		/// <summary>
		/// A null item array is logged and reported as 0 items, which lets loops over the count run
		/// zero times.
		/// </summary>
		public int GetItemCount()
		{
			int itemCount = 0;

			if (m_storeItems == null)
			{
				Debug.LogError("m_storeItems = null");
			}
			else
			{
				itemCount = m_storeItems.Length;
			}

			return itemCount;
		}

		/// <summary>
		/// A new list is built from the SKU map's keys, so callers can change it without affecting
		/// the payload.
		/// </summary>
		public List<String> GetItemSkuKeys(int index)
		{
			return new List<String>(m_storeItems[index].m_skus.Keys);
		}

		/// <summary>
		/// A null element logs and returns 0, but an index outside the array still throws.
		/// </summary>
		public int GetItemId(int index)
		{
			if (m_storeItems[index] == null)
			{
				Debug.LogError("Could not locate Item " + index);
				return 0;
			}

			return m_storeItems[index].m_itemId;
		}

		public string GetItemName(int index)
		{
			if (m_storeItems[index] == null)
			{
				Debug.LogError("Could not locate Item " + index);
				return null;
			}

			return m_storeItems[index].m_name;
		}

		public int GetItemTickets(int index)
		{
			// Tickets arrive as a string and are converted by ToInt.
			return m_storeItems[index].m_tickets.ToInt();
		}

		public bool GetItemIsNew(int index)
		{
			return m_storeItems[index].m_isNew;
		}

		public bool GetItemPropertHasHair(int index)
		{
			bool hasHair = false;
			// Hair is reported only when properties exist and the flag is exactly 1. A flag of 2
			// or 0 gives false.
			if (m_storeItems[index].m_itemProperties != null && m_storeItems[index].m_itemProperties.m_specialhair == 1)
			{
				hasHair = true;
			}

			return hasHair;
		}

		public string GetItemPropertSpecialStuff(int index)
		{
			// Unlike the hair check, this accessor does not test for missing properties.
			return m_storeItems[index].m_itemProperties.m_specialStuff;
		}

		public bool GetItemSkuIsOwned(int index, string skuKey)
		{
			return m_storeItems[index].m_skus[skuKey].m_owned;
		}

		public string GetItemSkuSwatchImage(int index, string skuKey)
		{
			return m_storeItems[index].m_skus[skuKey].m_swatchImage;
		}

		public string GetItemSkuStoreImage(int index, string skuKey)
		{
			return m_storeItems[index].m_skus[skuKey].m_storeImage;
		}

		public string GetItemSkuImagePath(int index, string skuKey)
		{
			return m_storeItems[index].m_skus[skuKey].m_image.m_path;
		}

		public Vector2 GetItemSkuImageOffset(int index, string skuKey)
		{
			// The integer offsets become float components, so x 10 and y -4 give (10, -4).
			return new Vector2(m_storeItems[index].m_skus[skuKey].m_image.m_xOffset,
				m_storeItems[index].m_skus[skuKey].m_image.m_yOffset);
		}

		public string GetItemSkuAudioPath(int index, string skuKey)
		{
			return m_storeItems[index].m_skus[skuKey].m_audioPath;
		}
	}

	public class CategoryItem
	{
		[JsonProperty("item_id")] public int m_itemId;
		[JsonProperty("name")] public string m_name;
		/// <summary>
		/// The price is kept as text and converted only in GetItemTickets.
		/// </summary>
		[JsonProperty("tickets")] public string m_tickets;
		[JsonProperty("is_new")] public bool m_isNew;

		[JsonProperty("item_properties")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<CategoryItemProperties>))]
		public CategoryItemProperties m_itemProperties;

		/// <summary>
		/// SKU details keyed by SKU string. These are the keys that GetItemSkuKeys returns.
		/// </summary>
		[JsonProperty("skus")] public Dictionary<string, CategoryItemSku> m_skus;
	}

	public class CategoryItemProperties
	{
		[JsonProperty("specialhair")] public int m_specialhair;
		[JsonProperty("special_stuff")] public string m_specialStuff;
	}

	public class CategoryItemSku
	{
		[JsonProperty("is_owned")] public bool m_owned;
		[JsonProperty("swatch_image_path")] public string m_swatchImage;
		[JsonProperty("store_image_path")] public string m_storeImage;
		[JsonProperty("image")] public CategoryItemSkuImage m_image;
		[JsonProperty("audio_path")] public string m_audioPath;
	}

	public class CategoryItemSkuImage
	{
		[JsonProperty("path")] public string m_path;
		[JsonProperty("x_offset")] public int m_xOffset;
		[JsonProperty("y_offset")] public int m_yOffset;
	}
}
