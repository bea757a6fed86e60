using System;
using System.Collections.Generic;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Caches textures by full path, shared among reference objects. An entry is unloaded only when
    /// its last reference unregisters.
    /// </summary>
    public class PetParkImageService : IPetParkImageService
    {
		protected IWebServicesProviderWithCancel _webServicesProvider;
		public Dictionary<string, ImageData> CachedImages;

		public PetParkImageService(IWebServicesProviderWithCancel webServicesProvider)
		{
			_webServicesProvider = webServicesProvider;
			Setup();
		}

		~PetParkImageService()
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
		
		//There May Be Future Need For This To Be Expanded To Allow For Handling of Both Content And Local Requests for imagery... 
		public void LoadContentTexture(string relativePath, UnityEngine.Object refObject, Action<Texture2D> successCallback, Action<string> failureCallback, bool markNonReadable = false)
        {
			string fullPath = _webServicesProvider.GetCdnContentRootUrl + relativePath;


			LoadTexture(fullPath, refObject, successCallback, failureCallback, markNonReadable);
		}

		public void LoadTexture(string fullPath, UnityEngine.Object refObject, Action<Texture2D> successCallback, Action<string> failureCallback, bool markNonReadable = false)
		{
			// For an entry still loading, callbacks are queued. A loaded one answers at once. An
			// entry whose load failed queues the callbacks and requests the texture again.
			if(CachedImages.ContainsKey(fullPath))
			{
				var image = CachedImages[fullPath];
				image.ReferenceRegister(refObject);
				//If the image is not ready, add the callbacks to the request.
				if(image.texture == null)
				{
					image.callback += successCallback;
					image.failureCallback += failureCallback;
					if(image.failed)
					{
						image.ImageRequest(_webServicesProvider);
					}
				}
				//Otherwise, invoke the callback of that, and return.
				else if(successCallback != null)
				{
					successCallback(image.texture);
					return;
				}
			}
			else
			{
				// The request starts only after the entry is in the cache, so a request that
				// completes at once still finds it.
				var newImage = new ImageData();
				newImage.path = fullPath;
				newImage.readable = !markNonReadable;
				newImage.callback += successCallback;
				newImage.failureCallback += failureCallback;
				newImage.ReferenceRegister(refObject);
				CachedImages.Add(fullPath, newImage);
				CachedImages[fullPath].ImageRequest(_webServicesProvider);
			}
		}

		public void UnloadTexture(string path, UnityEngine.Object refObject, Action<Texture2D> callback = null, Action<string> failureCallback = null)
		{
			if(CachedImages.ContainsKey(path))
			{
				ImageData data = CachedImages[path];
				data.ReferenceUnregister(refObject);

				// Callbacks are only detached while the load is pending, since after success
				// nothing fires them again.
				if(data.texture == null)
				{
					data.callback -= callback;
					data.failureCallback -= failureCallback;
				}

				int refCount = data.ReferenceCount();
				// With no references left, the pending request is cancelled and the texture
				// destroyed. Any other holder of that Texture2D loses it.
				if(refCount < 1)
				{
					_webServicesProvider.CancelAssetRequest(path);
					data.Unload();
					CachedImages.Remove(path);
				}
			}
		}		
	}
	
	public class ImageData
	{
		public string path;
		public Texture2D texture;

		public List<UnityEngine.Object> refList;

		public Action<string> failureCallback;
		public bool readable;
		public bool isDone;
		public bool failed;
		private IWebServicesProviderWithCancel _webServicesProvider;

		public event Action<Texture2D> callback;

        public ImageData()
        {
            refList = new List<UnityEngine.Object>();
        }

		/// <summary>
		/// Throws if no callback is subscribed, because the event field is then null.
		/// </summary>
		public int GetInvocationListCount(){
			return callback.GetInvocationList().Length;
		}
		
		public void ImageRequest(IWebServicesProviderWithCancel webService)
		{
			_webServicesProvider = webService;
			retryCount = 0;
			failed = false;
			webService.GetAsset<Texture2D>(path, ImageReceived, !readable);
		}

		/// <summary>
		/// One fallback attempt: a CDN failure retries once from local Resources, and a second
		/// failure reports failure.
		/// </summary>
		private int retryCount = 0;
		public void ImageReceived(bool isSuccess, Texture2D assetLoaded, string url)
		{
			if(isSuccess)
			{
				ImageSet(assetLoaded);
				isDone = true;
				_webServicesProvider = null;
			}
			else
			{
				//If an asset fails to load from the cdn, retry the same asset from our local resources
				if(retryCount < 1)
				{
					retryCount++;
					var cdnContentRootUrl = _webServicesProvider.GetCdnContentRootUrl;
					// The CDN root is stripped so the remaining relative path resolves inside
					// Resources.
					if(url.Contains(cdnContentRootUrl))
					{
						//we know that this asset should've been sourced from the CDN, so we'll try again 
						//with the local resources folder
						url = url.Replace(cdnContentRootUrl, string.Empty);
					}

					_webServicesProvider.GetResourcesAsset<Texture2D>(url, ImageReceived, !readable);
				}
				else
				{
					ImageFailed();
				}

			}
		}

		private void ImageFailed()
		{
			failed = true;
			var failedCallbacks = failureCallback;
			failureCallback = null;
			callback = null;
			if(failedCallbacks != null)
			{
				failedCallbacks(path);
			}
		}

		private void ImageSet(Texture2D texture)
		{
			// A success with a null texture, or one arriving after Unload cleared the path, is
			// dropped silently.
			if(path == null || texture == null)
			{
				return;
			}

			// The texture is named after its full path.
			texture.name = path;
			this.texture = texture;

			if(callback != null)
			{
				callback(texture);
			}
		}
		
		public void ReferenceRegister(UnityEngine.Object refObject)
		{
			// Each object counts once no matter how often it registers.
			if(!refList.Contains(refObject))
			{
				refList.Add(refObject);
			}
		}
		
		public void ReferenceUnregister(UnityEngine.Object refObject)
		{
			if(refList.Contains(refObject))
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
			// refList is nulled, so the entry must not be used again once unloaded.
			if(refList != null)
			{
				refList = null;
			}

			UnityEngine.Object.DestroyImmediate(texture);
			texture = null;
			callback = null;
			path = null;
			callback = null;
		}
	}
}
