using UnityEngine;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.PetPark.V1.Interfaces;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using System;


namespace CYDAVIK.PetPark.V1.Services
{
    // Class expands upon the Web Services Provider so that we can support cancelling of requests
    public class WebServicesProviderWithCancel : WebServicesProvider, IWebServicesProviderWithCancel
    {
        // Keep track of asset requests so that we can call the callback function whilst ensuring that the request is cancelled
        private Dictionary<String, BestHTTP.HTTPRequest> RequestsInProgress;
    
        // Pivot for created sprites
        private Vector2 VECTOR2_ZERO = new Vector2(0f, 0f);

        // Flag to ensure that we can detect cleanup for request done calls
        private bool IsCleaning = false;

        // Constructor
        public WebServicesProviderWithCancel()
        {
            // Keyed by URL, so a second GetAsset for a URL already in flight is ignored and its
            // callback is never called.
            this.RequestsInProgress = new Dictionary<String, BestHTTP.HTTPRequest>();
        }

        // Destructor
        ~WebServicesProviderWithCancel()
        {
        }

        // Clean up any request that is in progress
        public void CleanUp()
        {
            // Set before aborting so the callback of each aborted request skips the user callback
            // and leaves the dictionary alone while it is being iterated and cleared.
            IsCleaning = true;

            // Iterate across each key
            foreach (KeyValuePair<String, BestHTTP.HTTPRequest> kp in RequestsInProgress)
            {
                kp.Value.Abort();
            }

            // Clear collection
            RequestsInProgress.Clear();
        }

        // Get an asset
        public void GetAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object
        {
            // Check that we aren't already in the collection
            if (!RequestsInProgress.ContainsKey(url))
            {
                // Setup request
                BestHTTP.HTTPRequest wwwReq = new BestHTTP.HTTPRequest(new Uri(url));
                {
                    // The callback removes the entry itself, so a finished request frees its URL
                    // for a new GetAsset call.
                    wwwReq.Callback = (req, resp) =>
                    {
                        // Once CleanUp has run, this flag stays set, so callbacks from any later
                        // request are also skipped and those entries are never removed.
                        if (!IsCleaning)
                        {
                            // Data is valid, extract asset data
                            if (resp != null)
                            {
                                // A null response reports failure with no asset (an abort reports
                                // nothing), and the URL is still removed from the dictionary.
                                T responseAsset = GetAssetData<T>(req, markNonReadable);
                                callback(resp.IsSuccess, responseAsset, req.Uri.AbsolutePath);
                            }
                            else if (req.State != BestHTTP.HTTPRequestStates.Aborted)
                            {
                                callback(false, null, req.Uri.AbsolutePath);
                            }

                            // Remove from collection
                            RequestsInProgress.Remove(url);
                        }
                    };

                    // Add to collection
                    RequestsInProgress.Add(url, wwwReq);

                    // Submit request
                    wwwReq.Send();
                }
            }
        }

        // Cancel an asset request
        public void CancelAssetRequest(string url)
        {
            // Check that the request is actually in the collection
            if(RequestsInProgress.ContainsKey(url))
            {
                // Cancel the request
                RequestsInProgress[url].Abort();

                // Remove from collection
                RequestsInProgress.Remove(url);
            }
        }

        // Gets the root URL of the CDN content
        public string GetCdnContentRootUrl
        {
            get { return (WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl)); }
        }

        public string GetCdnRootUrl
        {
            get { return (WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl)); }
        }

        public string GetRealCdnRootUrl
        {
            get { return (WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl)); }
        }

        /// <summary>
        /// Extracts the asset data of a finished request
        /// </summary>
        /// <returns>The asset data.</returns>
        /// <param name="wwwReq">Www req.</param>
        /// <param name="markNonReadable">If set to <c>true</c> mark non readable.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        private T GetAssetData<T>(BestHTTP.HTTPRequest wwwReq, bool markNonReadable) where T : UnityEngine.Object
        {
            Type t = typeof(T);

            // Create the response asset
            System.Object responseAsset = null;
            var response = wwwReq.Response;
            if(response != null && response.Data != null) 
            {
                // Check if type is audio
                if (typeof(AudioClip).Equals(t))
                {
                    // Clips have been stored as floats
                    float[] floatArray = ConvertByteToFloat(response.Data);
                    // Data is treated as mono at 44100 Hz, so the clip length in samples equals
                    // the float count, e.g. 88200 floats give a 2 second clip.
                    AudioClip clip = AudioClip.Create(wwwReq.Uri.AbsolutePath, floatArray.Length, 1, 44100, false);
                    clip.SetData(floatArray, 0);
                    responseAsset = clip;
                }
                // Check if type is a texture
                else if (typeof(Texture2D).Equals(t))
                {
                    // The 0 by 0 size is a placeholder; LoadImage resizes the texture to the
                    // decoded image.
                    var tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                    tex.LoadImage(response.Data, markNonReadable);
                    responseAsset = tex;
                }
                // Check if type is a Sprite
                else if (typeof(Sprite).Equals(t))
                {
                    Texture2D tex = wwwReq.Response.DataAsTexture2D;
                    // Pivot at the bottom-left corner of the texture.
                    responseAsset = UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), VECTOR2_ZERO);
                }
                // Check if type is AssetBundle
                else if (typeof(AssetBundle).Equals(t))
                {
                    responseAsset = AssetBundle.LoadFromMemory(wwwReq.Response.Data);
                }
                // Check for type of RuntimeTextAsset
                else if (typeof(RuntimeTextAsset).Equals(t))
                {
                    responseAsset = new RuntimeTextAsset(wwwReq.Response.DataAsText);
                }
                // Fall back to text
                else
                {
                    // A string is not a UnityEngine.Object, so the "as T" cast below turns this
                    // branch into null.
                    responseAsset = wwwReq.Response.DataAsText;
                }
            }

            // Cast to result type
            return responseAsset as T;
        }

        // Get it from local Resources Folder
        public void GetResourcesAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object
        {
            string now = "PetParkTest";
            
            // Cut off extension for texture requests, Ex. botBg.png -> botBg
            if (typeof(T).Equals(typeof(Texture2D)))
            {
                int index = url.LastIndexOf(".");
                // Greater than zero rather than -1 so a name that starts with a dot, such as
                // ".png", keeps its text.
                if (index > 0)
                {
                    url = url.Substring(0, index);
                }
            }

            // Load asset
            T obj = Resources.Load<T>(now + url);
            
            // Always reports success; if the load fails, obj is null.
            callback(true, obj, url);
        }

        // Turns a byte[] into a float[]
        private float[] ConvertByteToFloat(byte[] array)
        {
            // Four bytes per sample; any trailing bytes beyond a multiple of 4 are dropped.
            float[] floatArr = new float[array.Length / 4];
            for (int i = 0; i < floatArr.Length; i++)
            {
                if (BitConverter.IsLittleEndian)
                {
                    // Data is big-endian, so each 4-byte group is reversed in place on
                    // little-endian hosts; this modifies the caller's array.
                    Array.Reverse(array, i * 4, 4);
                }
                floatArr[i] = BitConverter.ToSingle(array, i * 4);
            }
            return floatArr;
        }    
    }
}
