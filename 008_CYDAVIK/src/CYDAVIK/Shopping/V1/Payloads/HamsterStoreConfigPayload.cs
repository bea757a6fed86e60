/*
 * Deserialization target for the hamster store config. Json.NET fills m_platformStorePayload from
 * the "STORE_HAMSTER" key, which stays null when that key is absent. PlatformStorePayload()
 * returns the field through its interface.
 */
using Newtonsoft.Json;

using CYDAVIK.WebServices.V1;
using CYDAVIK.Shopping.V1.Payloads.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads
{
    [System.Serializable]
    public class HamsterStoreConfigPayload : Payload, IHamsterStoreConfigPayload
    {
        // membver fields.
        [JsonProperty("STORE_HAMSTER")]
        public global::Store.Payloads.PlatformStorePayload m_platformStorePayload;

        public IPlatformStorePayload PlatformStorePayload()
        {
            return m_platformStorePayload;
        }
    }
}
