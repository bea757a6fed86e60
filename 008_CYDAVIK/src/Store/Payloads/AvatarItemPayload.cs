/*
 * Deserialized avatar item with id, sku, name, type, image data and optional properties, exposed
 * through getter methods. GetPath, GetOffset and GetPivot read the nested image object, so the
 * "image" key must have been present.
 */
using CYDAVIK.Avatar.V1.Interface;
using Store.Payloads;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using UnityEngine;

namespace Store.Payloads
{
    [Serializable]
    public class AvatarItemPayload : IAvatarItemPayload
    {
        [JsonProperty("item_id")]
        public long m_itemId;
        
        [JsonProperty("sku")]
        public long m_sku;

        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("image")]
        public AvatarItemImagePayload image;

        [JsonProperty("item_store_image_path")]
        public string m_itemStoreImagePath;

        [JsonProperty("item_properties")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemProperties>))]
        public AvatarItemProperties m_itemProperties;

        public long GetId()
        {
            return m_itemId;
        }

        public long GetSku()
        {
            return m_sku;
        }

        public string GetPath()
        {
            return image.m_path;
        }

        /// <summary>
        /// The integer offsets become floats; x_offset 12 and y_offset -4 give (12, -4).
        /// </summary>
        public Vector2 GetOffset()
        {
            return new Vector2(image.m_offsetX, image.m_offsetY);
        }

        public Vector2 GetPivot()
        {
            return new Vector2(image.m_pivotX, image.m_pivotY);
        }

        /// <summary>
        /// Returns true only when properties were read and specialhair equals exactly 1; a value of
        /// 0 or 2, or missing properties, gives false.
        /// </summary>
        public bool GetSpecialHair ()
        {
            bool b = false;
            if(m_itemProperties != null)
            {
                b = (m_itemProperties.m_specialHair == 1) ? true : false;
            }

            return b;
        }

        public string GetItemType()
        {
            return m_type;
        }
    }
}
