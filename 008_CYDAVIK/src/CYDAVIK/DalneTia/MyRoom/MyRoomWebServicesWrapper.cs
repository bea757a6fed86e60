/*
 * Downloads web assets with BestHTTP and turns the bytes into Unity objects for a callback the
 * caller supplies. The first instance to Start becomes the static instance, and later ones destroy
 * themselves. GetAsset starts a FetchAsset coroutine, which records the request by URL in
 * RequestsInProgress, waits for it, converts the response through GetAssetData and calls back.
 * CancelRequest and Cleanup abort requests and drop them from that dictionary, and FetchAsset
 * checks the dictionary after sending, so dropped requests get no callback. Cleanup runs on
 * destroy and on any NavigationEventRequestedSC, so navigation clears the instance and aborts
 * every request still in the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using BestHTTP;
using UnityEngine;
using UnityEngine.Networking;

namespace CYDAVIK.DalneTia.MyRoom
{
     public class MyRoomWebServicesWrapper : MonoBehaviour
    {
        private delegate void ReferenceAction ( ref System.Object obj, DownloadHandler downloadHandler, LoadWebAssetRequest<UnityEngine.Object> request );

        /// <summary>
        /// Set by the first Start and cleared by Cleanup, so it stays null after navigation until
        /// another instance's Start runs.
        /// </summary>
        public static MyRoomWebServicesWrapper instance = null;

        /// <summary>
        /// Keyed by request URL; holds requests that have been sent and not yet finished, cancelled
        /// or cleaned up.
        /// </summary>
        private Dictionary<string, HTTPRequest> RequestsInProgress;

        public void Start ()
        {
            if ( instance == null )
            {
                instance = this;
                Setup();
            }
            else
            {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy ( this );
            }
        }

        public void OnDestroy ()
        {
            Cleanup();
        }

        private void Setup ()
        {
            RequestsInProgress = new Dictionary<string, HTTPRequest>();
            // A navigation request ends this wrapper's work through HandleSC.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>( HandleSC );
        }

        public void GetAsset<T> ( LoadWebAssetRequest<T> request, bool markNonReadable = false ) where T : UnityEngine.Object
        {
            HTTPRequest wwwReq = new HTTPRequest ( new Uri( request.m_url ) );
            // With the cache disabled, each call fetches from the server.
            wwwReq.DisableCache = true;

            StartCoroutine ( FetchAsset ( request, wwwReq, markNonReadable ) );
        }

        IEnumerator FetchAsset<T> ( LoadWebAssetRequest<T> request, HTTPRequest wwwReq, bool markNonReadable = false ) where T : UnityEngine.Object
        {
            // Dictionary.Add fails on a key already present, so a second request for a URL that is
            // still in flight fails here.
            RequestsInProgress.Add ( request.m_url, wwwReq );
            yield return wwwReq.Send();

            // A missing key, or one a later request for the same URL now holds, means this request
            // was cancelled or cleaned up while in flight; no callback is made then.
            if (RequestsInProgress.ContainsKey(request.m_url) && RequestsInProgress[request.m_url] == wwwReq)
            {
                if ( wwwReq.State.Equals ( HTTPRequestStates.Finished ) )
                {
                    if ( request.m_callback != null )
                    {
                        request.m_callback ( true, GetAssetData ( wwwReq, request, markNonReadable ), request );
                    }
                }
                else if ( request.m_callback != null)
                {
                    // Any other end state, such as an error, abort or timeout, reports false with
                    // a null asset.
                    request.m_callback ( false, null, request );
                }

                // Removal and Dispose happen only on this path; a cancelled request has already
                // been removed by whoever aborted it.
                RequestsInProgress.Remove(request.m_url);
                wwwReq.Dispose();
            }
        }

        private T GetAssetData<T> ( HTTPRequest wwwReq, LoadWebAssetRequest<T> request, bool markNonReadable ) where T : UnityEngine.Object
        {
            // The branch is picked by exact type equality, so a subclass of one of these types
            // falls through to the final branch.
            Type tipe = typeof ( T );
            System.Object output = null;

            HTTPResponse resp = wwwReq.Response;

            if (resp != null)
            {

                if (typeof(AudioClip) == tipe)
                {
                    float[] clipData = ConvertByteToFloat(resp.Data);
                    // Builds a mono clip at 44100 samples per second, not streamed, with one
                    // sample per float; for example, 8,820 floats make a 0.2 second clip.
                    output = AudioClip.Create(request.m_url, clipData.Length, 1, 44100, false);
                    ((AudioClip) output).SetData(clipData, 0);

                }
                else if (typeof(Texture2D) == tipe)
                {
                    // The 0 by 0 size is replaced, because LoadImage resizes the texture to the
                    // decoded image; a markNonReadable of true drops the CPU-side copy after
                    // upload.
                    Texture2D tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                    tex.LoadImage(resp.Data, markNonReadable);
                    output = tex;
                }
                else if (typeof(Sprite) == tipe)
                {
                    if (request != null)
                    {
                        Texture2D tex = wwwReq.Response.DataAsTexture2D;
                        // The sprite spans the whole texture and uses the pivot from the request.
                        output = Sprite.Create(tex, new Rect(0,0,tex.width, tex.height), request.m_pivot);
                    }
                }
                else if (typeof(AssetBundle) == tipe)
                {
                    output = AssetBundle.LoadFromMemory(wwwReq.Response.Data);
                }
                else
                {
                    output = wwwReq.Response.DataAsText;
                }
            }
            

            // The as cast yields null rather than throwing when the built object is not a T, and
            // output stays null when there is no response.
            return output as T;
        }

        /// <summary>
        /// id is the request URL, the dictionary key; removing the entry makes the FetchAsset
        /// coroutine skip its callback.
        /// </summary>
        public static void CancelRequest(string id)
        {
            if (instance != null && instance.RequestsInProgress.ContainsKey(id))
            {
                instance.RequestsInProgress[id].Abort();
                instance.RequestsInProgress.Remove(id);
            }
        }

        public void HandleSC(NavigationEventRequestedSC sc)
        {
            Cleanup();
        }

        private void Cleanup ()
        {
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>( HandleSC );

            if ( instance == this )
            {
                instance = null;
            }

            // Stopping the coroutines before aborting means no FetchAsset resumes to report the
            // aborts below.
            StopAllCoroutines();

            foreach ( var KeyPair in RequestsInProgress )
            {
                KeyPair.Value.Abort();
            }

            RequestsInProgress.Clear();
        }

        float[] ConvertByteToFloat(byte[] array)
        {
            // Each group of four bytes becomes one float, and 1 to 3 trailing bytes are dropped;
            // for example, 10 bytes give 2 floats.
            float[] floatArr = new float[array.Length / 4];
            for (int i = 0; i < floatArr.Length; i++)
            {
                // The bytes are read as big-endian; on little-endian machines each group is
                // reversed in place, so the caller's array is changed.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(array, i * 4, 4);
                floatArr[i] = BitConverter.ToSingle(array, i * 4);
            }
            return floatArr;
        }
    }
}
