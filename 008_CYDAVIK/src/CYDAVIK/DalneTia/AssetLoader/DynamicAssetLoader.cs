/*
 * Loads a Unity asset of type T from one of three places and passes it to a GetAssetCallback: the
 * Resources folders, a plain web URL, or an asset bundle located through a web-service manifest
 * lookup. GetAsset chooses a coroutine by the request's m_source, and each coroutine reports its
 * outcome through InvokeCallback, which catches and tracks exceptions thrown by the callback. The
 * bundle path runs DownloadAndLoadBundle, which queries BUNDLE_PATH_ENDPOINT, copies the matching
 * manifest into an object the caller owns, loads the bundle through BundleLoadTool and sets a flag
 * the coroutine waits on. The component publishes itself as the static instance in Awake.
 */
namespace CYDAVIK.DalneTia.AssetLoader
{
    using CYDAVIK.Assets.V2;
    using CYDAVIK.Bundles.V2;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using CYDAVIK.Error.V1;
    using CYDAVIK.WebServices.V1;
    using CYDAVIK.Core.V1.Scenes;
    using CYDAVIK.Core.Utils.V2;

    public class DynamicAssetLoader : MonoBehaviour
    {
        /// <summary>
        /// Endpoint name passed to ApiRequestWithEndpoint and repeated in every bundle log message.
        /// </summary>
        public static readonly string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
        /// <summary>
        /// Prefixes put in front of the partial path before Resources.Load; the build-only one has
        /// the same value as AssetPathConfig.PREFABS_FOR_BUILD_ONLY_PATH.
        /// </summary>
        public static readonly string BUILD_ONLY_FOLDER_NAME = "!PrefabsForBuildOnly/";
        public static readonly string BUNDLE_ONLY_FOLDER_NAME = "!PrefabsForBundlesOnly/";        
        /// <summary>
        /// Form key under which the JSON-serialized argument array is sent to the endpoint.
        /// </summary>
        public static readonly string API_ENDPOINT_ARGUMENTS = "arguments";

        /// <summary>
        /// isSuccess is false whenever assetLoaded could not be produced; sender and the request
        /// are passed back unchanged so a caller can match results to requests.
        /// </summary>
        public delegate void GetAssetCallback<T>(bool isSuccess, T assetLoaded, object sender, AssetLoadRequest assetLoadRequest);

        /// <summary>
        /// Null until a loader component has run Awake; a later Awake on another component replaces
        /// it.
        /// </summary>
        public static DynamicAssetLoader instance {get; private set; }

        void Awake()
        {
            instance = this;
        }

        [Obsolete("For loading from web use WebServicesWrapper and BundleStorage for other requests.")]
        public void GetAsset<T>(AssetLoadRequest loadRequest, GetAssetCallback<T> callback, System.Object sender = null) where T : UnityEngine.Object
        {
            // Both local sources share one coroutine, which picks the folder prefix from m_source.
            if (loadRequest.m_source == AssetSource.RESOURCES_ALWAYS_IN_BUILD || loadRequest.m_source == AssetSource.PREFAB_FOR_BUNDLE_ONLY)
            {
                StartCoroutine(WaitAssetFromResources<T>(loadRequest, callback, sender));
            }
            else if (loadRequest.m_source == AssetSource.LOAD_FROM_WEB)
            {
                StartCoroutine(WaitAssetFromWeb<T>(loadRequest, callback, sender));
            }
            else if (loadRequest.m_source == AssetSource.BUNDLE_FROM_CDN || loadRequest.m_source == AssetSource.BUNDLE_FROM_PUBLIC_HTML || loadRequest.m_source == AssetSource.BUNDLE_FROM_LOCAL_REPOSITORY || loadRequest.m_source == AssetSource.BUNDLE_FROM_MY_SANDBOX)
            {
                StartCoroutine(WaitAssetFromBundle<T>(loadRequest, callback, sender));
            }
            else
            {
                // For any other source only this log runs, and the callback is never invoked.
                Debug.LogError("GetImage, m_source invalid");
            }

        }

