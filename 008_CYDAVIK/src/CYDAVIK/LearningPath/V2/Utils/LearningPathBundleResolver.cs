using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Bundles.V2;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Utils {

  /// <summary>
  /// A better alternative to BundleResolver made specific for bundles used by LearningPaths exclusively. This implementation
  /// should be a drop in replacement for many static methods found in LearningPathReferences.
  /// </summary>
  public class LearningPathBundleResolver  : IBundleResolver, IDisposable {

    private const string GetBundlesEndpoint = "unity_get_bundles";
    private readonly IWebServicesProvider _webServicesProvider;

    private Dictionary<string, AssetBundle> _loadedAssetBundles = new Dictionary<string, AssetBundle> ();
    private Dictionary<string, BundleManifestPayload> _loadedManifests = new Dictionary<string, BundleManifestPayload> ();
    private Dictionary<string, bool> _isLoading = new Dictionary<string, bool> ();
    private Dictionary<string, List<Action<AssetBundle>>> _callbacks = new Dictionary<string, List<Action<AssetBundle>>> ();

    /// <summary>
    /// Private, so instances come only from code inside this class or through reflection, such as
    /// an IoC container.
    /// </summary>
    private LearningPathBundleResolver (IWebServicesProvider webServicesProvider) {
      _webServicesProvider = webServicesProvider;
    }

    /// <summary>
    /// Unloads every cached bundle and then clears all four dictionaries.
    /// </summary>
    public void UnloadAllBundles () {
      // Keys are copied to an array first because removing entries while enumerating the live key
      // collection would throw.
      foreach (var key in _loadedAssetBundles.Keys.ToArray ()) {
        _loadedAssetBundles.Remove (key);
        try {
          BundleLoadTool.Instance.UnloadBundle (key);
        } catch( Exception e) {
            Debug.Log (e.Message);
        }
      }

      _loadedManifests.Clear ();
      _loadedAssetBundles.Clear ();
      _isLoading.Clear ();
      _callbacks.Clear ();

      GC.Collect ();
    }

    /// <summary>
    /// Has no effect on a key that was never requested. A callback that has already fired has been
    /// cleared along with its list.
    /// </summary>
    public void RemoveCallback (string bundleKey, Action<AssetBundle> callback) {
      if (_callbacks.ContainsKey (bundleKey)) {
        _callbacks[bundleKey].Remove (callback);
      }
    }

    /// <summary>
    /// Only the bundle is forgotten; the cached manifest stays, so a later LoadBundle skips the web
    /// request.
    /// </summary>
    public void UnloadBundle (string bundleKey) {
      BundleLoadTool.Instance.UnloadBundle (bundleKey);
      _loadedAssetBundles.Remove (bundleKey);
    }

    /// <summary>
    /// Requests for the same key share one load. While _isLoading is true, callbacks are only
    /// queued and are fired together when the load finishes.
    /// </summary>
    public void LoadBundle (string bundleKey, Action<AssetBundle> callback) {
      if (!_isLoading.ContainsKey (bundleKey)) {
        _isLoading.Add (bundleKey, false);
      }

      
      if (!_callbacks.ContainsKey (bundleKey)) {
        _callbacks.Add (bundleKey, new List<Action<AssetBundle>> ());
      }

      // The callback is queued even when the bundle is already cached; it is then taken back out
      // of the list and called directly here.
      _callbacks[bundleKey].Add (callback);


      //Queue up callbacks if bundle is in process of loading.
      if (!_isLoading[bundleKey]) {

        if (_loadedAssetBundles.ContainsKey(bundleKey)) {
            _callbacks[bundleKey].Remove (callback);
            callback (_loadedAssetBundles[bundleKey]);
            return;
        }

        if (_loadedManifests.ContainsKey (bundleKey)) {
          // Set before starting the load so that a re-entrant or synchronous request for the same
          // key queues instead of starting a second load.
          _isLoading[bundleKey] = true;
        
          OnLoadAssetBundle (bundleKey, _loadedManifests[bundleKey]);
        } else {
          _isLoading[bundleKey] = true;

          OnLoadAssetBundleManifest (bundleKey);
        }

        
      }
    }




    /// <summary>
    /// Each entry in m_bundlePaths starts its own load that adds to _loadedAssetBundles under the
    /// same bundleKey. A later completion for one key replaces the stored entry.
    /// </summary>
    private void OnLoadAssetBundle (string bundleKey, BundleManifestPayload payload) {
      if (payload.m_bundlePaths != null) {
        foreach (var bundle in payload.m_bundlePaths) {
          var bundleManifest = payload.m_bundleInfo[bundle.Key]["manifest"];
          // Each bundle URL is the CDN root followed by "/" and the relative path from the
          // payload.
          bundleManifest.Url = WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey ("cdn_content_root_url") + "/" + bundle.Value;

          BundleLoadTool.Instance.LoadAllBundles (bundleManifest, () => {
            var assetBundle = BundleLoadTool.Instance.GetAssetBundle (bundleManifest.Key);

            _loadedAssetBundles[bundleKey] = assetBundle;
            _isLoading[bundleKey] = false;
            foreach (var callback in _callbacks[bundleKey]) {
              callback (assetBundle);
            }

            _callbacks[bundleKey].Clear ();
          }, () => {
              Debug.LogError ("BundleResolver: Failed to load bundle: " +  bundleKey );     
              _isLoading[bundleKey] = false;
          });
        }
      }
    }

    /// <summary>
    /// bundleKey must have the form "key.variant". A key with no '.' throws
    /// IndexOutOfRangeException at splitKey[1], and anything after a second '.' is ignored.
    /// </summary>
    private void OnLoadAssetBundleManifest (string bundleKey) {
        var argumentsDict = new Dictionary<string, string> ();

        var splitKey = bundleKey.Split ('.');
 
        var key = splitKey[0];
        var variant = splitKey[1];

        var platform = "android";
        // The request always asks for the "android" build, whatever the device. The values are
        // concatenated without escaping, so a quote in the key would break the JSON.
        argumentsDict.Add ("arguments", "[[{\"bundle_key\":\"" + key + "\",\"platform\":\"" + platform + "\",\"variant\":\"" + variant + "\"}],2]");

        var successCallback = new Action<CYDAVIKWebServicesResponse<BundleManifestPayload>> ((CYDAVIKWebServicesResponse<BundleManifestPayload> payload) => {

              // If a manifest arrives twice for one key, this Add throws.
              _loadedManifests.Add (bundleKey, payload.m_payload);

              OnLoadAssetBundle (bundleKey, payload.m_payload);
        });

        // A failed or timed-out request ends the load, so a later request for the key asks again.
        var failCallback = new Action (() => {
              _isLoading[bundleKey] = false;
        });

        _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<BundleManifestPayload>> (GetBundlesEndpoint, argumentsDict, successCallback, failCallback, failCallback, 2);
    }

    public void Dispose () {
      UnloadAllBundles ();
    }
  }
}
