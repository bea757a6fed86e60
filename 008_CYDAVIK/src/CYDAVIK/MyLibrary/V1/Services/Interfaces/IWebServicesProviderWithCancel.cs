/*
 * Extends the web services provider with typed asset loading and cancellation by request id. The
 * loading callback receives a success flag, the loaded asset and its URL. The provider also
 * exposes three CDN root URLs and a CleanUp call.
 */
namespace CYDAVIK.MyLibrary.V1.Services.Interfaces
{
    using System;
    using IOC.V1.WebServices;
    using UnityEngine;

    public delegate void OnAssetRequestCompleteCallback<T>(bool isSuccess, T assetLoaded, string url);

	public interface IWebServicesProviderWithCancel : IWebServicesProvider
    {
        void GetAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object;
        void CancelAssetRequest(string id);
        string GetCdnContentRootUrl { get; }
        string GetCdnRootUrl { get; }
        string GetRealCdnRootUrl { get; }
        void CleanUp();
    }
}
