/*
 * Caches downloaded assets by manifest url in three ordered tables. preload is filled by
 * PreloadAdd and requested together by Preload; assets is kept most-recently-used first and
 * trimmed to m_max_load; tempAssets lives on per-object reference counts. A request for an entry
 * still loading joins its delegate chains instead of starting another download. New entries get
 * AssetLoadDone and AssetLoadFail at the head of their chains, so cancels can tell when no caller
 * is left and failures drop their entries. The constructor runs Setup to create the tables; Unload
 * empties and nulls them, and nothing here recreates them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class StoreAssetService : IStoreAssetService
    {
        protected IClothingWebServicesProvider _webServicesProvider;

        /// <summary>
        /// Preload entries keyed by url, newest first; nothing is requested until Preload runs.
        /// </summary>
        private OrderedDictionary preload;
        /// <summary>
        /// Preload entries whose request failed; PreloadIsDone counts them as finished so a failure
        /// cannot hold back the preload callback.
        /// </summary>
        private HashSet<IAssetData> preloadFailed = new HashSet<IAssetData>();
        private Action preloadCallback;
        /// <summary>
        /// Most recently used first: AssetLoad inserts and AssetUsed moves entries to index 0, so
        /// AssetTrim removes from the end.
        /// </summary>
        public OrderedDictionary assets;
        /// <summary>
        /// Entries held only while some registered object refers to them; UnloadTemp drops an entry
        /// once its reference count reaches zero.
        /// </summary>
        public OrderedDictionary tempAssets;

        /// <summary>
        /// AssetTrim cuts assets back to this many before each new insert, so the table peaks at
        /// 101: with 101 entries, a new url removes index 100 and then inserts at 0.
        /// </summary>
        private int m_max_load = 100;

        public StoreAssetService (IClothingWebServicesProvider webServicesProvider)
        {
            _webServicesProvider = webServicesProvider;
            Setup();
        }

        ~StoreAssetService ()
        {
           
        }

        public void LoadTemp(long sku, UnityEngine.Object refObject, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null)
        {
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            // A url already held by preload or assets is served through Load, and refObject is not
            // recorded, so UnloadTemp for that url finds no temp entry to release.
            if (preload.Contains(asset_url) || assets.Contains(asset_url))
            {
                 Load(sku, manifest, callback, callback_fail);
                 return;
            }
            if (tempAssets.Contains(asset_url))
            {
                IAssetData assetData = (IAssetData) tempAssets[asset_url]; 
                assetData.ReferenceRegister(refObject);

                // A null texture means the request is still in flight, so the callbacks join the
                // entry's chains and run when it completes; a finished entry calls back at once,
                // and a null callback does nothing.
                if (assetData.texture == null)
                {
                    assetData.callback += callback;
                    assetData.callbackFail += callback_fail;
                }
                else
                {
                    if (callback != null)
                    {
                        callback(assetData);
                        return;
                    }
                }

            }
            else
            {
                Debug.Log("AssetManager Does't Exists Temp = " + asset_url + " " + Time.time);
                // Only the failure chain gets AssetLoadFail at its head, which removes the entry
                // from tempAssets on failure; the success chain is the caller's callback alone.
                Action<IAssetData> callee_fail = AssetLoadFail;
                callee_fail += callback_fail;
                IAssetData assetData = AssetDataLoad(sku, manifest, callback, callee_fail);
                assetData.ReferenceRegister(refObject);
                tempAssets.Add(asset_url, assetData);
            }
        }

        /// <summary>
        /// Releases refObject's hold; at zero references the entry is unloaded and removed, so the
        /// next LoadTemp for the url starts a new download.
        /// </summary>
        public void UnloadTemp(long sku, UnityEngine.Object refObject, IAssetManifest manifest)
        {
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            if (tempAssets.Contains(asset_url))
            {
                IAssetData assetData = (IAssetData) tempAssets[asset_url]; 
                assetData.ReferenceUnregister(refObject);

                int count = assetData.ReferenceCount();
                if (count < 1)
                {
                    assetData.Unload();
                    tempAssets.Remove(asset_url);
                }
            }
        }

        public void Load(long sku, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null)
        {
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            // A preloaded entry is passed to callback right away whether or not its texture has
            // arrived, and callback_fail is never used on this path.
            if (preload.Contains(asset_url))
            {
                Debug.Log("AssetManager Loading via Preload = " + asset_url + " " + Time.time);
                IAssetData assetData = (IAssetData) preload [asset_url];
                if (callback != null)
                {
                    callback(assetData);
                }
                return;
            }

            AssetLoad(sku, manifest, callback, callback_fail);

        }

        /// <summary>
        /// Looks only in assets, so urls held just by preload or tempAssets report false; an entry
        /// still loading counts as existing.
        /// </summary>
        public bool Exists (IAssetManifest manifest)
        {
            if(manifest == null){
                return false;
            }

            string asset_url = manifest.url; 
            bool ret = false;
            if (assets.Contains (asset_url)) 
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Reads the assets entry without moving it to the front, unlike AssetLoad; a missing url
        /// logs an error and returns null.
        /// </summary>
        public IAssetData AssetGet (IAssetManifest manifest)
        {
            if(manifest == null){
                return null;
            }

            string asset_url = manifest.url; 
            IAssetData ret = null;
            if (assets.Contains (asset_url)) {
                ret = (IAssetData)assets[asset_url];
            } else {
                Debug.LogError (" no asset in asset cache for " + asset_url);
            }
            return ret;
        }

        /// <summary>
        /// Takes one caller's callbacks off an entry that is still loading; an entry that already
        /// has its texture is left alone.
        /// </summary>
        public void AssetLoadCancel(IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null)
        {
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            if (assets.Contains(asset_url))
            {
                IAssetData assetData= assets[asset_url] as IAssetData;
                if(assetData.texture == null){
                    assetData.callback -= callback;
                    assetData.callbackFail -= callback_fail;
                    // The chain equals AssetLoadDone alone only after every caller has removed its
                    // callbacks; only then is the request cancelled and the entry dropped.
                    if(assetData.callback == (Action<IAssetData>) AssetLoadDone){
                        assetData.callback -= AssetLoadDone;
                        assetData.callbackFail -= AssetLoadFail;
                        _webServicesProvider.CancelAssetRequest(asset_url);
                        assets.Remove(asset_url);
                    }
                }
            }
        }

        // _______________________________________________________ AssetLoad
        public void AssetLoad(long sku, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null)
        {
            if(manifest == null){
                return;
            }

            // Three cases: a pending entry gets the callbacks chained on; a finished entry moves
            // to the front and calls back at once, or does nothing if callback is null; an unknown
            // url trims the table and starts a new request.
            string asset_url = manifest.url; 
            if (assets.Contains(asset_url))
            {
                IAssetData assetData = assets[asset_url] as IAssetData;
                if(assetData.texture == null)
                {
                    assetData.callback += callback;
                    assetData.callbackFail += callback_fail;
                }
                else
                {
                    if (callback != null)
                    {
                        AssetUsed(manifest);
                        callback(assetData);
                        return;
                    }
                }
            }
            else
            {
                AssetTrim();

                // AssetLoadDone does nothing itself; it heads the chain only so AssetLoadCancel
                // has a value to compare against, while AssetLoadFail heads the failure chain and
                // removes the entry if the request fails.
                Action<IAssetData> callee = AssetLoadDone;
                callee += callback;
                Action<IAssetData> callee_fail = AssetLoadFail;
                callee_fail += callback_fail;
                IAssetData assetData = AssetDataLoad(sku, manifest, callee, callee_fail);
                assets.Insert(0, asset_url, assetData);
            }
        }

        /// <summary>
        /// Builds an entry and starts its request before returning; it adds the entry to no table,
        /// so each caller stores it itself.
        /// </summary>
        public IAssetData AssetDataLoad(long sku, IAssetManifest manifest, Action<IAssetData> callback = null, Action<IAssetData> callback_fail = null)
        {
            if(manifest == null){
                return null;
            }

            IAssetData ret = new AssetData();
            ret.sku = sku;
            ret.manifest = manifest;
            ret.callback = callback;
            ret.callbackFail = callback_fail;
            ret.Request(_webServicesProvider);

            return ret;
        }

        protected void AssetLoadDone(IAssetData assetData)
        {
            
        }
        protected void AssetLoadFail(IAssetData assetData)
        {
            Debug.Log("AssetLoadFail " + assetData.sku + " " + Time.time);
            // A failed entry has already cleared its manifest, so it is found by value and dropped;
            // the next request for its url downloads it again.
            foreach (var table in new[] { assets, tempAssets })
            {
                // Entries are matched by reference, and only the first match in each table is
                // removed; the null test covers tables that Unload has already cleared.
                for (int i = 0; table != null && i < table.Count; i++)
                {
                    if (table[i] == assetData) { table.RemoveAt(i); break; }
                }
            }
        }

        /// <summary>
        /// Moves an entry to the front by removing and reinserting it; for order [A, B, C], using C
        /// gives [C, A, B]. The url must already be in assets.
        /// </summary>
        protected void AssetUsed(IAssetManifest manifest)
        {
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            IAssetData assetData = (IAssetData) assets[asset_url];
            assets.Remove(asset_url);
            assets.Insert(0, asset_url, assetData);
        }

        /// <summary>
        /// Removes from the end, the least recently used, down to m_max_load entries: with 103,
        /// indexes 102, 101 and 100 are unloaded and removed, leaving 100. Entries still loading
        /// can be trimmed too.
        /// </summary>
        protected void AssetTrim()
        {
            int count = assets.Count;
            if (count > m_max_load)
            {
                for (int i = count - 1; i >= m_max_load; i--)
                {
                    IAssetData assetData = (IAssetData) assets [i];
                    assetData.Unload ();
                    assets.RemoveAt (i);
                }
            }
        }

        //=====================================

        public void Preload(Action preload_callback)
        {
            // The callback is stored before any request starts, so completions arriving during the
            // loop already find it. Each call requests every entry again, including ones already
            // loaded.
            preloadCallback = preload_callback;
            int count = preload.Count;
            for (int i = 0; i < count; i ++)
            {
                IAssetData assetData = (IAssetData) preload[i];
                assetData.Request(_webServicesProvider);
            }
            // An empty table produces no completions, so the check has to run here or the callback
            // would never fire.
            if (count == 0)
            {
                PreloadCheck();
            }
        }

        public void PreloadCheck()
        {
            // The callback fires on the completion or failure that leaves no item waiting for its
            // texture. With no entries it fires at once.
            if (PreloadIsDone())
            {
                PreloadDone();
            }
        }

        /// <summary>
        /// Only registers the entry, with PreloadReturn and PreloadFail as its callbacks; a url
        /// already present keeps its first entry and sku.
        /// </summary>
        public void PreloadAdd(long sku, IAssetManifest manifest)
        {
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            if (!preload.Contains (asset_url)) 
            {
                IAssetData assetData = new AssetData();
                assetData.sku = sku;
                assetData.manifest = manifest;
                assetData.callback = PreloadReturn;
                assetData.callbackFail = PreloadFail;
                preload.Insert (0, asset_url, assetData);
            }
        }

        protected void PreloadReturn(IAssetData assetData)
        {
            PreloadCheck();
        }

        protected void PreloadFail(IAssetData assetData)
        {
            Debug.Log("PreloadFail - " + assetData.sku + " " + Time.time);
            preloadFailed.Add(assetData);
            PreloadCheck();
        }

        /// <summary>
        /// True when every entry has a texture or is in preloadFailed, and an empty table counts as
        /// done. With A loaded, B failed and C pending, the result stays false until C succeeds or
        /// fails.
        /// </summary>
        protected bool PreloadIsDone()
        {
            bool ret = true;
            int count = preload.Count;
            for (int i = 0; i < count; i ++)
            {
                IAssetData assetData = (IAssetData) preload[i];
                if (assetData.texture == null && !preloadFailed.Contains(assetData))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        protected void PreloadDone()
        {
            preloadCallback();
        }

        public bool PreloadExists(string path)
        {
            bool ret = false; 
            if (preload.Contains (path)) {
                ret = true;
            }
            return ret;
        }

        public IAssetData PreloadGet(string path)
        {
            IAssetData ret = null;
            if(preload.Contains(path)){
                ret = (IAssetData) preload[path];
            }else{
                Debug.LogError (" no image in preload cache for " + path);
            }
            return ret;
        }

        //===============================

        protected void Setup()
        {
            preload = new OrderedDictionary ();
            assets = new OrderedDictionary ();
            tempAssets = new OrderedDictionary ();
        }

        public void CleanUp()
        {
            Unload ();
        }

        /// <summary>
        /// Unlike UnloadTemp, only drops refObject's reference and never unloads or removes the
        /// entry, even at zero references.
        /// </summary>
        public void UnloadTempAsset (long sku, UnityEngine.Object refObject, IAssetManifest manifest)
        {   
            if(manifest == null){
                return;
            }

            string asset_url = manifest.url; 
            if (tempAssets.Contains (asset_url)) 
            {
                IAssetData assetData = (IAssetData)tempAssets [asset_url];
                assetData.ReferenceUnregister (refObject);
            }
        }

        /// <summary>
        /// Walks each table from the end so RemoveAt does not shift entries not yet visited,
        /// unloading each one, then nulls the table; preloadCallback is cleared together with
        /// preload.
        /// </summary>
        public void Unload()
        {
            if(preload != null){
                int preload_count = preload.Count;
                for (int i = preload_count - 1; i >= 0; i --)
                {
                    IAssetData assetData = (IAssetData) preload[i];
                    assetData.Unload();
                    preload.RemoveAt(i);
                }
                preload = null;
                preloadCallback = null;
            }

            if(assets != null){
                int assets_count = assets.Count;
                for (int i = assets_count - 1; i >= 0; i --)
                {
                    IAssetData assetData = (IAssetData) assets[i];
                    assetData.Unload();
                    assets.RemoveAt(i);
                }
                assets = null;
            }

            if(tempAssets != null){
                int tempAssets_count = tempAssets.Count;
                for (int i = tempAssets_count - 1; i >= 0; i --)
                {
                    IAssetData assetData = (IAssetData) tempAssets[i];
                    assetData.Unload();
                    tempAssets.RemoveAt(i);
                }
                tempAssets = null;
            }
        }


    }
}
