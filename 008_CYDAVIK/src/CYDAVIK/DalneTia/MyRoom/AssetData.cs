/*
 * One texture-bundle download and its results. Request joins the CDN root to the manifest Url and
 * hands the fetch to MyRoomWebServicesWrapper, with Received as the callback. On a non-null
 * bundle, AssetSet loads a Texture2D and a TextAsset, both named by the sku, and deserializes the
 * text into config. It then releases the bundle's file data and invokes callback. Every failure
 * path runs Failed, which empties the entry with Unload before invoking callbackFail. Owners track
 * users through refList, and AssetManager relies on the register and count methods to decide when
 * a temporary entry can go.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Texture;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class AssetData
    {
        /// <summary>
        /// The sku is also the asset name inside the bundle. For example, sku 4521 means the
        /// texture and text asset are both loaded as "4521".
        /// </summary>
        public long sku;
        public BundleManifest bundleManifest;

        /// <summary>
        /// Both callbacks are multicast delegates. AssetManager chains extra listeners onto them
        /// while the download is still in flight.
        /// </summary>
        public Action<AssetData> callback;
        public Action<AssetData> callbackFail;
        /// <summary>
        /// Received sets this once AssetSet has run on a non-null bundle. AssetManager's code tests
        /// texture instead of this flag.
        /// </summary>
        public bool isDone;

        public AssetBundle bundle;
        public Texture2D texture;
        public TextureConfig config;

        /// <summary>
        /// These are the distinct objects currently using the entry. Unload sets this list to null.
        /// </summary>
        public List<UnityEngine.Object> refList;

        public AssetData()
        {
            refList = new List<UnityEngine.Object>();
        }


        void AssetSet(AssetBundle assetBundle)
        {
            bundle = assetBundle;

            if (bundle == null)
            {
                Debug.LogError(" bundle can not be null " + bundleManifest.Url);
            }

            // If the texture is missing, the load stops here through Failed, and config is never
            // loaded.
            texture = bundle.LoadAsset<Texture2D>(sku.ToString());
            if (texture == null)
            {
                Debug.LogError(" Could not load \"" + sku + "\" Texture2D from Asset Bundle " + bundleManifest.Url);
                Failed();
                return;
            }

            var textAsset = bundle.LoadAsset<TextAsset>(sku.ToString());
            if (textAsset == null)
            {
                Debug.LogError(" Could not load \"" + sku + "\" TextAsset from Asset Bundle " + bundleManifest.Url);
                Failed();
                return;
            }
            // After deserialization, config keeps its own copy of the values, so the TextAsset is
            // no longer needed.
            config = JsonConvert.DeserializeObject<TextureConfig>(textAsset.text);

            // The true argument allows DestroyImmediate to destroy an asset that came from a
            // bundle.
            UnityEngine.Object.DestroyImmediate(textAsset, true);
            textAsset = null;

            // Renaming the texture to the manifest Url means the loaded texture carries its source
            // path.
            texture.name = bundleManifest.Url;

            // Passing false frees the bundle's file data but keeps the already loaded texture
            // alive. The bundle field still refers to the unloaded bundle.
            bundle.Unload(false);

            // The success callback runs last, so listeners always see texture and config already
            // set.
            if (callback != null)
            {
                callback(this);
            }
        }

        public void Request()
        {
            // The root and the Url are joined by plain concatenation, with no separator added.
            string cdnRootUrl = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
            string textureCdnURL = cdnRootUrl + bundleManifest.Url;

            var request = new LoadWebAssetRequest<AssetBundle>();
            request.m_url = textureCdnURL;
            request.m_callback = Received;
            MyRoomWebServicesWrapper.instance.GetAsset(request, false);
        }

        /// <summary>
        /// There are three outcomes: a successful non-null bundle goes to AssetSet, a successful
        /// but null bundle fails, and an unsuccessful download fails.
        /// </summary>
        public void Received(bool isSuccess, AssetBundle assetLoaded, LoadWebAssetRequest<AssetBundle> assetLoadRequest)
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
                    Debug.LogError(" null assetbundle from " + assetLoadRequest.m_url);
                    Failed();
                }
            }
            else
            {
                Debug.LogError(" could not download assetbundle from " + assetLoadRequest.m_url);
                Failed();
            }
        }


        /// <summary>
        /// Unload runs before the fail listeners, so they receive an entry whose texture and
        /// manifest are already null. AssetManager.AssetLoadFail therefore matches the entry by
        /// reference.
        /// </summary>
        void Failed()
        {
            Unload();

            if (callbackFail != null) { callbackFail(this); }
        }

        /// <summary>
        /// Unlike AssetSet, Unload(true) also destroys objects loaded from the bundle, and the
        /// texture is destroyed explicitly as well. Afterwards the manifest and the reference list
        /// are null too.
        /// </summary>
        public void Unload()
        {
            if (bundle != null)
            {
                bundle.Unload(true);
                bundle = null;
            }
            if (texture != null)
            {
                UnityEngine.Object.DestroyImmediate(texture, true);
                texture = null;
            }
            if (config != null)
            {
                config = null;
            }
            if (bundleManifest != null)
            {
                bundleManifest = null;
            }

            if (refList != null)
            {
                refList = null;
            }
        }

        /// <summary>
        /// An object that is already in the list is not added again, so it counts once however many
        /// times it registers.
        /// </summary>
        public void ReferenceRegister(UnityEngine.Object refObject)
        {
            if (!refList.Contains(refObject))
            {
                Debug.Log("ReferenceRegister " + bundleManifest.Url + Time.time);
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

        /// <summary>
        /// This is the number of distinct registered objects. UnloadTemp drops the entry when it
        /// falls below 1.
        /// </summary>
        public int ReferenceCount()
        {
            return refList.Count;
        }
    }
}
