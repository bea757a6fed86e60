/*
 * Downloads an asset bundle for one sku and pulls from it a texture and a JSON texture config,
 * both stored under the sku's number. Request builds the address and hands Received to the web
 * service as its callback. Received passes a loaded bundle to AssetSet, which fills texture and
 * config and then calls callback. Every failure goes through Failed, which unloads everything
 * before calling callbackFail. A small reference list counts the objects registered as users of
 * the asset.
 */
using System;
using CYDAVIK.Shopping.V1.Interface;
using System.Collections.Generic;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace CYDAVIK.Shopping.V1
{
	public class AssetData : IAssetData
	{
		public long sku { get; set; }
		public IAssetManifest manifest { get; set; }
		public Action<IAssetData> callback { get; set; }
		public Action<IAssetData> callbackFail { get; set; }
		public Texture2D texture { get; set; }
		public ITextureConfig config { get; set; }
		/// <summary>
		/// Set by AssetSet and released and cleared by Unload.
		/// </summary>
		protected AssetBundle bundle;
		/// <summary>
		/// Objects registered as users of this asset; ReferenceRegister skips duplicates, so each
		/// object counts once in ReferenceCount.
		/// </summary>
		protected List<UnityEngine.Object> refList;
		protected bool isDone;

		public AssetData()
		{
			refList = new List<UnityEngine.Object>();
		}
		
		private void AssetSet(AssetBundle assetBundle)
		{
			bundle = assetBundle;
			if (bundle == null)
			{
				Debug.LogError(" bundle can not be null " + manifest.url);
			}

			// Both assets are looked up by the sku's decimal text, e.g. sku 1234 loads the assets
			// named "1234".
			texture = bundle.LoadAsset<Texture2D>(sku.ToString());
			if (texture == null)
			{
				Debug.LogError(" Could not load \"" + sku + "\" Texture2D from Asset Bundle " + manifest.url);
				Failed();
				return;
			}
			
			
			TextAsset textAsset = bundle.LoadAsset<TextAsset>(sku.ToString());
			if (textAsset == null)
			{
				Debug.LogError(" Could not load \"" + sku + "\" TextAsset from Asset Bundle " + manifest.url);
				Failed();
				return;
			}
			
			// Only the parsed config is kept, so the text asset is destroyed right after parsing.
			config = Newtonsoft.Json.JsonConvert.DeserializeObject<TextureConfig>(textAsset.text);
			GameObject.DestroyImmediate(textAsset, true);
			textAsset = null;
			
			texture.name = manifest.url;
			// Unload(false) frees the bundle but leaves the loaded texture alive for the success
			// callback.
			bundle.Unload(false);
			if (callback != null)
			{
				callback(this);
			}
		}
		
		public void Request(IWebServicesProviderWithCancel webService)
		{
			// The address is the keyed CDN domain followed by the manifest's relative url.
			string url = webService.GetDomainWithKey(webService.GetCdnContentRootUrl) + manifest.url;
			webService.GetAsset<AssetBundle>(url, Received);
		}
		
		public void Received(bool isSuccess, AssetBundle assetLoaded, string url)
		{
			if (isSuccess)
			{
				
				if (assetLoaded != null)
				{
					AssetSet(assetLoaded);
					isDone = true;
				}
				else
				{
					Debug.LogError(" null assetbundle from " + url);
					Failed();
				}

			}
			else
			{
				Debug.LogError(" could not download assetbundle from " + url);
				Failed();
			}
		}
		
		private void Failed()
		{
			// Unload runs before callbackFail, so the failure callback sees texture, config and
			// manifest already cleared.
			Unload();
			if (callbackFail != null)
			{
				callbackFail(this);
			}
		}
		
		public void Unload()
		{
			if (bundle != null)
			{
				// Unload(true) also destroys every object loaded from the bundle.
				bundle.Unload(true);
				bundle = null;
			}
			
			if (texture != null)
			{
				GameObject.DestroyImmediate(texture, true);
				texture = null;
			}

			if (config != null)
			{
				config = null;
			}

			if (manifest != null)
			{
				manifest = null;
			}

			if (refList != null)
			{
				refList = null;
			}

		}
		
		public void ReferenceRegister(UnityEngine.Object refObject)
		{
			if (refList.Contains(refObject) == false)
			{
				refList.Add(refObject);
			}
		}
		
		public void ReferenceUnregister(UnityEngine.Object refObject)
		{
			if (refList.Contains(refObject) == true)
			{
				refList.Remove(refObject);
			}
		}

		public int ReferenceCount()
		{
			return refList.Count;
		}
		
	}
}
