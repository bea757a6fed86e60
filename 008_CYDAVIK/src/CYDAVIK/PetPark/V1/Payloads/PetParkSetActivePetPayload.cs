/*
 * Response to setting the active pet, carrying only the pet id read from active_pet.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.PetPark.V1.Payloads
{
    public class PetParkSetActivePetPayload : Payload, IPetParkSetActivePetPayload
    {
        public PetParkSetActivePetPayload() : base() {}

        [JsonProperty("active_pet")]
        public long ActivePet { get; private set; }
    }
}
