/*
 * Downloads one texture by URL and holds multicast success and failure callbacks that the image
 * manager attaches. ImageRequest starts the web request, and the reply either stores the texture
 * and passes it on or fires the failure callbacks. Unload destroys the texture and clears the
 * path, and a reply that arrives after that is not stored.
 */
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;
using System;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class ImageData
	{
		public string path;
		public Texture2D texture;
		public Action<Texture2D> callback;
		public Action failureCallback;

		public bool readable;

		public bool isDone;

		public void ImageRequest()
		{
			LoadWebAssetRequest<Texture2D> request = new LoadWebAssetRequest<Texture2D>();
			request.m_url = path;
			request.m_callback = ImageReceived;
			// The second argument is the inverse of readable.
			MyRoomWebServicesWrapper.instance.GetAsset<Texture2D>(request, !readable);
		}

		/// <summary>
		/// On failure isDone stays false and texture stays null; the failure callback lets the
		/// manager drop the entry, so a later request downloads the picture again.
		/// </summary>
		public void ImageReceived(bool isSuccess, Texture2D assetLoaded, LoadWebAssetRequest<Texture2D> assetLoadRequest)
        {
			if(isSuccess)
			{
				ImageSet(assetLoaded);
				isDone = true;
			}
			else
			{
				ImageFailed();
				Debug.LogError(" could not download image from " + assetLoadRequest.m_url);
			}
		}

		private void ImageFailed()
        {
			if (failureCallback != null)
			{
				failureCallback();
			}
		}

		private void ImageSet(Texture2D texture)
        {
			if(path == null || texture == null)
			{
				return;
			}
			// The texture is named after the URL's path part, without scheme, host or query; a
			// relative path makes new Uri throw.
			Uri uri = new Uri(path);
			texture.name = uri.AbsolutePath;
			this.texture = texture;
			if (callback != null)
			{
				callback(texture);
			}
		}

		public void Unload()
		{
			UnityEngine.Object.DestroyImmediate(texture);
			texture = null;
			callback = null;
			path = null;
			callback = null;
		}
	}
}
