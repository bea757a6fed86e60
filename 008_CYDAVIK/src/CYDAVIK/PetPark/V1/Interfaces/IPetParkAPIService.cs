/*
 * Asynchronous pet park requests. Each takes a success callback with a typed payload, and its
 * failure and timeout callbacks are optional and default to null. Pet-specific calls also pass the
 * pet or member item id, sku, name or action type they act on. CleanUp releases the service.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System;
    using UnityEngine;

    public interface IPetParkAPIService
    {
        /// <summary>
        /// Generic over two types with T constrained to T2. A concrete payload type T can therefore
        /// be named while the success callback receives it as T2.
        /// </summary>
        void GetPlatformStore<T,T2>(Action<T2> successCallback, Action failCallback=null, Action timeoutCallback = null) where T : T2;
        void GetUnityAssets(Action<IAssetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void GetInfo(Action<IPetParkGetInfoPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void SaveName(long petMemberItemId, string newName, Action<IPetParkSaveNamePayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void InteractionComplete(long memberItemId, string actionType, Action<IPetParkInteractionCompletePayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void GetFirstPet(Action<IPetParkGetFirstPetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void GetOwnedPets(Action<IPetParkOwnedPetsPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void AddPet(long petSku, string petName, Action<IPetParkAddPetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void SetActivePet(long pet_id, Action<IPetParkSetActivePetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
        void CleanUp();
    }
}
