/*
 * Loads assets over HTTP with BestHTTP and lets them be cancelled. GetAsset starts one request per
 * URL and records it in RequestsInProgress. The response callback converts the bytes to the
 * requested Unity type through GetAssetData and reports to the caller. CancelAssetRequest and
 * CleanUp abort requests still in the table. Because the URL is the key, a URL already in flight
 * is not requested again. CleanUp sets IsCleaning, which makes every later response callback skip
 * both reporting and removal.
 */
using CYDAVIK.IOC.V1.WebServices;
using BestHTTP;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class WebServicesProviderWithCancel : WebServicesProvider, IWebServicesProviderWithCancel
    {
        /// <summary>
        /// Sprite pivot; (0,0) places it at the sprite's bottom-left corner.
        /// </summary>
        private readonly Vector2 VECTOR2_ZERO = new Vector2(0f, 0f);

        /// <summary>
        /// Maps each URL to its live request; an entry exists from Send until the callback or a
        /// cancel removes it.
        /// </summary>
        private Dictionary<string, BestHTTP.HTTPRequest> RequestsInProgress;
        private bool IsCleaning;

        public WebServicesProviderWithCancel() : base()
        {
            RequestsInProgress = new Dictionary<string, BestHTTP.HTTPRequest>();
        }

        ~WebServicesProviderWithCancel()
        {
        }

        public void CleanUp()
        {
            IsCleaning = true;
            // Aborts every pending request. Any callback this triggers sees IsCleaning and does
            // nothing, so the table is cleared here instead.
            foreach (KeyValuePair<string, BestHTTP.HTTPRequest> req in RequestsInProgress)
            {
                req.Value.Abort();
            }

            RequestsInProgress.Clear();
        }

        // Generic loader method that can handle all asset types that the platform supports
        public void GetAsset<T>(string url, OnAssetRequestCompleteCallback<T> callback, bool markNonReadable = false) where T : UnityEngine.Object
        {
            // A URL that is already pending is skipped, and the second caller's callback is never
            // invoked.
            if (!RequestsInProgress.ContainsKey(url))
            {
                // new Uri throws UriFormatException for a malformed url before anything is
                // recorded.
                HTTPRequest wwwReq = new HTTPRequest(new Uri(url));
                {
                    wwwReq.Callback = (HTTPRequest req, HTTPResponse resp) =>
                    {
                        if (!IsCleaning)
                        {
                            // When there is no response the callback reports failure (an abort
                            // reports nothing), and the URL entry is still removed.
                            if (resp != null)
                                callback(resp.IsSuccess, GetAssetData<T>(req, markNonReadable), req.Uri.AbsolutePath);
                            else if (req.State != HTTPRequestStates.Aborted)
                                callback(false, null, req.Uri.AbsolutePath);
                            RequestsInProgress.Remove(url);
                        }
                    };
                    // Recorded before Send so that a cancel issued right after GetAsset finds the
                    // request.
                    RequestsInProgress.Add(url, wwwReq);
                    wwwReq.Send();
                }
            }
        }

        /// <summary>
        /// Aborts and drops a pending URL; unknown URLs are ignored.
        /// </summary>
        public void CancelAssetRequest(string url)
        {
            if (RequestsInProgress.ContainsKey(url))
            {
                RequestsInProgress[url].Abort();
                RequestsInProgress.Remove(url);
            }
        }

        /// <summary>
        /// Returns a lookup key rather than a URL; StoreModalService passes it to GetDomainWithKey
        /// to get the CDN domain.
        /// </summary>
        public string GetCdnContentRootUrl
        {
            get
            {
                return "cdn_content_root_url";
            }
        }
        

        /// <summary>
        /// Builds an asset of type T from the response bytes: an audio clip, texture, sprite or
        /// asset bundle, and for any other type the response text.
        /// </summary>
        private T GetAssetData<T>(HTTPRequest wwwReq, bool markNonReadable) where T : UnityEngine.Object
        {
            Type asset = typeof(T);

            object assetObj = null;
            HTTPResponse resp = wwwReq.Response;
            if (resp != null && resp.Data != null)
            {
                if (typeof(AudioClip) == asset)
                {
                    float[] floatData = ConvertByteToFloat(resp.Data);
                    // Mono clip at 44100 Hz with one sample per float, so 4 bytes per sample.
                    var audioClip = AudioClip.Create(wwwReq.Uri.AbsolutePath, floatData.Length, 1, 44100, false);
                    audioClip.SetData(floatData, 0);
                    assetObj = audioClip;
                }
                else if (typeof(Texture2D) == asset)
                {
                    // Starts at 0x0; LoadImage resizes it to the decoded image and applies
                    // markNonReadable.
                    var texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                    ImageConversion.LoadImage(texture, resp.Data, markNonReadable);

                    assetObj = texture;
                }
                else if (typeof(Sprite) == asset)
                {
                    Texture2D texture = wwwReq.Response.DataAsTexture2D;
                    assetObj = Sprite.Create(texture, 
                        new Rect(0, 0, texture.width, texture.height), VECTOR2_ZERO);
                }
                else if (typeof(AssetBundle) == asset)
                {
                    assetObj = AssetBundle.LoadFromMemory(wwwReq.Response.Data);
                }
                else
                {
                    assetObj = wwwReq.Response.DataAsText;
                }
            }

            // Null when the response or its data was missing, or when the built object is not a T.
            return assetObj as T;
        }

        private float[] ConvertByteToFloat(byte[] array)
        {
            // Integer division drops trailing bytes, so 10 bytes give 2 floats and the last 2
            // bytes are ignored.
            float[] floatArr = new float[array.Length / 4];

            for (int i = 0; i < floatArr.Length; i++)
            {
                // Each 4-byte group is read as big-endian. On little-endian hosts the bytes are
                // reversed in place in the caller's array before BitConverter reads them.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(array, i * 4, 4);
                floatArr[i] = BitConverter.ToSingle(array, i * 4);
            }
            return floatArr;
        }
    }
}
