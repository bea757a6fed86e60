/*
 * Store web calls that report through callbacks: success receives the payload, and the fail and
 * timeout callbacks are optional and default to null. BuyItems and GetCategoryInfo pass the
 * requested skus or category back to each callback.
 */
using CYDAVIK.Store.Interface;
using Store.Payloads.Interface;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreAPIService
    {
        // Actions
        void BuyItems(List<IItemSku> skus, Action<IBuyItemsPayload, List<IItemSku>> successCallback, Action<List<IItemSku>> failCallback = null, Action<List<IItemSku>> timeoutCallback = null);

        void GetCategoryInfo(ICategory category, Action<ICategoryItemsPayload, ICategory> successCallback, Action<ICategory> failCallback = null, Action<ICategory> timeoutCallback = null);
        /// <summary>
        /// T must derive from T2, so an implementation can work with a concrete T while the
        /// callback receives it as T2.
        /// </summary>
        void GetPlatformStore<T, T2>(Action<T2> successCallback, Action failCallback = null, Action timeoutCallback = null) where T : T2;
        void GetUnityAssets(Action<IAssetPayload> successCallback, Action failCallback = null, Action timeoutCallback = null);

        void CleanUp();
    }
}
