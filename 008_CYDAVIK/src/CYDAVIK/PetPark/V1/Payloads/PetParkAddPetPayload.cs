/*
 * Response to adding a pet; it maps no JSON fields of its own and only exposes the base payload's
 * error code.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;


namespace CYDAVIK.PetPark.V1.Payloads
{

    [Serializable]
    public class PetParkAddPetPayload: Payload, IPetParkAddPetPayload
    {
        public PetParkAddPetPayload() { }

        public ErrorCode Error()
        {
            return m_error;
        }
    }
}
