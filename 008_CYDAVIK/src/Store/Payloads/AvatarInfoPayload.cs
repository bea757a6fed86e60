/*
 * Bundle payload extended with the "avatar_items" JSON object; GetAvatarPayload returns that
 * object as read, which is null when the key is absent.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Store.Payloads.Interface;

namespace Store.Payloads
{
    [Serializable]
    public class AvatarInfoPayload : BundlePayload, IAvatarInfoPayload
    {
        [JsonProperty("avatar_items")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AvatarItemsPayload>))]
        public AvatarItemsPayload m_avatarItems;

        public AvatarItemsPayload GetAvatarPayload()
        {
            return m_avatarItems;
        }
    }
}
