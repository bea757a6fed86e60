/*
 * Describes one asset keyed by sku: its manifest, texture config and loaded texture, plus success
 * and failure callbacks that receive the asset itself. Request takes the shopping web service.
 * Unity objects using the asset are registered and unregistered, and ReferenceCount returns an
 * int.
 */
using System;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IAssetData
    {
        long sku { get; set; }
        IAssetManifest manifest { get; set; }
        Action<IAssetData> callback { get; set; }
        Action<IAssetData> callbackFail { get; set; }
        Texture2D texture { get; set; }
        ITextureConfig config { get; set; }
        
        
        void Request(IWebServicesProviderWithCancel webService);
        void Unload();
        
        void ReferenceRegister(UnityEngine.Object refObject);
        void ReferenceUnregister(UnityEngine.Object refObject);
        int ReferenceCount();
    }
}
