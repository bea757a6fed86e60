/*
 * Loads, looks up and unloads store assets described by an IAssetManifest, reporting loads through
 * optional success and failure callbacks that receive IAssetData. Temporary loads are tied to a
 * sku and a UnityEngine.Object reference. A preload list is filled with PreloadAdd, run by Preload
 * with a completion callback, and queried by path through PreloadExists and PreloadGet.
 */
using System;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreAssetService
    {
        void LoadTemp(long sku, UnityEngine.Object refObject, IAssetManifest bundleManifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null);
        void UnloadTemp(long sku, UnityEngine.Object refObject, IAssetManifest manifest);

        void Load(long sku, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null);
        bool Exists(IAssetManifest manifest);

        IAssetData AssetGet(IAssetManifest manifest);
        void AssetLoadCancel(IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null);

        void AssetLoad(long sku, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null);
        /// <summary>
        /// Unlike AssetLoad, returns an IAssetData directly as well as taking callbacks.
        /// </summary>
        IAssetData AssetDataLoad(long sku, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null);

        void Preload(Action preload_callback);
        void PreloadCheck();
        void PreloadAdd(long sku, IAssetManifest manifest);

        bool PreloadExists(string path);
        IAssetData PreloadGet(string path);

        void CleanUp();
        /// <summary>
        /// Takes the same sku, reference and manifest arguments as UnloadTemp.
        /// </summary>
        void UnloadTempAsset(long sku, UnityEngine.Object refObject, IAssetManifest manifest);
        void Unload();
    }
}
