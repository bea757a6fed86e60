/*
 * Response to saving a pet name: the accepted name comes from given_name, and Error exposes the
 * base payload's error code as a property.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.PetPark.V1.Payloads
{

    [Serializable]
    public class PetParkSaveNamePayload : Payload, IPetParkSaveNamePayload
    {
        public PetParkSaveNamePayload() : base() {}

        [JsonProperty("given_name")]
        public string AcceptedName { get; set; }

        public ErrorCode Error
        {
            get
            {
                return m_error;
            }
        }   
    }
}
