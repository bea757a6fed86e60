/*
 * Supplies icon textures by key, answering from an in-memory pool when it can and otherwise
 * downloading from the request's IconUri through the WebServicesWrapper singleton. The caller's
 * request object travels with the download under the "icon_request" parameter name. That is how
 * the completion handler knows whom to notify and under which key to cache. Requests for the same
 * uncached key made while a download is pending each start their own download. Destroying the
 * component clears the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.IOC.V1.WebServices;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public class IconManager : MonoBehaviour, IIconManager
    {
        [Inject]
        private IWebServicesProvider _webServices;

        /// <summary>
        /// Keyed by IconKey. Entries are added only after a successful download with a non-empty
        /// key and a non-null texture.
        /// </summary>
        private readonly Dictionary<string, Texture2D> _iconPool = new Dictionary<string, Texture2D>();

        public IconManager()
        {
        }

        public void GetIcon(IIconManagerRequest request)
        {
            Texture2D texture;
            // A hit completes the request synchronously, before GetIcon returns; a miss completes
            // it later from the download callback.
            if (_iconPool.TryGetValue(request.IconKey, out texture))
            {
                request.OnRequestComplete(true, texture);
                return;
            }

            LoadIconFromWeb(request);
        }

        public void ReleaseIcon(string key)
        {
            // A key that is not present is a no-op; a null key makes ContainsKey throw.
            if (_iconPool.ContainsKey(key))
            {
                _iconPool[key] = null;
            }
            _iconPool.Remove(key);
        }

        public void ReleaseIcons()
        {
            try
            {
                Debug.Log(LogColorExtensions.LC_GREEN(string.Format("IconManager.ReleaseIcons")));

                // Keys are copied first so the loop writes into the dictionary without enumerating
                // its live key collection. Only references are dropped; nothing here destroys the
                // textures.
                var keys = _iconPool.Keys.ToArray();
                for (var i = 0; i < keys.Length; ++i)
                {
                    _iconPool[keys[i]] = null;
                }

                _iconPool.Clear();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void LoadIconFromWeb(IIconManagerRequest request)
        {
            var loadRequest = new LoadWebAssetRequest<Texture2DReadable>
            {
                m_url = request.IconUri,
                m_callback = OnTextureReceived_Internal
            };

            Debug.Log(LogColorExtensions.LC_MAGENTA(string.Format("IconManager.LoadIconFromWeb - url: {0}", loadRequest.m_url)));

            // The completion handler reads index 0 of this array back under the same name.
            loadRequest.AddCallbackParams( "icon_request", new object[] { request } );
            WebServicesWrapper.instance.GetAsset<Texture2DReadable>(loadRequest);
        }

        private void OnTextureReceived_Internal(bool success, Texture2DReadable receivedTexture, LoadWebAssetRequest<Texture2DReadable> request)
        {
            if (success)
            {
                Debug.Log(LogColorExtensions.LC_GREEN("IconManager.OnTextureReceived - Success"));

                var iconRequestParam = request.GetParams( "icon_request" );
                // When the request can't be read back there is nobody to notify, so the method
                // returns without any callback.
                if (iconRequestParam == null)
                {
                    Debug.Log(LogColorExtensions.LC_RED("IconManager.OnTextureReceived_Internal() - Fail(): iconRequestParam is null"));
                    return;
                }

                var iconRequest = iconRequestParam[0] as IIconManagerRequest;
                if (iconRequest == null)
                {
                    Debug.Log(LogColorExtensions.LC_RED("IconManager.OnTextureReceived_Internal() - Fail(): iconRequest is null"));
                    return;
                }

                if ((object)receivedTexture == null)
                {
                    Debug.Log(LogColorExtensions.LC_RED("IconManager.OnTextureReceived_Internal() - Fail(): receivedTexture is null"));
                    iconRequest.OnRequestComplete(false, null);
                    return;
                }

                var texture = receivedTexture.texture;
                var key = iconRequest.IconKey;

                // A key fetched twice before the first fetch finished keeps the later texture. An
                // empty key or null texture is not cached, but the caller is still told it
                // succeeded.
                if (!string.IsNullOrEmpty(key) && null != texture)
                {
                    _iconPool[key] = texture;
                }
                iconRequest.OnRequestComplete(true, texture);
            }
            else
            {
                Debug.Log(LogColorExtensions.LC_RED("IconManager.OnTextureReceived - Fail"));

                var failedParam = request.GetParams( "icon_request" );
                // A failed download still tells the requester, but only if its request can be read
                // back.
                var failedRequest = failedParam != null ? failedParam[0] as IIconManagerRequest : null;
                if (failedRequest != null)
                {
                    failedRequest.OnRequestComplete(false, null);
                }
            }
        }

        void OnDestroy ()
        {
            ReleaseIcons();
        }
    }
}
