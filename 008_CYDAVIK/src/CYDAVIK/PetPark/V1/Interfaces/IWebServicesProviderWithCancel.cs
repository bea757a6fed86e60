/*
 * Extends the web services provider with generic asset requests by url that report through a
 * callback and can be cancelled by id.
 */
using CYDAVIK.IOC.V1.WebServices;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Receives the success flag, the loaded asset and its url, so one handler can tell several
    /// requests apart.
    /// </summary>
    public delegate void OnAssetRequestCompleteCallback<T>(bool isSuccess, T assetLoaded, string url);
    
    public interface IWebServicesProviderWithCancel : IWebServicesProvider
    {
        /// <summary>
        /// T must be a UnityEngine.Object; markNonReadable defaults to false.
        /// </summary>
        void GetAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object;
        void GetResourcesAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object;
        void CancelAssetRequest(string id);

        /// <summary>
        /// Three CDN root URLs are exposed: content root, root and real root.
        /// </summary>
        string GetCdnContentRootUrl { get; }
        string GetCdnRootUrl { get; }
        string GetRealCdnRootUrl { get; }
        
        void CleanUp();
    }
}
