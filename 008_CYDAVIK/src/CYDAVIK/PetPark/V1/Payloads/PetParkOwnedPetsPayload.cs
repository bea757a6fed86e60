/*
 * Owned pets response; the constructor copies the concrete PetInfoPayload array element for
 * element into a new array of the interface type.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.PetPark.V1.Payloads
{

    [Serializable]
    public class PetParkOwnedPetsPayload : Payload, IPetParkOwnedPetsPayload
    {
        [JsonConstructor]
        public PetParkOwnedPetsPayload([JsonProperty("owned_pets")] PetInfoPayload[] ownedPets)
        {
            OwnedPets = new IPetInfoPayload[ownedPets.Length];
            ownedPets.CopyTo(OwnedPets, 0);
        }

        public IPetInfoPayload[] OwnedPets { get; private set; }   
    }
}