        protected IEnumerator WaitAssetFromResources<T>(AssetLoadRequest loadRequest, GetAssetCallback<T> callback, System.Object sender) where T : UnityEngine.Object
        {
            UnityEngine.Object assetLoaded = null;

            if (loadRequest.m_source == AssetSource.RESOURCES_ALWAYS_IN_BUILD)
            {
                // The prefix is written back into the request, so the callback and the logs see
                // the full Resources path, e.g. "Icons/Coin" becomes
                // "!PrefabsForBuildOnly/Icons/Coin".
                loadRequest.m_partialAssetPath = BUILD_ONLY_FOLDER_NAME + loadRequest.m_partialAssetPath;
            }
            else if (loadRequest.m_source == AssetSource.PREFAB_FOR_BUNDLE_ONLY)
            {
                loadRequest.m_partialAssetPath = BUNDLE_ONLY_FOLDER_NAME + loadRequest.m_partialAssetPath;
            }

            // StartCoroutine runs this body at once up to the first yield, so a failed check calls
            // the callback before GetAsset returns.
            if (!CheckParams<GetAssetCallback<T>>(loadRequest.m_partialAssetPath, callback))
            {
                InvokeCallback(false, default(T), sender, loadRequest, callback);
                yield break;
            }

            if (loadRequest != null)
            {
                assetLoaded = Resources.Load(loadRequest.m_partialAssetPath, typeof(T));
            }

            // The successful path waits one frame, so its callback always comes after GetAsset has
            // returned.
            yield return null;

            // A GameObject result is a new instance rather than the prefab; a PERSISTENT lifecycle
            // passes true to InstantiatePrefab. sender is expected to be a MonoBehaviour here,
            // since the cast yields null otherwise.
            if (typeof(T) == typeof(GameObject))
            {
                var isPersistent = false;
                if (loadRequest.m_assetLifeCycle == AssetLifeCycleType.PERSISTENT)
                {
                    isPersistent = true;
                }

                assetLoaded = (sender as MonoBehaviour).InstantiatePrefab(assetLoaded as GameObject, isPersistent);
            }

            if (assetLoaded != null)
            {
                InvokeCallback(true, assetLoaded as T, sender, loadRequest, callback);
            }
            else
            {
                InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                Debug.LogError("WaitAssetFromResources, texture not found = " + loadRequest.m_partialAssetPath);
            }

        }

        /// <summary>
        /// Downloads from the URL that SetupClient builds and converts the response by T; only
        /// Texture2D, AudioClip and Sprite are handled, and TextAsset or any other type reports
        /// failure.
        /// </summary>
        protected IEnumerator WaitAssetFromWeb<T>(AssetLoadRequest loadRequest, GetAssetCallback<T> callback, System.Object sender) where T : UnityEngine.Object
        {
            String partialPathFromJson = loadRequest.m_partialAssetPath;

            if (!CheckParams<GetAssetCallback<T>>(partialPathFromJson, callback))
            {
                InvokeCallback(false, default(T), sender, loadRequest, callback);
                yield break;
            }

            String fullPath = SetupClient(partialPathFromJson);

            // The using block disposes the WWW when the coroutine finishes, including after each
            // yield break.
            using (WWW www = new WWW(fullPath))
            {

                yield return www;

                UnityEngine.Object assetLoaded = null;

                // A null error is the only success signal checked here.
                if (www.error == null)
                {
                    Type typeResultAsset = typeof(T);
                    if (typeResultAsset == typeof(TextAsset))
                    {
                        Debug.LogError("DynamicAssetloader does not support to load TextAsset form LOAD_FROM_WEB");
                        InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                        yield break;
                    }
                    else if (typeResultAsset == typeof(Texture2D))
                    {
                        assetLoaded = www.CreateTexture(true, TextureFormat.ARGB32, false);
                    }
                    else if (typeResultAsset == typeof(AudioClip))
                    {
                        assetLoaded = www.GetAudioClip();
                    }
                    else if (typeResultAsset == typeof(Sprite))
                    {
                        var newSprite = www.CreateSprite(true, Vector2.zero);
                        assetLoaded = newSprite;
                    }
                    else
                    {
                        Debug.LogError("Asset not found on web");
                        InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                        yield break;
                    }

                    // The asset is named after the last path segment: "img/shop/coin.png" gives
                    // "coin.png", and a path without '/' keeps its whole text because LastIndexOf
                    // returns -1.
                    assetLoaded.name = partialPathFromJson.Substring(partialPathFromJson.LastIndexOf('/') + 1);
                    InvokeCallback(true, assetLoaded as T, sender, loadRequest, callback);
                }
                else
                {
                    // The callback runs before the error is logged and tracked, so anything it
                    // throws is reported first.
                    InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                    Debug.Log("WWW Error: " + www.error);
                    string messageError = this.GetType().Name + ": We have error when we download " + typeof(T) + " url = " + www.url;
                    ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.CAN_NOT_LOAD_RES
                        , "dynamic_asset_loader_can_not_load_res", partialPathFromJson, messageError, www.error);
                }

            }
        }

