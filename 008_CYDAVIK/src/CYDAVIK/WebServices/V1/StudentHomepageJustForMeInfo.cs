/*
 * Describes the JSON shape of a student homepage block, with button fields and two sets of avatar
 * items, read with Newtonsoft.Json. Every nested object goes through ObjectOrEmptyArrayConverter.
 * The accessors treat a missing image or properties object as default values. AvatarItemsPayload
 * collects its non-null slots into a list of IAvatarItemPayload for avatar code. AvatarItemData
 * supplies that interface's id, type, SKU, image offset, path, pivot and special-hair flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYDAVIK.Avatar.V1.Interface;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
	/// <summary>
	/// Root object for the block; each field maps to the JSON key named in its attribute.
	/// </summary>
	public class StudentHomepageJustForMeInfo
	{
		[JsonProperty("show_button")]
		public bool show_button;

		[JsonProperty("button_text")]
		public string button_text;

		[JsonProperty("button_link")]
		public string button_link;

		/// <summary>
		/// The JSON key avatar_items fills button_avatar, not a field with a matching name.
		/// </summary>
		[JsonProperty("avatar_items"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemsPayload>))]
		public AvatarItemsPayload button_avatar;

		[JsonProperty("default_items"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemsPayload>))]
		public AvatarItemsPayload default_items;

		[System.Serializable]
		public class AvatarItemsPayload : IAvatarItemsPayload
		{
			[JsonProperty("skin"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_skin;

			[JsonProperty("eyes"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
        	public AvatarItemData m_eyes;

			[JsonProperty("mouth"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_mouth;

			[JsonProperty("nose"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_nose;

			[JsonProperty("glasses"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_glasses;

			[JsonProperty("hair"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
        	public AvatarItemData m_hair;

			[JsonProperty("leggings"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_leggings;

			[JsonProperty("socks"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_socks;

			[JsonProperty("shoes"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_shoes;

			[JsonProperty("pants"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_pants;

			[JsonProperty("shirt"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
        	public AvatarItemData m_shirt;

			[JsonProperty("dress"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_dress;

			[JsonProperty("jacket"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_jacket;

			[JsonProperty("sweater"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
        	public AvatarItemData m_sweater;

			[JsonProperty("costume"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_costume;

			[JsonProperty("gown"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_gown;

			[JsonProperty("pet"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemData>))]
			public AvatarItemData m_pet;
            
			/// <summary>
			/// The list follows the fixed slot order from skin to pet and skips empty slots, so a
			/// payload with only hair and shoes yields two items, hair first.
			/// </summary>
			public List<IAvatarItemPayload> GetAvatarPayload() 
			{
				List<IAvatarItemPayload> items = new List<IAvatarItemPayload>();
				AddIfNotNull(ref items, m_skin);
				AddIfNotNull(ref items, m_eyes);
				AddIfNotNull(ref items, m_mouth);
				AddIfNotNull(ref items, m_nose);
				AddIfNotNull(ref items, m_glasses);
				AddIfNotNull(ref items, m_hair);
				AddIfNotNull(ref items, m_leggings);
				AddIfNotNull(ref items, m_socks);
				AddIfNotNull(ref items, m_shoes);
				AddIfNotNull(ref items, m_pants);
				AddIfNotNull(ref items, m_shirt);
				AddIfNotNull(ref items, m_dress);
				AddIfNotNull(ref items, m_jacket);
				AddIfNotNull(ref items, m_sweater);
				AddIfNotNull(ref items, m_costume);
				AddIfNotNull(ref items, m_gown);
				AddIfNotNull(ref items, m_pet);
				return items;
			}
        
			/// <summary>
			/// Drops slots that deserialization left null, so callers get no null entries.
			/// </summary>
			private void AddIfNotNull(ref List<IAvatarItemPayload> itemList, IAvatarItemPayload item)
			{
				if (item != null)
					itemList.Add(item);
			}
		}

		/// <summary>
		/// Each item is one avatar slot; image and item_properties may be absent, and the accessors
		/// below cover that.
		/// </summary>
		public class AvatarItemData : IAvatarItemPayload
		{
			[JsonProperty("item_id")]
			public long m_itemId;
			[JsonProperty("sku")]
			public long m_sku;
			[JsonProperty("name")]
			public string m_name;
			[JsonProperty("type")]
			public string m_type;
			[JsonProperty("store_image_path")]
			public string m_store_image_path;
			[JsonProperty("image"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemImageData>))]
			public AvatarItemImageData m_image;
			[JsonProperty("item_properties"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemProperties>))]
			public AvatarItemProperties m_itemProperties;


			public long GetId()
			{
				return m_itemId;
			}

			public string GetItemType()
			{
				return m_type;
			}

			/// <summary>
			/// Like GetPath, this returns a default (zero) when the image was absent or sent as an
			/// empty array.
			/// </summary>
			public UnityEngine.Vector2 GetOffset()
			{
				if (m_image == null)
					return Vector2.zero;
				// The long offsets become float components, so very large values lose precision.
				return new Vector2(m_image.x_offset, m_image.y_offset);
			}

			public string GetPath()
			{
				// Callers get an empty string rather than null when no image was sent.
				if (m_image != null)
					return m_image.m_path;
				else
					return string.Empty;
			}

			/// <summary>
			/// Returns zero when m_image is missing; pivots are ints converted to floats.
			/// </summary>
			public UnityEngine.Vector2 GetPivot()
			{
				if (m_image == null)
					return Vector2.zero;
				return new Vector2(m_image.m_pivotX, m_image.m_pivotY);
			}

			public long GetSku()
			{
				return m_sku;
			}

            public bool GetSpecialHair()
            {
                bool specialHair = false;

                if (m_itemProperties != null)
                {
                    // Only exactly 1 counts as special hair; 0, 2 or any other value gives false,
                    // and so does a missing properties object.
                    specialHair = m_itemProperties.m_specialHair == 1 ? true : false;
                }

                return specialHair;
            }
		}

		public class AvatarItemImageData
		{
			[JsonProperty("path")]
			public string m_path;

			/// <summary>
			/// Offsets are long while pivots are int; both reach callers as Vector2 floats.
			/// </summary>
			[JsonProperty("x_offset")]
			public long x_offset;

			[JsonProperty("y_offset")]
			public long y_offset;
            
			[JsonProperty("x_pivot")]
			public int m_pivotX;
            
			[JsonProperty("y_pivot")]
			public int m_pivotY;
		}

		public class AvatarItemProperties
		{
			/// <summary>
			/// No accessor in this class reads this value.
			/// </summary>
			[JsonProperty("allowedfeatures")]
			public int m_allowedFeatures;

			[JsonProperty("specialhair")]
			public int m_specialHair;
		}
	}
}
