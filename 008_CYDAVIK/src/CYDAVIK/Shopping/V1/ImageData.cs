/*
 * Tracks one remotely loaded texture, the callbacks waiting for it and the objects using it.
 * ImageRequest asks the web service for the asset with ImageReceived as the completion. Success
 * goes through ImageSet, which names and stores the texture and then fires callback; failure sets
 * failed and hands path to failureCallback. refList lets an owner see when no user remains before
 * calling Unload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
	public class ImageData
	{
		public string path;
		public Texture2D texture;
        public event Action<Texture2D> callback;
		public Action<string> failureCallback;
        public bool readable;

		public bool isDone;
		public bool failed;

        public List<UnityEngine.Object> refList;

        public ImageData()
        {
            refList = new List<UnityEngine.Object>();
        }

        public int GetInvocationListCount()
        {
            return callback.GetInvocationList().Length;
        }

		public void ImageRequest(IWebServicesProviderWithCancel webService)
		{
			// The third argument is the negation of readable, which StoreImageService sets from
			// markNonReadable, so the caller's flag reaches GetAsset unchanged.
			webService.GetAsset<Texture2D>(path, ImageReceived, !readable);
		}

		public void ImageReceived(bool isSuccess, Texture2D assetLoaded, string url)
		{
			if(isSuccess){
				ImageSet(assetLoaded);
				isDone = true;
			}else{
				failed = true;
				ImageFailed();
			}
		}

		private void ImageFailed()
		{
			if (failureCallback != null)
				failureCallback(path);
		}

		private void ImageSet(Texture2D texture)
		{
			if (path == null || texture == null)
				return;

			Uri texture_uri = new Uri(path);
			// The name becomes the URL's path part without scheme, host or query, so path must be
			// an absolute URI or the Uri constructor throws.
			texture.name = texture_uri.AbsolutePath;
			this.texture = texture;
			if (callback != null){
                callback(texture);
            }
		}

        public void ReferenceRegister(UnityEngine.Object refObject)
        {
            if (!refList.Contains(refObject))
            {
                refList.Add(refObject);
            }
        }

        public void ReferenceUnregister(UnityEngine.Object refObject)
        {
            if (refList.Contains(refObject))
            {
                refList.Remove(refObject);
            }
        }

        public int ReferenceCount()
        {
            return refList.Count;
        }

		public void Unload()
		{
            if (refList != null)
                refList = null;
            UnityEngine.Object.DestroyImmediate(texture);
            texture = null;
            callback = null;
            path = null;
            callback = null;
		}
	}
}
