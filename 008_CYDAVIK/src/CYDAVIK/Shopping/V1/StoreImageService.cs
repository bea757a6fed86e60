/*
 * Shares downloaded textures by full URL, with one ImageData per URL and a per-object reference
 * list. LoadTexture reuses an existing entry or creates, caches and requests a new one. On reuse
 * it queues callbacks while the entry loads, re-requests it after a failure, or calls back at once
 * with the finished texture. UnloadTexture drops a reference and removes the entry once no object
 * refers to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class StoreImageService : IStoreImageService
    {
        protected IStoreWebServicesProvider _webServicesProvider;

        /// <summary>
        /// Keyed by the full URL as passed to LoadTexture; UnloadTexture must use the same string
        /// to find the entry.
        /// </summary>
        public Dictionary<string, ImageData> CachedImages;

		public StoreImageService (IStoreWebServicesProvider webServicesProvider)
		{
			_webServicesProvider = webServicesProvider;
			Setup();
		}

		~StoreImageService ()
		{
			_webServicesProvider = null;
		}

        private void Setup()
        {
            CachedImages = new Dictionary<string, ImageData>();
        }

        public void CleanUp()
        {

        }

        public string GetFullPath(string relativePath)
        {
           // No separator is inserted, so relativePath must begin with its own slash;
           // StoreAudioService adds one instead.
           return  _webServicesProvider.GetDomainWithKey(_webServicesProvider.GetCdnContentRootUrl) + relativePath;
        }

        public void LoadTexture(string fullPath, UnityEngine.Object refObject, Action<Texture2D> successCallback, Action<string> failureCallback, bool markNonReadable = false)
        {
            if (CachedImages.ContainsKey(fullPath))
            {
                ImageData imageData = CachedImages[fullPath];
                imageData.ReferenceRegister(refObject);

                if (imageData.texture == null)
                {
                    imageData.callback += successCallback;
                    imageData.failureCallback += failureCallback;

                    // A failed entry stays cached with failed set; the next LoadTexture clears it
                    // and requests again, and the earlier waiting callbacks fire along with the
                    // new ones.
                    if (imageData.failed)
                    {
                        imageData.failed = false;
                        imageData.ImageRequest(_webServicesProvider);
                    }
                }
                else
                {
                    if(successCallback != null)
                    {
                        successCallback(imageData.texture);
                        return;
                    }
                }

            }
            else
            {
                ImageData imageData = new ImageData();
                imageData.path = fullPath;
                imageData.readable = !markNonReadable;
                imageData.callback += successCallback;
                imageData.failureCallback += failureCallback;

                imageData.ReferenceRegister(refObject);
                CachedImages.Add(fullPath, imageData);
                CachedImages[fullPath].ImageRequest(_webServicesProvider);
            }
        }

        public void UnloadTexture(string path, UnityEngine.Object refObject, Action<Texture2D> callback = null, Action<string> failureCallback = null)
        {
            if (CachedImages.ContainsKey(path))
            {
                ImageData imageData = CachedImages[path];
                imageData.ReferenceUnregister(refObject);

                // Callbacks are removed only while the load is pending; once the texture exists,
                // this caller's callbacks have either run already or were never added.
                if (imageData.texture == null)
                {
                    imageData.callback -= callback;
                    imageData.failureCallback -= failureCallback;
                }

                int count = imageData.ReferenceCount();
                if (count < 1)
                {
                    // At zero references the request is cancelled and the texture destroyed; with
                    // the entry removed, a later LoadTexture for the path downloads again.
                    _webServicesProvider.CancelAssetRequest(path);
                    imageData.Unload();
                    CachedImages.Remove(path);
                }
            }
        }

    }
}
