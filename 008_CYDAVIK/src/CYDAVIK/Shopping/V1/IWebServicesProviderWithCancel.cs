/*
 * A narrower counterpart of the Pet Park provider contract, with asset requests by url, cancel by
 * id, one CDN content root and CleanUp.
 */
using CYDAVIK.IOC.V1.WebServices;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Same shape as the Pet Park delegate but a distinct type in another namespace, so the two are
    /// not interchangeable.
    /// </summary>
    public delegate void OnAssetRequestCompleteCallback<T>(bool isSuccess, T assetLoaded, string url);
    
    public interface IWebServicesProviderWithCancel : IWebServicesProvider
    {
        void GetAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object;
        void CancelAssetRequest(string id);

        string GetCdnContentRootUrl { get; }
        
        void CleanUp();
    }
}
