using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using CYDAVIK.MyLibrary.V1.Payloads;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.WebServices.V1;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.IOC.V1.WebServices;

namespace CYDAVIK.MyLibrary.V1.Services
{
    /// <summary>
    /// Service that performs MyLibrary API requests.
    /// </summary>
    public class MyLibraryAPIService: IMyLibraryAPIService
    {

        private IWebServicesProviderWithCancel _webServicesProvider;

        /// <summary>
        /// Endpoint names passed to the web services provider; each public request method maps to
        /// one.
        /// </summary>
        private const string BUILD_LIBRARY = "my_library_build_library";
        private const string GET_CATEGORIES = "my_library_get_categories";
        private const string GET_USER_CATEGORIES = "my_library_get_user_categories";

        
        /// <summary>
        /// Construct an instance of the API Service.
        /// </summary>
        private MyLibraryAPIService(IWebServicesProviderWithCancel webServicesProvider)
        {
            _webServicesProvider = webServicesProvider;
            // The image cache shares this service's provider, so image requests can be cancelled
            // through the same provider.
            _imageCache = new ImageCacheService(_webServicesProvider);
        }

        #region Public Events

        /// <summary>
        /// Perform an API request for all build library assets.
        /// </summary>
        /// <param name="successCallback">Success callback. Accepts an instance of <see cref="BuildLibraryPayload">BuildLibraryPayload</see> that contains a Dictionary of MyLibrary categories.</param>
        /// <param name="failureCallback">Failure callback.</param>
        /// <param name="timeoutCallback">Timeout callback.</param>
        public void GetBuildLibrary(Action<IBuildLibraryPayload> successCallback, Action failureCallback = null, Action timeoutCallback = null)
        {
            var parameters = new Dictionary<string, string>();

            PerformEndpointRequest<BuildLibraryPayload,IBuildLibraryPayload>(BUILD_LIBRARY, parameters, successCallback, failureCallback, timeoutCallback);
        }

        /// <summary>
        /// Perform an API request to receive category.
        /// </summary>
        /// <param name="successCallback">Success callback. Accepts an instance of <see cref="GetCategoriesPayload">GetCategoriesPayload</see>.</param>
        /// <param name="failureCallback">Failure callback.</param>
        /// <param name="timeoutCallback">Timeout callback.</param>
        public void GetCategory(string categoryId, Action<IGetCategoriesPayload> successCallback, Action failureCallback = null, Action timeoutCallback = null)
        {
            var parameters = new Dictionary<string, string>();
            // The category id is inserted into a JSON nested-array string without escaping; e.g.
            // "abc" becomes [["abc"]].
            var arguments = string.Format("[[\"{0}\"]]", categoryId);
            parameters.Add("arguments", arguments);

            PerformEndpointRequest<GetCategoriesPayload, IGetCategoriesPayload>(GET_CATEGORIES, parameters, successCallback, failureCallback, timeoutCallback);
        }

        /// <summary>
        /// Perform an API request to receive user categories.
        /// </summary>
        /// <param name="successCallback">Success callback. Accepts an instance of <see cref="GetUserCategoriesPayload">GetUserCategoriesPayload</see>.</param>
        /// <param name="failureCallback">Failure callback.</param>
        /// <param name="timeoutCallback">Timeout callback.</param>
        public void GetUserCategories(Action<IGetUserCategoriesPayload> successCallback, Action failureCallback = null, Action timeoutCallback = null)
        {
            var parameters = new Dictionary<string, string>();

            PerformEndpointRequest<GetUserCategoriesPayload, IGetUserCategoriesPayload>(GET_USER_CATEGORIES, parameters, successCallback, failureCallback, timeoutCallback);
        }

        /// <summary>
        /// Perform a CDN request for an image.
        /// </summary>
        /// <param name="relativeImagePath">Path to the image relative to the CDN domain.</param>
        /// <param name="successCallback">Success callback. Accepts a Texture2D of the requested image.</param>
        /// <param name="failureCallback">Failure callback. Accepts the path of the failed CDN request.</param>
        public void RequestImage(APIDomain domain, string relativeImagePath, Action<Texture2D> successCallback, Action<string> failureCallback)
        {
            // Each call adds a reference in the cache; a matching CancelImageRequest with the same
            // callbacks is needed to release it.
            _imageCache.LoadTexture(domain, relativeImagePath, successCallback, failureCallback);
        }

