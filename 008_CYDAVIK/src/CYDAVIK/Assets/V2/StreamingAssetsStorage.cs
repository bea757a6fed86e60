/*
 * Scene component that takes load requests for bytes, text, images and audio, each singly or as a
 * list. Results are reported through a callback of the matching type that receives a success flag,
 * the result and the AssetBundleRequest. A text request is wrapped in a StreamingAssetRequest and
 * handed to the WaitForGetText coroutine, which runs on this component. Awake publishes the
 * component as the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace CYDAVIK.Assets.V2 
{
    public class StreamingAssetsStorage : MonoBehaviour
    {
        /// <summary>
        /// Single-item callbacks receive the loaded value together with the request it belongs to,
        /// and the list callbacks receive lists of both.
        /// </summary>
        public delegate void GetBytesCallback(bool isSuccess, byte[] result, AssetBundleRequest request);
        public delegate void GetBytesListCallback(bool isSuccess, List<byte[]> result, List<AssetBundleRequest> requestList);

        /// <summary>
        /// The defaults are no sender and the REGULAR source; every loader here uses the same two
        /// defaults.
        /// </summary>
        public void GetBytes(string filePath, GetBytesCallback callback, System.Object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }




        public delegate void GetTextCallback(bool isSuccess, string result, AssetBundleRequest request);
        public delegate void GetTextListCallback(bool isSuccess, List<string> result, List<AssetBundleRequest> requestList);

        /// <summary>
        /// The file path becomes the request's asset name. StartCoroutine runs the coroutine on
        /// this component, so its GameObject must be active. GetText returns at once, without
        /// waiting for the coroutine to finish.
        /// </summary>
        public void GetText(string filePath, GetTextCallback callback, System.Object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
            StreamingAssetRequest request = new StreamingAssetRequest(filePath, recomendedSource, sender);
            StartCoroutine(WaitForGetText(request, callback));
        }

        public delegate void GetTexture2DCallback(bool isSuccess, Texture2D image, AssetBundleRequest request);
        public delegate void GetTexture2DListCallback(bool isSuccess, List<Texture2D> image, List<AssetBundleRequest> requestList);

        /// <summary>
        /// Unlike the other loaders, this one also takes a TextureFormat, which defaults to ARGB32.
        /// </summary>
        public void GetImage(string filePath, GetTexture2DCallback callback, TextureFormat format = TextureFormat.ARGB32, System.Object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }


        public delegate void GetAudioClipCallback(bool isSuccess, Texture2D image, AssetBundleRequest request);
        public delegate void GetAudioClipListCallback(bool isSuccess, List<Texture2D> image, List<AssetBundleRequest> requestList);

        public void GetAudio(string filePath, GetAudioClipCallback callback, System.Object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetBytesList(List<string> filePath, GetBytesListCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetTextList(List<string> filePath, GetTextListCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetImageList(List<string> filePath, GetTexture2DListCallback callback, TextureFormat format = TextureFormat.ARGB32, System.Object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetAudioList(List<string> filePath, GetAudioClipListCallback callback, System.Object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        /// <summary>
        /// Each WaitFor coroutine yields null once, so it resumes on the next frame before it ends.
        /// </summary>
        public IEnumerator WaitForGetBytes(StreamingAssetRequest request, GetBytesCallback callback)
        {
            yield return null;
        }

        public IEnumerator WaitForGetText(StreamingAssetRequest request, GetTextCallback callback)
        {
            yield return null;
        }

        public IEnumerator WaitForGetImage(StreamingAssetRequest request, GetTexture2DCallback callback)
        {
            yield return null;
        }

        public IEnumerator WaitForGetAudio(StreamingAssetRequest request, GetAudioClipCallback callback)
        {
            yield return null;
        }


        /// <summary>
        /// Null before the first Awake, and replaced by any later Awake on another copy.
        /// </summary>
        public static StreamingAssetsStorage instance { get; private set; }

        void Awake()
        {
            instance = this;
        }
    }
}
