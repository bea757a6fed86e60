/*
 * Downloads textures from the CDN content root. GetTexture prefixes the relative URL with the root
 * domain and routes the response through OnTextureReceived. The caller's callback is stored on the
 * request as a callback parameter and taken back out when the response arrives. This lets one
 * private handler serve any number of callers.
 */
using System;
using CYDAVIK.Avatar.V1.Interface;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.Store.Interface;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
	public class ClothingWebServicesProvider : StoreWebServicesProvider, IClothingWebServicesProvider
	{
		public void GetTexture(string url, Action<bool, Texture2D, string> callback)
		{
			LoadWebAssetRequest<Texture2DReadable> request = new LoadWebAssetRequest<Texture2DReadable>();
			// The url argument is relative, so root R and path a/b.png are requested as Ra/b.png
			// with no separator added.
			var serverRoot = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
			string fullUrl = serverRoot + url;
			request.m_url = fullUrl;
			request.m_callback = OnTextureReceived;
			// m_callback always points at OnTextureReceived, so the caller's delegate travels in
			// the request's parameters under this key.
			request.AddCallbackParams("textureCallback", new object[] {callback});
			WebServicesWrapper.instance.GetAsset(request);
		}

		private void OnTextureReceived(bool success, Texture2DReadable receivedTexture, LoadWebAssetRequest<Texture2DReadable> request)
		{
			// The cast must match the delegate type stored in GetTexture.
			var callback = (Action<bool, Texture2D, string>)request.GetParams("textureCallback")[0];
			if (success)
			{
				// On success the caller receives the texture held by the readable wrapper, plus
				// the full URL that was requested.
				callback(success, receivedTexture.texture, request.m_url);
			}
			else
			{
				// On failure the caller's callback is invoked with no texture.
				Debug.LogErrorFormat("There was an error downloading the Avatar Texture: {0}.", request.m_url);
				callback(false, null, request.m_url);
			}
		}
	}
}
