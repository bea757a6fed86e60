/*
 * Deserialized first-pet choices: each entry under pet_options becomes a PetParkFirstPetInfo with
 * sku, name, image path and audio path, and PetOptions hands the array out as the interface type.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.PetPark.V1.Payloads
{

    [Serializable]
    public class PetParkGetFirstPetPayload : Payload, IPetParkGetFirstPetPayload
    {
        [JsonProperty("pet_options")]
        private PetParkFirstPetInfo[] _petOptions;

        public PetParkGetFirstPetPayload() : base()
        {
        }

        /// <summary>
        /// Returns the deserialized array itself through array covariance, not a copy; it is null
        /// when pet_options is absent.
        /// </summary>
        public IPetParkFirstPetInfo[] PetOptions()
        {
            return _petOptions;
        }
    }

    [Serializable]
    public class PetParkFirstPetInfo : IPetParkFirstPetInfo
    {
        public PetParkFirstPetInfo() : base() {}

        [JsonProperty("sku")]
        public long Sku { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("image_path")] 
        public string ImagePath { get; set; }
        
        [JsonProperty("audio_path")] 
        public string AudioPath { get; set; }
    }
}