        /// <summary>
        /// The empty manifest is filled in place by DownloadAndLoadBundle; an empty Key after the
        /// wait means the lookup failed at some step.
        /// </summary>
        protected IEnumerator WaitAssetFromBundle<T>(AssetLoadRequest loadRequest, GetAssetCallback<T> callback, System.Object sender) where T : UnityEngine.Object
        {
            BundleManifest manifest = new BundleManifest();

            yield return StartCoroutine(DownloadAndLoadBundle(loadRequest, manifest));

            if (string.IsNullOrEmpty(manifest.Key))
            {
                InvokeCallback(false, default(T), sender, loadRequest, callback);
            }
            else
            {
                var assetBundle = BundleLoadTool.Instance.GetAssetBundle(manifest.Key);
                var assets = assetBundle.LoadAllAssets<T>();

                // Among all assets of type T in the bundle, the one whose name equals
                // m_assetBundleKey is taken; FirstOrDefault gives null when none matches, which
                // turns into a failed result.
                var loadedAsset = assets.FirstOrDefault((asset) => asset.name == loadRequest.m_assetBundleKey);

                bool result = true;
                
                if( loadedAsset == null)
                {
                    result = false;
                }

                InvokeCallback(result, loadedAsset, sender, loadRequest, callback);
            }
    }

