/*
 * Caches AssetData downloads keyed by their manifest Url in three ordered tables. The preload
 * table is filled by PreloadAdd and fetched together by Preload. The assets table holds dynamic
 * loads, most recently used first, trimmed near m_max_load. The tempAssets table holds entries
 * that live while objects are registered on them. A caller that arrives while a download is in
 * flight has its callbacks chained onto the entry's delegates. If the texture is already there,
 * its callback runs at once. Unload empties every table and sets each to null, and only the
 * constructor creates them again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CYDAVIK.DalneTia.Texture;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class AssetManager
    {
        /// <summary>
        /// Preload entries are keyed by Url, and PreloadAdd puts each new entry at index 0.
        /// </summary>
        OrderedDictionary preload;
        /// <summary>
        /// This holds preload entries whose download failed. PreloadIsDone treats them as finished,
        /// so the wait cannot hang on a failure.
        /// </summary>
        HashSet<AssetData> preloadFailed = new HashSet<AssetData>();
        Action preloadCallback;

        /// <summary>
        /// Index 0 is the most recently added or used entry. AssetTrim removes entries from the
        /// end.
        /// </summary>
        public OrderedDictionary assets;
        public OrderedDictionary tempAssets;

        /// <summary>
        /// AssetTrim runs before each insert. With 100 entries it removes nothing, so the insert
        /// brings the table to 101. The next new load trims back to 100 and then inserts again.
        /// </summary>
        int m_max_load = 100;

        public AssetManager()
        {
            Setup();
        }

        // Dealing with decoration textures
        public void LoadTemp(long sku, UnityEngine.Object refObject, BundleManifest bundleManifest, Action<AssetData> callback = null, Action<AssetData> callback_fail = null)
        {
            // A null manifest returns without invoking either callback.
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;

            // A path already held by preload or assets is served through Load. In that case
            // refObject is not registered, and UnloadTemp will not find the entry.
            if (preload.Contains(path) || assets.Contains(path))
            {
                Load(sku, bundleManifest, callback, callback_fail);
                return;
            }

            Debug.Log("AssetManager Loading Temp = " + path + " " + Time.time);

            if (!tempAssets.Contains(path))
            {
                Debug.Log("AssetManager Does't Exists Temp = " + path + " " + Time.time);
                // AssetLoadFail is added first, so a failed entry leaves tempAssets before the
                // caller's fail callback runs.
                Action<AssetData> requestFailCallback = AssetLoadFail;
                requestFailCallback += callback_fail;
                AssetData newAssetData = AssetDataLoad(sku, bundleManifest, callback, requestFailCallback);
                // The first user is registered right away, so the new entry starts with a count of
                // 1.
                newAssetData.ReferenceRegister(refObject);

                tempAssets.Add(path, newAssetData);
            }
            else
            {
                Debug.Log("AssetManager Already Exists Temp = " + path + " " + Time.time);
                AssetData assetData = (AssetData)tempAssets[path];

                assetData.ReferenceRegister(refObject);

                // A null texture means the download is still running, so the callbacks wait on the
                // entry. Otherwise the texture is ready and the callback runs now.
                if (assetData.texture == null)
                {
                    assetData.callback += callback;
                    assetData.callbackFail += callback_fail;
                }
                else if (callback != null)
                {
                    callback(assetData);
                    return;
                }
            }
        }

        /// <summary>
        /// When a path is not in tempAssets, this does nothing.
        /// </summary>
        public void UnloadTemp(long sku, UnityEngine.Object refObject, BundleManifest bundleManifest)
        {
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;

            if (tempAssets.Contains(path))
            {
                var assetData = (tempAssets[path] as AssetData);
                assetData.ReferenceUnregister(refObject);

                var count = assetData.ReferenceCount();

                // For example, with two registered objects the first call leaves a count of 1 and
                // keeps the entry. The second call drops the count to 0, which unloads and removes
                // the entry.
                if (count < 1)
                {
                    assetData.Unload();
                    tempAssets.Remove(path);
                }
            }
        }
        public void Load(long sku, BundleManifest bundleManifest, Action<AssetData> callback = null, Action<AssetData> callback_fail = null)
        {
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;

            // A preload hit calls back at once without waiting for the texture, and the fail
            // callback is never attached.
            if (preload.Contains(path))
            {
                Debug.Log("AssetManager Loading via Preload = " + path + " " + Time.time);
                var assetData = (AssetData)preload[path];
                // Preloaded entries are returned even if their texture has not arrived yet.
                if (callback != null) { callback(assetData); }
                return;
            }

            Debug.Log("AssetManager Loading dynamically = " + path + " " + Time.time);
            AssetLoad(sku, bundleManifest, callback, callback_fail);
        }

        /// <summary>
        /// Only the dynamic assets table is checked, so preload and temp entries count as absent.
        /// </summary>
        public bool Exists(BundleManifest bundleManifest)
        {
            if (bundleManifest == null) { return false; }
            var path = bundleManifest.Url;

            bool exists = false;
            if (assets.Contains(path))
            {
                exists = true;
            }
            return exists;
        }

        /// <summary>
        /// Unlike a hit in AssetLoad, reading an entry here leaves its recency order unchanged.
        /// </summary>
        public AssetData AssetGet(BundleManifest bundleManifest)
        {
            if (bundleManifest == null) { return null; }
            var path = bundleManifest.Url;

            AssetData assetData = null;
            if (assets.Contains(path))
            {
                assetData = (AssetData)assets[path];
            }
            else
            {
                Debug.LogError(" no asset in asset cache for " + path);
            }
            return assetData;
        }

        /// <summary>
        /// This only acts on in-flight entries. When the caller's callbacks are removed and only
        /// the AssetLoadDone marker remains, no caller is waiting, so the request is cancelled and
        /// the entry is dropped. For example, with Done+A+B, cancelling A leaves Done+B and the
        /// entry stays; cancelling B then leaves Done alone, and the request is cancelled.
        /// </summary>
        public void AssetLoadCancel(BundleManifest bundleManifest, Action<AssetData> callback = null, Action<AssetData> callback_fail = null)
        {
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;

            if (assets.Contains(path))
            {
                var assetData = assets[path] as AssetData;
                if (assetData.texture == null)
                {
                    assetData.callback -= callback;
                    assetData.callbackFail -= callback_fail;

                    // This works because delegate equality compares invocation lists, and
                    // AssetLoadDone on this instance matches a new delegate for the same method.
                    if (assetData.callback == new Action<AssetData>(AssetLoadDone))
                    {
                        assetData.callback -= new Action<AssetData>(AssetLoadDone);
                        assetData.callbackFail -= new Action<AssetData>(AssetLoadFail);

                        MyRoomWebServicesWrapper.CancelRequest(path);

                        assets.Remove(path);
                    }
                }
            }
        }

        public void AssetLoad(long sku, BundleManifest bundleManifest, Action<AssetData> callback = null, Action<AssetData> callback_fail = null)
        {
            if (bundleManifest == null) { return; }

            var path = bundleManifest.Url;
            
            if (assets.Contains(path))
            {
                var assetData = assets[path] as AssetData;
                // An in-flight hit chains the callbacks without moving the entry to the front.
                if (assetData.texture == null)
                {
                    assetData.callback += callback;
                    assetData.callbackFail += callback_fail;
                }
                else if (callback != null)
                {
                    // Only a ready hit that has a callback refreshes the entry's position. A ready
                    // hit with a null callback does nothing.
                    AssetUsed(bundleManifest);

                    callback(assetData);
                    return;
                }
            }
            else
            {
                // Trimming happens before the insert, so the new entry can never be the one that
                // gets removed.
                AssetTrim();

                // The empty AssetLoadDone leads the chain as the marker that AssetLoadCancel
                // compares against.
                Action<AssetData> requestCallback = AssetLoadDone;
                requestCallback += callback;

                Action<AssetData> requestFailCallback = AssetLoadFail;
                requestFailCallback += callback_fail;

                AssetData newAssetData = AssetDataLoad(sku, bundleManifest, requestCallback, requestFailCallback);
                assets.Insert(0, path, newAssetData);
            }
        }

        /// <summary>
        /// The download starts at once, and the returned entry is not stored in any table, so the
        /// caller must store it.
        /// </summary>
        public AssetData AssetDataLoad(long sku, BundleManifest bundleManifest, Action<AssetData> callback = null, Action<AssetData> callback_fail = null)
        {
            if (bundleManifest == null) { return null; }

            var assetData = new AssetData();
            assetData.sku = sku;
            assetData.bundleManifest = bundleManifest;
            assetData.callback = callback;
            assetData.callbackFail = callback_fail;
            assetData.Request();

            return assetData;
        }

        /// <summary>
        /// This is intentionally empty. It exists only as an identity for the callback chain and
        /// for AssetLoadCancel.
        /// </summary>
        public void AssetLoadDone(AssetData assetData) { }
        public void AssetLoadFail(AssetData assetData)
        {
            // A failed entry has already cleared its manifest, so it is found by value and dropped;
            // the next request for its path downloads it again.
            foreach (var table in new[] { assets, tempAssets })
            {
                // The null check covers tables that Unload has already set to null. Only the first
                // matching position in each table is removed.
                for (int i = 0; table != null && i < table.Count; i++)
                {
                    if (table[i] == assetData) { table.RemoveAt(i); break; }
                }
            }
        }

        /// <summary>
        /// AssetLoad calls this only on a hit. It moves the entry to index 0 so that AssetTrim
        /// removes it last.
        /// </summary>
        public void AssetUsed(BundleManifest bundleManifest)
        {
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;

            var assetData = (AssetData)assets[path];
            assets.Remove(path);
            assets.Insert(0, path, assetData);
        }
        /// <summary>
        /// Entries are removed from the tail down to index m_max_load. For example, 103 entries
        /// lose indices 102, 101 and 100, in that order, leaving 100.
        /// </summary>
        public void AssetTrim()
        {
            var cnt = assets.Count;
            if (cnt > m_max_load)
            {
                for (int i = cnt - 1; i >= m_max_load; i--)
                {
                    var assetData = (AssetData)assets[i];
                    assetData.Unload();
                    assets.RemoveAt(i);
                }
            }
        }

        // --------------------- PRELOAD
        public void Preload(Action preload_callback)
        {
            // Only the most recent completion callback is kept.
            preloadCallback = preload_callback;

            var cnt = preload.Count;
            for (int i = 0; i < cnt; i++)
            {
                var assetData = (AssetData)preload[i];
                assetData.Request();
            }

            // Polls every update until every preload texture is set or its download has failed.
            MyRoomManager.Instance.updateCallback += PreloadCheck;
        }

        /// <summary>
        /// This check runs from the update loop and from each entry's callback. It unsubscribes
        /// before firing, so the update loop stops polling once done.
        /// </summary>
        public void PreloadCheck()
        {
            if (PreloadIsDone())
            {
                MyRoomManager.Instance.updateCallback -= PreloadCheck;
                PreloadDone();
            }
        }

        /// <summary>
        /// The entry is created here but not downloaded until Preload is called. A second add for
        /// the same Url is ignored.
        /// </summary>
        public void PreloadAdd(long sku, BundleManifest bundleManifest)
        {
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;
            if (!preload.Contains(path))
            {
                var assetData = new AssetData();
                assetData.sku = sku;
                assetData.bundleManifest = bundleManifest;
                assetData.callback = PreloadReturn;
                assetData.callbackFail = PreloadFail;
                preload.Insert(0, path, assetData);
            }
        }

        public void PreloadReturn(AssetData assetData)
        {
            PreloadCheck();
        }

        public void PreloadFail(AssetData assetData)
        {
            // Recording the failure lets PreloadIsDone finish even though this entry's texture
            // stays null.
            preloadFailed.Add(assetData);
            PreloadCheck();
        }

        /// <summary>
        /// Each entry must either have a texture or be recorded as failed. An empty preload table
        /// returns true, so Preload with nothing added completes on the first check.
        /// </summary>
        public bool PreloadIsDone()
        {
            bool done = true;
            var cnt = preload.Count;
            for (int i = 0; i < cnt; i++)
            {
                var assetData = (AssetData)preload[i];
                if (assetData.texture == null && !preloadFailed.Contains(assetData))
                {
                    done = false;
                    break;
                }
            }
            return done;
        }
        void PreloadDone()
        {
            preloadCallback();
        }

        /// <summary>
        /// This is keyed by the raw path string rather than a manifest.
        /// </summary>
        public bool PreloadExists(string path)
        {
            bool exists = false;
            if (preload.Contains(path))
            {
                exists = true;
            }
            return exists;
        }

        public AssetData PreloadGet(string path)
        {
            AssetData assetData = null;
            if (preload.Contains(path))
            {
                assetData = (AssetData)preload[path];
            }
            else
            {
                Debug.LogError(" no image in preload cache for " + path);
            }
            return assetData;
        }
        /// <summary>
        /// Only the constructor calls this, so the tables exist from construction until Unload.
        /// </summary>
        void Setup()
        {
            preload = new OrderedDictionary();
            assets = new OrderedDictionary();
            tempAssets = new OrderedDictionary();
        }

        // UNLOAD
        public void CleanUp()
        {
            // CleanUp and Unload do the same work.
            Unload();
        }

        /// <summary>
        /// Unlike UnloadTemp, this only unregisters the object. It never unloads or removes the
        /// entry, even when the count reaches zero.
        /// </summary>
        public void UnloadTempAsset(long sku, UnityEngine.Object refObject, BundleManifest bundleManifest)
        {
            if (bundleManifest == null) { return; }
            var path = bundleManifest.Url;

            if (tempAssets.Contains(path))
            {
                var assetData = (tempAssets[path] as AssetData);
                assetData.ReferenceUnregister(refObject);
            }
        }

        public void Unload()
        {
            // keep unloads in reverse order to aovid removeAt calls being slow.
            MyRoomManager.Instance.updateCallback -= PreloadCheck;

            // UNLOAD PRELOADS
            var cnt = preload.Count;
            // Unloading from the end keeps the earlier indices valid while entries are removed.
            for (int i = cnt - 1; i >= 0; i--)
            {
                var assetData = (AssetData)preload[i];
                assetData.Unload();
                preload.RemoveAt(i);
            }
            // The preload table is not re-created. Any later PreloadAdd or Load would need a new
            // AssetManager.
            preload = null;
            preloadCallback = null;

            // UNLOAD BUNDLE
            cnt = assets.Count;
            for (int i = cnt - 1; i >= 0; i--)
            {
                var assetData = (AssetData)assets[i];
                assetData.Unload();
                assets.RemoveAt(i);
            }
            assets = null;

            cnt = tempAssets.Count;
            for (int i = cnt - 1; i >= 0; i--)
            {
                var assetData = (AssetData)tempAssets[i];
                assetData.Unload();
                tempAssets.RemoveAt(i);
            }
            // After this point all three tables are null.
            tempAssets = null;
        }
    }
}
