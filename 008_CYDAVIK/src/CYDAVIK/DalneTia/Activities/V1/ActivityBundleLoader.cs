using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Manages the loading and storing of asset bundles at runtime for the activity engines. The activity bundle loader is a singleton
    /// and should only be used to cache bundles overall loaded asynchronously.
    /// </summary>
    public class ActivityBundleLoader : MonoBehaviour
    {
        // Singleton instance of the ActivityBundleLoader
        private static ActivityBundleLoader m_instance;
        /// <summary>
        /// Keyed by manifest Key, filled only on download success; entries here are what OnDestroy
        /// unloads from the shared container.
        /// </summary>
        private Dictionary<string, AssetBundle> m_loadedAssetBundles = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Maps the server bundle name to its manifest, so lookups by name can be redirected to the
        /// manifest Key.
        /// </summary>
        private Dictionary<string, BundleManifest> m_nameToManifest = new Dictionary<string, BundleManifest>();

        // Name of the gameobject container for this class so it doesn't need to be added to the scene explicitly
        private const string CONTAINER_NAME = "ActivityBundleLoader";


        /// <summary>
        /// Enum to describe the status of the downloaded bundles
        /// </summary>
        public enum DownloadStatus
        {
            FAILED,
            PARTIAL_SUCCESS,
            SUCCESS
        }

        /// <summary>
        /// Singleton accessor for the ActivityBundleloader, if an instance of ActivityBundleLoader doesn't already exist a new gameobject container is added to the scene
        /// and the component is added.
        /// </summary>
        public static ActivityBundleLoader Instance
        {
            // Lazily creates the container object on first access; later calls reuse the cached
            // instance.
            get
            {
                if (m_instance != null)
                {
                    return m_instance;
                }

                // Create does not assign m_instance itself, so this assignment is what makes the
                // instance stick.
                m_instance = Create();

                return m_instance;
            }
        }

        /// <summary>
        /// Creates new ActivityBundleLoader if one doesn't already exist.
        /// </summary>
        /// <returns>A new activity bundle loader instance</returns>
        public static ActivityBundleLoader Create()
        {
            var activityBundleLoaderGO = new GameObject();
            activityBundleLoaderGO.name = CONTAINER_NAME;

            var bundleLoader = activityBundleLoaderGO.AddComponent<ActivityBundleLoader>();

            return bundleLoader;
        }

        /// <summary>
        /// Returns the cached instance, else the component on an existing container found by name,
        /// else a new container. Unlike Instance, it never stores the result in m_instance.
        /// </summary>
        public static ActivityBundleLoader Find()
        {
            if (m_instance != null)
            {
                return m_instance;
            }

            var activityBundleLoaderGO = GameObject.Find(CONTAINER_NAME);
            ActivityBundleLoader bundleLoader = null;

            if (activityBundleLoaderGO != null)
            {
                // May return null if an object with this name exists without the component.
                bundleLoader = activityBundleLoaderGO.GetComponent<ActivityBundleLoader>();
            }
            else
            {
                bundleLoader = Create();
            }

            return bundleLoader;
        }

        /// <summary>
        /// Downloads an asset bundle and caches it for use
        /// </summary>
        /// <param name="request">The bundle load request</param>
        public void LoadBundle(BundleLoadRequest request)
        {
            // A request with an override manifest skips the web lookup and loads straight from
            // that manifest.
            if(request.manifestOverride != null)
            {
                BundleLoadTool.Instance.LoadAllBundles(request.manifestOverride, () => {
                    // The bundle is fetched by bundleId here, since an override manifest uses the
                    // bundle id as its Key.
                    OnBundleDownloadSuccess(request, BundleLoadTool.Instance.GetAssetBundle(request.bundleId), request.manifestOverride);
                }, () =>
                {
                    OnBundleDownloadFail(request, request.manifestOverride);
                }, null, false);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // The arguments string is built by hand: an array holding a one-item array of
                // bundle descriptors, followed by the number 2. The values are inserted without
                // JSON escaping, so a quote in bundleId or variant would break the string.
                sb.Append(@"[[");
                string jsonArg =
                    "{\"bundle_key\":\"" + request.bundleId + "\", \"variant\":\"" + request.variant + "\", \"platform\":\"" + PlatformHelper.PlatformName + "\"}";
                sb.Append(jsonArg);
                sb.Append(@"],2]"); //we just want an array of one bundle
                
                Dictionary<string, string> args = new Dictionary<string, string>();
                args["arguments"] = sb.ToString();

                WebClientBridge.Find().SendRequest<CYDAVIKWebServicesResponse<GetBundlesPayload>>("unity_get_bundles", args, response =>
                {
                    var payload = response.m_payload;
                    // Only the first bundle in the response is used, matching the single
                    // descriptor sent. An empty response throws here, and neither callback is then
                    // called.
                    var mani = payload.m_bundleInfo.Values.ElementAt(0).m_manifest;
                    mani.Url = WebClientBridge.Instance.GetDomainWithKey("cdn_content_root_url") + "/" + payload.m_bundlePaths[payload.m_bundleInfo.Keys.ElementAt(0)];
                    // Records the name to manifest mapping before the download starts, so later
                    // lookups by name resolve to the manifest Key.
                    m_nameToManifest[payload.m_bundleInfo.Keys.ElementAt(0)] = mani;
                    BundleLoadTool.Instance.LoadAllBundles(mani, () =>
                    {
                        OnBundleDownloadSuccess(request, BundleLoadTool.Instance.GetAssetBundle(mani.Key), mani);
                    }, () => {
                        OnBundleDownloadFail(request, mani);
                    }, null, false);
                });
            }
        }

        /// <summary>
        /// Private callback on success of downloading a bundle
        /// </summary>
        /// <param name="request">The bundle load request</param>
        /// <param name="bundle">The downloaded asset bundle</param>
        /// <param name="manifest">The manifest</param>
        private void OnBundleDownloadSuccess(BundleLoadRequest request, AssetBundle bundle, BundleManifest manifest)
        {
            // A Key already cached is replaced by the newly loaded bundle, so loading the same
            // bundle twice still reaches the success callback.
            m_loadedAssetBundles[manifest.Key] = bundle;

            // Trigger bundle downloaded callback
            request.successCallback(request);
        }

        /// <summary>
        /// Private callback on failure of downloading a bundle
        /// </summary>
        /// <param name="request">The bundle load request</param>
        /// <param name="manifest">The manifest</param>
        private void OnBundleDownloadFail(BundleLoadRequest request, BundleManifest manifest)
        {
            // Trigger failed bundle callback
            request.failCallback(request);
        }

        /// <summary>
        /// Handles batched downloading and caching of asset bundles.
        /// </summary>
        /// <param name="requests">List of bundle requests to download</param>
        public void LoadBundles(List<BundleLoadRequest> requests, System.Action<DownloadStatus> onDownloadComplete)
        {
            // Runs as a coroutine on this component, so destroying the loader stops the wait and
            // onDownloadComplete is then never called.
            StartCoroutine(LoadBundlesBatchInternal(requests, onDownloadComplete));
        }

        /// <summary>
        /// Internal coroutine that handles batching the downloading of asset bundles.
        /// </summary>
        private IEnumerator LoadBundlesBatchInternal(List<BundleLoadRequest> requestsBatch, System.Action<DownloadStatus> onDownloadComplete)
        {
            // Counts down as each request's callbacks fire. The loop below ends only when every
            // request has reported success or failure.
            int bundlesToLoadLeft = requestsBatch.Count;
            int bundlesFailed = 0;

            // Loop through each Level bundle trigger the asset load
            foreach (BundleLoadRequest request in requestsBatch)
            {
                
                // Add success callback pur sub load success event
                request.successCallback += (sender) =>
                {
                    bundlesToLoadLeft = bundlesToLoadLeft - 1;
                };

                // Add fail callback pur sub load fail event
                request.failCallback += (sender) =>
                {
                    bundlesToLoadLeft = bundlesToLoadLeft - 1;
                    bundlesFailed = bundlesFailed + 1;
                };

                LoadBundle(request);                
            }

            // Wait till all the sub loads are complete.
            while (bundlesToLoadLeft > 0)
            {
                // If a request never calls back, this waits forever. An empty batch skips the wait
                // and reports SUCCESS.
                yield return new WaitForEndOfFrame();
            }

            var status = DownloadStatus.SUCCESS;
            if (bundlesFailed == 0)
            {
                status = DownloadStatus.SUCCESS;
            }
            else if (bundlesFailed == requestsBatch.Count)
            {
                status = DownloadStatus.FAILED;
            }
            else
            {
                status = DownloadStatus.PARTIAL_SUCCESS;
            }

            // Trigger download success trigger event
            onDownloadComplete(status);
        }

        /// <summary>
        /// Retrieves an asset from the cached asset bundle by bundleId and asset name
        /// </summary>
        /// <param name="bundleId">The bundleID this asset is from</param>
        /// <param name="assetName">The asset name</param>
        /// <returns>The downlaoded asset</returns>
        public T GetAsset<T>(string bundleId, string assetName) where T : UnityEngine.Object
        {
            // Tries the manifest Key mapped from the name first, then the raw id. This covers
            // bundles loaded through an override manifest, which have no name mapping.
            T ret = BundleLoadTool.Instance.GetAssetFromBundle(NameToManifestKey(bundleId), assetName) as T;
            if (ret == null)
            {
                ret = BundleLoadTool.Instance.GetAssetFromBundle(bundleId, assetName) as T;
            }
            return ret;
        }

        public AssetBundle GetAssetBundle(string bundleId)
        {
            var ret = BundleLoadTool.Instance.GetAssetBundle(NameToManifestKey(bundleId));
            if(ret == null)
            {
                ret = BundleLoadTool.Instance.GetAssetBundle(bundleId);
            }

            return ret;
        }

        /// <summary>
        /// Returns the name unchanged when it has no mapping.
        /// </summary>
        private string NameToManifestKey(string name)
        {
            var ret = name;
            if (m_nameToManifest.ContainsKey(name))
            {
                ret = m_nameToManifest[name].Key;
            }
            return ret;
        }

        /// <summary>
        /// Loads an asset asynchronously from a cached asset bundle
        /// </summary>
        /// <param name="bundleId"></param>
        /// <param name="assetName"></param>
        /// <param name="onLoaded"></param>
        /// <returns></returns>
        public IEnumerator GetAssetAsync<T>(string bundleId, string assetName, System.Action<T> onLoaded) where T : UnityEngine.Object
        {
            if (m_loadedAssetBundles != null && m_loadedAssetBundles.ContainsKey(bundleId))
            {
                var request = m_loadedAssetBundles[bundleId].LoadAssetAsync(assetName);
                yield return request;
                onLoaded(request.asset as T);
            }
        }

        // Called when the engine is destroyed; unload bundles if not already
        private void OnDestroy()
        {
            // Unloads only the bundles this loader cached, and removes them from the shared
            // container too. Unload(false) keeps assets that are already loaded alive.
            foreach (var bundle in m_loadedAssetBundles)
            {
                AssetBundle disposable;
                if(BundleLoadTool.AssetBundleContainer.TryGetValue(bundle.Key, out disposable))
                {
                    disposable.Unload(false);
                    BundleLoadTool.AssetBundleContainer.Remove(bundle.Key);
                }
            }

            m_loadedAssetBundles.Clear();
            m_nameToManifest.Clear();
            // Cleared so the next Instance access creates a fresh loader.
            m_instance = null;
        }
    }
}
