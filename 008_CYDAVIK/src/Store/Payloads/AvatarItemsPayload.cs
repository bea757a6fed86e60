/*
 * Holds one optional avatar item for each of seventeen outfit slots, each read from its own JSON
 * key, and flattens them for callers. GetAvatarPayload builds a new list on every call and adds
 * the slots in a fixed order from skin to pet. It skips any slot that is null, so the list holds
 * between zero and seventeen entries. Because of the skipping, a position in the list does not
 * identify a slot; callers needing the slot must check each entry, for example through its
 * GetItemType value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYDAVIK.Avatar.V1.Interface;

namespace Store.Payloads
{
    [Serializable]
	public class AvatarItemsPayload : IAvatarItemsPayload
	{
		/// <summary>
		/// Each slot field stays null when its key is missing from the JSON, and GetAvatarPayload
		/// leaves those out.
		/// </summary>
		[JsonProperty("skin")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_skin;

		[JsonProperty("eyes")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_eyes;

		[JsonProperty("mouth")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_mouth;

		[JsonProperty("nose")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_nose;

		[JsonProperty("glasses")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_glasses;

		[JsonProperty("hair")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_hair;

		[JsonProperty("leggings")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_leggings;

		[JsonProperty("socks")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_socks;

		[JsonProperty("shoes")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_shoes;

		[JsonProperty("pants")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_pants;

		[JsonProperty("shirt")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_shirt;

		[JsonProperty("dress")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_dress;

		[JsonProperty("jacket")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_jacket;

		[JsonProperty("sweater")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_sweater;
		
		[JsonProperty("costume")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_costume;
        
		[JsonProperty("gown")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_gown;

		[JsonProperty("pet")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemPayload>))]
		public AvatarItemPayload m_pet;

		/// <summary>
		/// If only skin, hair and pet were read, the result is [skin, hair, pet] in that order.
		/// With no slots read it is an empty list, not null, so callers can iterate it without a
		/// null check.
		/// </summary>
		public List<IAvatarItemPayload> GetAvatarPayload()
        {
			List<IAvatarItemPayload> itemList = new List<IAvatarItemPayload>();
            AddIfNotNull(ref itemList, m_skin);
            AddIfNotNull(ref itemList, m_eyes);
            AddIfNotNull(ref itemList, m_mouth);
            AddIfNotNull(ref itemList, m_nose);
            AddIfNotNull(ref itemList, m_glasses);
            AddIfNotNull(ref itemList, m_hair);
            AddIfNotNull(ref itemList, m_leggings);
            AddIfNotNull(ref itemList, m_socks);
            AddIfNotNull(ref itemList, m_shoes);
            AddIfNotNull(ref itemList, m_pants);
            AddIfNotNull(ref itemList, m_shirt);
            AddIfNotNull(ref itemList, m_dress);
            AddIfNotNull(ref itemList, m_jacket);
            AddIfNotNull(ref itemList, m_sweater);
            AddIfNotNull(ref itemList, m_costume);
            AddIfNotNull(ref itemList, m_gown);
            AddIfNotNull(ref itemList, m_pet);

            return itemList;
		}

        /// <summary>
        /// Appends the item to the list GetAvatarPayload returns, but only when the item is
        /// non-null; null slots are dropped silently.
        /// </summary>
        private void AddIfNotNull(ref List<IAvatarItemPayload> itemList, IAvatarItemPayload item)
        {
			if(null != item)
            {
                itemList.Add(item);
            }
        }
    }
}