    /// <summary>
    /// Returns true only when a WebServicesWrapper instance exists.
    /// </summary>
    protected bool CheckClient()
        {
            if (WebServicesWrapper.instance == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without a wrapper or a "real_cdn_root_url" domain a fixed host is prefixed. Otherwise
        /// paths starting with http:, https: or file: are kept as they are, and others are appended
        /// to the root with no separator, so the root must end with its own '/': root "R/" and
        /// "img/a.png" give "R/img/a.png".
        /// </summary>
        protected string SetupClient(String p_partialPathFromJson)
        {
            string completeURL = String.Empty;

            if (WebServicesWrapper.instance == null || String.IsNullOrEmpty(WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url")))
            {
                completeURL = "http://cdn.example/" + p_partialPathFromJson;
            }
            else if (p_partialPathFromJson.StartsWith("http:") || p_partialPathFromJson.StartsWith("https:") || p_partialPathFromJson.StartsWith("file:"))
            {
                completeURL = p_partialPathFromJson;
            }
            else
            {
                completeURL = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url") + p_partialPathFromJson;
            }

            return completeURL;
        }

        /// <summary>
        /// Generic over the callback type so the delegate can be checked for null; either check
        /// failing logs an error and returns false.
        /// </summary>
        protected bool CheckParams<T>(string partialPathFromJson, T callback)
        {
            if (String.IsNullOrEmpty(partialPathFromJson))
            {
                Debug.LogError("You cannot pass an empty Partial Path");
                return false;
            }

            if (callback == null)
            {
                Debug.LogError("You cannot pass a null CallBack");
                return false;
            }

            return true;
        }

        /// <summary>
        /// DynamicInvoke wraps an exception thrown by the callback in a TargetInvocationException,
        /// so e.Message here is the wrapper's message and the callback's exception is its inner
        /// exception. Catching it keeps a failing callback from aborting the coroutine.
        /// </summary>
        protected void InvokeCallback<T>(bool success, T result, object sender, AssetLoadRequest assetLoad, GetAssetCallback<T> callback)
        {
            try
            {
                callback.DynamicInvoke(success, result, sender, assetLoad);
            }
            catch (Exception e)
            {
                string messageError = this.GetType().Name + ": We have error when we download " + typeof(T) + " assetLoad.m_partialAssetPath = " + assetLoad.m_partialAssetPath + " m= " + e.Message;
                ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK
                    , "dynamic_asset_loader_callback_error", assetLoad.m_partialAssetPath, messageError, e);
            }
        }

        /// <summary>
        /// Every exit path of the callbacks below sets proceed, and the coroutine waits on that
        /// flag. The platform sent to the endpoint is fixed to "android".
        /// </summary>
        private IEnumerator DownloadAndLoadBundle(AssetLoadRequest loadRequest, BundleManifest manifest)
        {
            string platform = "android";

            bool proceed = false;

            // Used both as the request's failure callback and for an unsuccessful response inside
            // onComplete.
            Action onFail = () =>
            {
                Debug.LogErrorFormat("Failed when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT);
                proceed = true;
            };

            Action onTimeout = () =>
            {
                Debug.LogErrorFormat("Timeout when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT);
                proceed = true;
            };

            Action<CYDAVIKWebServicesResponse<BundleManifestPayload>> onComplete = (CYDAVIKWebServicesResponse<BundleManifestPayload> obj) =>
            {
                if (obj != null && obj.m_success)
                {
                    // An empty bundle list ends the wait at once, with the manifest left
                    // untouched.
                    if (obj.m_payload.m_bundleInfo.Count == 0)
                    {
                        Debug.LogErrorFormat("No bundle manifest was present when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT);
                        proceed = true;
                        return;
                    }

                    // Only the first entry whose key equals m_bundleKey is copied, field by field,
                    // into the shared manifest so the caller's reference sees the values.
                    foreach (var entry in obj.m_payload.m_bundleInfo)
                    {
                        if (entry.Key == loadRequest.m_bundleKey)
                        {
                            var entryManifest = entry.Value["manifest"];

                            manifest.Crc = entryManifest.Crc;
                            manifest.isPermanent = entryManifest.isPermanent;
                            manifest.IsRequired = entryManifest.IsRequired;
                            manifest.Key = entryManifest.Key;
                            manifest.labels = entryManifest.labels;
                            manifest.Name = entryManifest.Name;
                            manifest.PackageType = entryManifest.PackageType;
                            manifest.StoragePriority = entryManifest.StoragePriority;
                            manifest.Url = entryManifest.Url;
                            manifest.Version = entryManifest.Version;
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(manifest.Key))
                    {
                        // The Url from the entry is replaced by the "cdn_content_root_url" domain,
                        // a '/', and the path given for this bundle key in m_bundlePaths.
                        manifest.Url = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + "/" + obj.m_payload.m_bundlePaths[loadRequest.m_bundleKey];
                        Action onManifestFail = () =>
                        {
                            Debug.LogErrorFormat("Error when loading bundle manifest: bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT);
                            proceed = true;
                        };
                        Action onManifestDone = () =>
                        {
                            proceed = true;
                        };
                        // Both the done and the fail callbacks end the wait; WaitAssetFromBundle
                        // then reads the bundle by manifest.Key.
                        BundleLoadTool.Instance.LoadAllBundles(manifest, onManifestDone, onManifestFail, null, false);
                    }
                    else
                    {
                        // With no usable Key the wait ends without loading anything, and
                        // WaitAssetFromBundle reports failure.
                        proceed = true;
                    }
                }
                else
                {
                    onFail();
                }
            };

            Dictionary<string, string> bundleArgs = new Dictionary<string, string>();
            bundleArgs.Add("bundle_key", loadRequest.m_bundleKey);
            bundleArgs.Add("variant", loadRequest.m_variant);
            bundleArgs.Add("platform", platform);

            Dictionary<string, string> argsDict = new Dictionary<string, string>();
            // The arguments serialize as a two-element array: a one-element array holding the
            // bundle_key, variant and platform object, followed by m_bundleVersion.
            var args = new object[] { new object[] { bundleArgs }, loadRequest.m_bundleVersion };
            argsDict.Add(API_ENDPOINT_ARGUMENTS, JsonConvert.SerializeObject(args));

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<BundleManifestPayload>>(
                BUNDLE_PATH_ENDPOINT, argsDict, onComplete, onFail, onTimeout, 2);

            // WaitUntil checks the flag once per frame and has no timeout of its own; it relies on
            // onComplete, onFail or onTimeout being called.
            yield return new WaitUntil(() => proceed == true);
        }
    }
}