        /// <summary>
        /// Cancel a pending image request
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="relativeImagePath"></param>
        /// <param name="successCallback"></param>
        /// <param name="failureCallback"></param>
        public void CancelImageRequest(APIDomain domain, string relativeImagePath, Action<Texture2D> successCallback, Action<string> failureCallback)
        {
            // Passing the same callbacks as RequestImage removes them, so a cancelled caller is
            // not called back when a shared download finishes.
            _imageCache.UnloadTexture(domain, relativeImagePath, successCallback, failureCallback);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Creates an instances of <see cref="EndpointRequester{T}">EndpointRequester</see> to handle
        /// API requests to CYDAVIK Web Services.
        /// </summary>
        /// <typeparam name="T">A class extending the CYDAVIK <see cref="Payload">Payload</see> class.</typeparam>
        /// <param name="endpoint">CYDAVIK API endpoint.</param>
        /// <param name="arguments">Json arguments for request.</param>
        /// <param name="success">Success callback.</param>
        /// <param name="failure">Failure callback.</param>
        /// <param name="timeout">Timeout callback.</param>
        private void PerformEndpointRequest<T1, T2>(string endpoint, Dictionary<string, string> arguments, Action<T2> success, Action failure = null, Action timeout = null) where T1 : T2
        {
            // T1 is the concrete payload type used for deserialising; T2 is the interface handed
            // to the caller, so T1 must derive from T2.
            var requester = new EndpointRequester<T1,T2>(_webServicesProvider, endpoint, arguments, success, failure, timeout);
            requester.Send();
        }

        /// <summary>
        /// Endpoint request handler. Handles sending and recieving library endpoint API requests.
        /// </summary>
        /// <typeparam name="T">A class extending the CYDAVIK <see cref="Payload">Payload</see> class.</typeparam>
        private class EndpointRequester<T1, T2> where T1 : T2
        {
            /// <summary>
            /// Construct an instance of the EndpointRequester class.
            /// </summary>
            /// <param name="endPoint">CYDAVIK API endpoint.</param>
            /// <param name="jsonParams">Json arguments for the API request.</param>
            /// <param name="success">Success callback.</param>
            /// <param name="failure">Failure callback.</param>
            /// <param name="timeout">Timeout callback.</param>
            /// <param name="attempts">The number of attempts that will be performed. Specifying a higher number will result in longer timeouts for device with poor connections.</param>
            public EndpointRequester(IWebServicesProviderWithCancel webServicesProvider, string endPoint, Dictionary<string, string> jsonParams, Action<T2> success, Action failure = null, Action timeout = null, int attempts = 2)
            {
                _webServicesProvider = webServicesProvider;
                _onSuccess = success;
                _onFailure = failure;
                _onTimeout = timeout;
                _endpoint = endPoint;
                _arguments = jsonParams;
                // Defaults to two attempts; the count goes to the provider, which does the
                // retries.
                _attempts = attempts;
            }

            ~EndpointRequester()
            {
                Cleanup();
            }

            /// <summary>
            /// Performs the API request.
            /// </summary>
            public void Send()
            {
                _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T1>>(_endpoint, _arguments, OnRequestSuccess,  OnRequestFailure, OnReqestTimeout, _attempts);
            }

            /// <summary>
            /// Internal success delegate responsible for calling public success callback.
            /// </summary>
            /// <param name="response">The response payload.</param>
            protected void OnRequestSuccess(CYDAVIKWebServicesResponse<T1> response)
            {
                // A delivered response whose m_success flag is false goes to the failure callback,
                // not the success one.
                if (response.m_success)
                {
                    if (_onSuccess != null)
                        _onSuccess(response.m_payload);
                }
                else
                    OnRequestFailure();
            }

            /// <summary>
            /// Internal delegate responsible for calling public failure callback.
            /// </summary>
            protected void OnRequestFailure()
            {
                if (_onFailure != null)
                    _onFailure();
            }

            /// <summary>
            /// Internal delegate responsible for calling public timeout callback.
            /// </summary>
            protected void OnReqestTimeout()
            {
                // Timeouts have their own callback; a caller passing only a failure callback gets
                // no notification on timeout.
                if (_onTimeout != null)
                    _onTimeout();
            }


            #region Private Methods

            /// <summary>
            /// Perform cleanup of Data.
            /// </summary>
            private void Cleanup()
            {
                // Drops references so the provider and callbacks no longer stay reachable through
                // this requester.
                _webServicesProvider = null;
                _onSuccess = null;
                _onFailure = null;
                _onTimeout = null;
            }

            #endregion

            #region Private Variables
            protected IWebServicesProviderWithCancel _webServicesProvider;
            private string _endpoint;
            private Dictionary<string, string> _arguments;
            private int _attempts;
            private Action<T2> _onSuccess;
            private Action _onFailure;
            private Action _onTimeout;

            #endregion

        }

        #region Private Members

        
        private ImageCacheService _imageCache;

        /// <summary>
        /// Image cache service. Adds image requests to <see cref="WebServicesProvider">WebServicesProvider</see> cache.
        /// </summary>
        public class ImageCacheService
        {
            #region Private Members
            protected IWebServicesProviderWithCancel _webServicesProvider;
            /// <summary>
            /// Keyed by full URL (domain root plus "/" plus relative path); one entry is shared by
            /// every caller of that URL.
            /// </summary>
            private Dictionary<string, ImageData> _cachedImages;
            #endregion

            public ImageCacheService(IWebServicesProviderWithCancel webServicesProvider)
            {
                _webServicesProvider = webServicesProvider;
                Setup();
            }
            ~ImageCacheService()
            {
                _webServicesProvider = null;
                _cachedImages = null;
            }

            private void Setup()
            {
                _cachedImages = new Dictionary<string, ImageData>();
            }

            public void LoadTexture(APIDomain domain, string relativePath, Action<Texture2D> successCallback, Action<string> failureCallback, bool markNonReadable = false)
            {
                string domainStr = GetDomainString(domain) + "/";
                string fullPath = domainStr + relativePath;

                LoadTexture(fullPath, successCallback, failureCallback, markNonReadable);
            }

            public void LoadTexture(string fullPath, Action<Texture2D> successCallback, Action<string> failureCallback, bool markNonReadable = false)
            {

                // A hit counts as another reference. While the download is pending the callbacks
                // queue on the entry; once loaded, success fires at once.
                if (_cachedImages.ContainsKey(fullPath))
                {
                    var data = _cachedImages[fullPath];
                    data.ReferenceRegister();

                    if (data.texture == null)
                    {
                        // Failure callbacks are stored only while the texture is missing, so a
                        // later failure reaches every caller queued so far.
                        data.callback += successCallback;
                        data.failureCallback += failureCallback;

                        if (data.failed)
                        {
                            data.failed = false;
                            data.ImageRequest(_webServicesProvider);
                        }
                    }
                    else
                    {
                        if (successCallback != null)
                            successCallback(data.texture);
                    }
                }
                else
                {
                    var data = new ImageData();
                    data.path = fullPath;
                    data.readable = !markNonReadable;
                    data.callback += successCallback;
                    data.failureCallback += failureCallback;
                    data.ReferenceRegister();


                    // The entry is added before the request starts, so a second load for the same
                    // path during the download joins it instead of starting another.
                    _cachedImages.Add(fullPath, data);
                    _cachedImages[fullPath].ImageRequest(_webServicesProvider);


                }
            }

            public void UnloadTexture(APIDomain domain, string path, Action<Texture2D> successCallback = null, Action<string> failureCallback = null)
            {
                // The key must be built the same way as in LoadTexture, or the lookup misses and
                // the reference is never released.
                path = GetDomainString(domain) + "/" + path;
                if (_cachedImages.ContainsKey(path))
                {
                    var data = _cachedImages[path];
                    data.ReferenceUnregister();

                    data.callback -= successCallback;
                    data.failureCallback -= failureCallback;

                    // The last reference drops the entry: a pending download is cancelled, and a
                    // loaded texture is destroyed, even if other objects still display it.
                    if (data.RefCount < 1)
                    {
                        if (data.texture == null)
                            _webServicesProvider.CancelAssetRequest(path);

                        data.Unload();
                        _cachedImages.Remove(path);
                    }
                }
            }

            private string GetDomainString(APIDomain domain)
            {
                switch (domain)
                {
                    case APIDomain.CDN_CONTENT_ROOT:
                        return _webServicesProvider.GetCdnContentRootUrl;
                    case APIDomain.CDN_ROOT:
                        return _webServicesProvider.GetCdnRootUrl;
                    case APIDomain.REAL_CDN_ROOT:
                        return _webServicesProvider.GetRealCdnRootUrl;
                    // Any unlisted domain falls back to the real CDN root.
                    default:
                        return _webServicesProvider.GetRealCdnRootUrl;
                }
            }

            private class ImageData
            {
                public string path;
                public Texture2D texture;
                public event Action<Texture2D> callback;
                public Action<string> failureCallback;
                public bool readable;
                public bool isDone;
                public bool failed;
                /// <summary>
                /// Counts callers that loaded this path; incremented on load, decremented on
                /// unload.
                /// </summary>
                public int RefCount;

                private IWebServicesProviderWithCancel _webServicesProvider;

                private int retryCount;

                public ImageData()
                {
                    RefCount = 0;
                }

                public void ImageRequest(IWebServicesProviderWithCancel webService)
                {
                    _webServicesProvider = webService;

                    // The provider expects a non-readable flag, so readable is inverted here.
                    _webServicesProvider.GetAsset<Texture2D>(path, ImageReceived, !readable);
                }

                public void ImageReceived(bool isSuccess, Texture2D assetLoaded, string url)
                {
                    if (isSuccess)
                    {
                        ImageSet(assetLoaded);
                        // On failure, isDone stays false and the entry is marked failed, so a later
                        // load on this path starts a new download.
                        isDone = true;
                        _webServicesProvider = null;
                    }
                    else
                    {
                        failed = true;
                        ImageFailed();
                    }
                }

                private void ImageFailed()
                {
                    if (failureCallback != null)
                    {
                        failureCallback(path);
                    }

                }

                private void ImageSet(Texture2D texture)
                {                    
                    // A null texture, as from a failed conversion, leaves the entry waiting and
                    // calls no one back.
                    if (path == null || texture == null) return;

                    texture.name = path;
                    this.texture = texture;

                    if (callback != null)
                    {
                        callback(texture);
                    }
                }

                public void ReferenceRegister()
                {
                    RefCount++;
                }

                public void ReferenceUnregister()
                {
                    RefCount--;
                }

                public void Unload()
                {
                    // Destroys the shared texture outright rather than leaving it to garbage
                    // collection.
                    UnityEngine.Object.DestroyImmediate(texture);
                    texture = null;
                    callback = null;
                    path = null;
                    callback = null;

                }
            }
        }
        #endregion


        #endregion

    }
}
