/*
 * Empty target for the PET_PARK section of the config response; no JSON fields map onto it.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.PetPark.V1.Payloads
{

    [Serializable]
    public class PlatformStorePayload : IPlatformStorePayload 
    {
        public PlatformStorePayload() {}
    }
}
