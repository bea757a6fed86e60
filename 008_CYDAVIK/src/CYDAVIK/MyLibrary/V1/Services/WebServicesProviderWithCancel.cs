using System;
using System.Collections.Generic;
using BestHTTP;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.IOC.V1.WebServices;
using System.Security.Cryptography;
using Ionic.Zip;
using System.IO;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Services
{
    /// <summary>
    /// Services Provider version that allows for cancelling pending asset requests.
    /// </summary>
    public class WebServicesProviderWithCancel : WebServicesProvider, IWebServicesProviderWithCancel
    {
        /// <summary>
        /// Keyed by URL; a URL already in progress is not requested again, and its callback is
        /// dropped.
        /// </summary>
        private Dictionary<string, HTTPRequest> RequestsInProgress;
        private bool IsCleaning;
        private Vector2 VECTOR2_ZERO = new Vector2(0, 0);
        /// <summary>
        /// Construct an instance of the Web Services Provider
        /// </summary>
        public WebServicesProviderWithCancel()
        {
            RequestsInProgress = new Dictionary<string, HTTPRequest>();
        }

        ~WebServicesProviderWithCancel()
        {
        }

        public void CleanUp()
        {
            // Once set, completed responses are ignored and no callback runs, for the rest of this
            // provider's life.
            IsCleaning = true;
            foreach(var item in RequestsInProgress)
            {
                item.Value.Abort();
            }
            RequestsInProgress.Clear();
        }

        #region IWebServicesProviderWithCancel

        /// <summary>
        /// Retrieves an asset and returns the resulting Object
        /// </summary>
        /// <typeparam name="T">The type of asset to be returned.</typeparam>
        /// <param name="url">The URL of the asset to retrieve</param>
        /// <param name="callback">The callback method to be invoked when the asset is returned or the request fails.</param>
        public void GetAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object
        {
            if (!RequestsInProgress.ContainsKey(url))
            {
                // Get URL
                HTTPRequest wwwReq = new HTTPRequest(new Uri(url));
                {
                    // Wait for data to return
                    wwwReq.Callback = (delegate (HTTPRequest req, HTTPResponse resp)
                    {
                        // Handle response
                        if (!IsCleaning)
                        {
                            // A null response from an abort calls no callback; from an error or
                            // timeout it reports failure. Either way the entry is removed.
                            if (resp != null)
                            {
                                T assetData = GetAssetData<T>(req, markNonReadable);
                                // The url passed back is the path portion of the URI, not the full
                                // URL requested.
                                callback(resp.IsSuccess, assetData, req.Uri.AbsolutePath);
                            }
                            else if (req.State != HTTPRequestStates.Aborted)
                            {
                                callback(false, null, req.Uri.AbsolutePath);
                            }
                            RequestsInProgress.Remove(url);
                        }
                    });

                    RequestsInProgress.Add(url, wwwReq);

                    wwwReq.Send();
                }

            }
        }

        /// <summary>
        /// Cancels a pending request that hasn't yet returned
        /// </summary>
        /// <param name="url">The URL of the asset request to cancel</param>
        public void CancelAssetRequest(string url)
        {
            if (RequestsInProgress.ContainsKey(url))
            {
                if (!RequestsInProgress[url].State.Equals(HTTPRequestStates.Finished))
                    RequestsInProgress[url].Abort();
                // The entry is removed even if the request had finished, so a late callback finds
                // nothing to remove.
                RequestsInProgress.Remove(url);
            }


        }

        /// <summary>
        /// Gets the CYDAVIK CDN Contentroot URL.
        /// </summary>
        public string GetCdnContentRootUrl
        {
            get
            {
                return WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
            }
        }

        /// <summary>
        /// Gets the CYDAVIK CDN URL.
        /// </summary>
        public string GetCdnRootUrl
        {
            get
            {
                return WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl);
            }
        }

        public string GetRealCdnRootUrl
        {
            get
            {
                return WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl);
            }            
        }
        #endregion

        #region Private Members
        private T GetAssetData<T>(HTTPRequest req, bool markNonReadable) where T : UnityEngine.Object
        {
            System.Type Ttype = typeof(T);

            // RawData is disposed after the request returns
            object receivedData = null;

            HTTPResponse resp = req.Response;

            if (resp != null && resp.Data != null)
            {
                // Perform Object conversion
                if (typeof(AudioClip).Equals(Ttype))
                {

                    float[] clipData = ConvertByteToFloat(resp.Data);

                    // Create clip
                    AudioClip clip = AudioClip.Create(req.Uri.AbsolutePath, clipData.Length, 1, 44100, false);
                    // Set the data to the clip
                    clip.SetData(clipData, 0);

                    receivedData = clip;

                }
                else if (typeof(Texture2D).Equals(Ttype))
                {
                    Texture2D objectInstance = new Texture2D(0, 0, TextureFormat.ARGB32, false);

                    // Texture may be marked non-readable, to save memory.
                    objectInstance.LoadImage(resp.Data, markNonReadable);
                    receivedData = objectInstance;
                }
                else if (typeof(Sprite).Equals(Ttype))
                {
                    Texture2D texture = req.Response.DataAsTexture2D;
                    receivedData = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), VECTOR2_ZERO);
                }
                else if (typeof(AssetBundle).Equals(Ttype))
                {
                    receivedData = AssetBundle.LoadFromMemory(req.Response.Data);
                }
                else if (typeof(RuntimeTextAsset).Equals(Ttype))
                {
                    receivedData = new RuntimeTextAsset(req.Response.DataAsText);
                }
                else
                {
                    receivedData = req.Response.DataAsText;
                }
            }

            // Text results are strings, not UnityEngine.Object, so the as-cast yields null for
            // them.
            return receivedData as T;
        }

        /// <summary>
        /// Convert and array of bytes into an array of floats.
        /// </summary>
        /// <param name="array">Bytes to convert.</param>
        /// <returns>An array of floats.</returns>
        private float[] ConvertByteToFloat(byte[] array)
        {
            // Trailing bytes past a multiple of four are dropped; e.g. 10 bytes give 2 samples.
            float[] floatArr = new float[array.Length / 4];

            for (int i = 0; i < floatArr.Length; i++)
            {
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(array, i * 4, 4);

                floatArr[i] = BitConverter.ToSingle(array, i * 4);
            }

            return floatArr;
        }

        #endregion

    }
}
