/*
 * Deserialization target for the pet store config. The platform payload is read from the
 * "STORE_PETS" key, which is the same string that PetStoreConstants.PLATFORM_STORE returns. The
 * accessor returns null when the key is absent.
 */
using Newtonsoft.Json;

using CYDAVIK.WebServices.V1;
using CYDAVIK.Shopping.V1.Payloads.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads
{
    [System.Serializable]
    public class PetStoreConfigPayload : CYDAVIK.WebServices.V1.Payload, IPetStoreConfigPayload
    {
        // membver fields.
        [JsonProperty("STORE_PETS")]
        public global::Store.Payloads.PlatformStorePayload m_platformStorePayload;

        public IPlatformStorePayload PlatformStorePayload()
        {
            return m_platformStorePayload;
        }
    }
}
