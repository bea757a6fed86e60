/*
 * Pet park configuration response: the PET_PARK object is read into a PlatformStorePayload, which
 * PlatformStorePayload() returns for both implemented config interfaces.
 */
using System;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.PetPark.V1.Payloads
{
    [Serializable]
    public class PetParkConfigPayload : Payload, IPetParkConfigPayload, IPetAreaConfigPayload
    {
        [JsonProperty("PET_PARK")] public PlatformStorePayload m_platformStorePayload;

        public PetParkConfigPayload()
        {
        }

        public IPlatformStorePayload PlatformStorePayload()
        {
            return m_platformStorePayload;
        }
    }
}
