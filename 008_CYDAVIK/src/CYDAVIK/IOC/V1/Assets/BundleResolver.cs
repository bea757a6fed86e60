using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1;
using CYDAVIK.IOC.V1.WebServices;

using UnityEngine;

namespace CYDAVIK.IOC.V1.Assets
{
/// <summary>
/// Loads asset bundles by key, fetching each bundle's manifest once and caching both the manifest
/// and the loaded bundle. Callers that ask while a load is in progress are queued and all called
/// when it completes.
/// </summary>
public class BundleResolver : IBundleResolver, IDisposable
{
    private const string GetBundlesEndpoint = "unity_get_bundles";

    private readonly IWebServicesProvider _webServicesProvider;

    /// <summary>
    /// Keyed by the bundle key the caller asked for, not by the manifest key inside the payload.
    /// </summary>
    private Dictionary<string, AssetBundle> _loadedAssetBundles = new Dictionary<string, AssetBundle>();
	private Dictionary<string, BundleManifestPayload> _loadedManifests = new Dictionary<string, BundleManifestPayload>();
    /// <summary>
    /// True only between starting a manifest or bundle load and the bundle's success or failure callback, or the manifest request's failure. A key with
    /// true here takes no new load; its callback only waits in _callbacks.
    /// </summary>
    private Dictionary<string, bool> _isLoading = new Dictionary<string, bool>();
    private Dictionary<string, List<Action<AssetBundle>>> _callbacks = new Dictionary<string, List<Action<AssetBundle>>>();

    private BundleResolver(IWebServicesProvider webServicesProvider)
    {
        _webServicesProvider = webServicesProvider;
    }

    /// <summary>
    /// Unloads every cached bundle and then clears all four dictionaries. Keys are copied to an
    /// array first because entries are removed while iterating.
    /// </summary>
    public void UnloadAllBundles()
    {
        foreach (var key in _loadedAssetBundles.Keys.ToArray())
        {
            BundleLoadTool.Instance.UnloadBundle(key);

            _loadedAssetBundles[key] = null;
            _loadedAssetBundles.Remove(key);
        }

        _loadedManifests.Clear();
        _loadedAssetBundles.Clear();
        _isLoading.Clear();
        _callbacks.Clear();

        GC.Collect();
    }

    public void RemoveCallback(string bundleName, Action<AssetBundle> callback)
    {
        if (_callbacks.ContainsKey(bundleName))
        {
            _callbacks[bundleName].Remove(callback);
        }
    }


    public void UnloadBundle(string bundleName)
    {
        BundleLoadTool.Instance.UnloadBundle(bundleName);

        _loadedAssetBundles.Remove(bundleName);
    }

    /// <summary>
    /// The callback is queued before the state checks; an already-cached bundle is passed to it
    /// immediately and it is taken back out of the list.
    /// </summary>
    public void LoadBundle(string bundleName, Action<AssetBundle> callback)
    {
        if (!_isLoading.ContainsKey(bundleName))
        {
            _isLoading.Add(bundleName, false);
        }

        if (!_callbacks.ContainsKey(bundleName))
        {
            _callbacks.Add(bundleName, new List<Action<AssetBundle>>());
        }

        _callbacks[bundleName].Add(callback);

        // While a load for this key is running, nothing else happens here; the callback waits for
        // the load's success handler.
        if (!_isLoading[bundleName])
        {
            if (_loadedAssetBundles.ContainsKey(bundleName))
            {
                _callbacks[bundleName].Remove(callback);
                callback(_loadedAssetBundles[bundleName]);
            }

            else if (_loadedManifests.ContainsKey(bundleName))
            {
                _isLoading[bundleName] = true;

                OnLoadAssetBundle(bundleName, _loadedManifests[bundleName]);
            }

            else
            {
                _isLoading[bundleName] = true;

                OnLoadAssetBundleManifest(bundleName);
            }
        }
        
    }

    /// <summary>
    /// Loads every bundle path listed in the payload. Each completion adds to _loadedAssetBundles
    /// under the same key; a later completion replaces the stored entry.
    /// </summary>
    private void OnLoadAssetBundle(string assetBundleKey, BundleManifestPayload payload)
    {
        if (payload.m_bundlePaths != null)
        {
            foreach (var pair in payload.m_bundlePaths)
            {
                // m_bundleInfo must hold an entry with a "manifest" key for every key in
                // m_bundlePaths, or the indexer throws.
                var manifest = payload.m_bundleInfo[pair.Key]["manifest"];

                manifest.Url = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + "/" + pair.Value;

                BundleLoadTool.Instance.LoadAllBundles(manifest, () =>
                    {
                        var assetBundle = BundleLoadTool.Instance.GetAssetBundle(manifest.Key);
                        _loadedAssetBundles[assetBundleKey] = assetBundle;
                        _isLoading[assetBundleKey] = false;

                        foreach (var callback in _callbacks[assetBundleKey])
                        {
                            callback(assetBundle);
                        }
                        // The queue is cleared after every callback has run, so a callback that
                        // calls LoadBundle again for the same key will have its new entry removed.
                        _callbacks[assetBundleKey].Clear();
                    }, () =>
                    {
                        UnityEngine.Debug.LogError("BundleResolver: Failed to load bundle: " + assetBundleKey);
                        _isLoading[assetBundleKey] = false;
                    });
            }
        }
    }


    private void OnLoadAssetBundleManifest(string assetBundleKey)
    {
        var parameters = new Dictionary<string, string>();
        // The key is concatenated into the JSON text without escaping, so a quote in it would
        // break the argument string. The platform is always sent as "android".
        parameters.Add("arguments", "[[{\"bundle_key\":\"" + assetBundleKey + "\",\"platform\":\"android\",\"variant\":\"NoVariant\"}],2]");

        _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<BundleManifestPayload>>(
            GetBundlesEndpoint, 
            parameters,
            (payload) =>
            {
                // Add throws if a manifest for this key is already cached.
                _loadedManifests.Add(assetBundleKey, payload.m_payload);

                OnLoadAssetBundle(assetBundleKey, payload.m_payload);
            },
            // A failed or timed-out request ends the load, so a later request for the key asks again.
            () => _isLoading[assetBundleKey] = false,
            () => _isLoading[assetBundleKey] = false);
    }

	public void Dispose()
	{
		UnloadAllBundles();
	}
}
}
