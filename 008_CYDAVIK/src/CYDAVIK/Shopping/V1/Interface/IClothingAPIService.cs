/*
 * Adds avatar info retrieval to the store API service. Only the success callback is required; the
 * failure and timeout callbacks default to null.
 */
using System;
using CYDAVIK.Store.Interface;
using Store.Payloads.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingAPIService : IStoreAPIService
    {
        void GetAvatarInfo(Action<IAvatarInfoPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);
    }
}
