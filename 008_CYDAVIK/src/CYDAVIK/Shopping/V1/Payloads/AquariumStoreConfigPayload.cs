/*
 * Deserializes the aquarium store config response. The STORE_AQUARIUM JSON property fills the
 * platform store field, and PlatformStorePayload returns that field through the store interface.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYDAVIK.Shopping.V1.Payloads
{
    [System.Serializable]
    public class AquariumStoreConfigPayload : Payload, Interface.IAquariumStoreConfigPayload
    {
        /// <summary>
        /// Same key as AquariumStoreConstants.PLATFORM_STORE.
        /// </summary>
        [JsonProperty( "STORE_AQUARIUM" )]
        public global::Store.Payloads.PlatformStorePayload m_platformStorePayload;

        public CYDAVIK.Store.Interface.IPlatformStorePayload PlatformStorePayload()
        {
            return m_platformStorePayload;
        }
    }
}
