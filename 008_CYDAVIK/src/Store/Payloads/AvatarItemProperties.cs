/*
 * Integer flags read from an item's "item_properties" object; AvatarItemPayload counts specialhair
 * as set only when it equals 1.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Store.Payloads
{
    [Serializable]
    public class AvatarItemProperties
    {
        [JsonProperty("allowedfeatures")]
        public int m_allowedFeatures;
        
        [JsonProperty("specialhair")]
        public int m_specialHair;
    }
}
