/*
 * Loads Unity objects on request from several sources and caches downloaded asset bundles for
 * reuse. A source is chosen per request: Resources, prefabs under a Resources folder, bundle files
 * at paths from AssetPathConfig, or bundles described by manifests from a web endpoint. Downloaded
 * bundles go into a dictionary keyed by URL plus version. DownloadAssetBundle fills that
 * dictionary and GetAssetBundle reads it, so a download must finish before the lookup. Callers
 * build an AssetBundleRequest through the public entry points and get the result through a
 * callback with a success flag, the object and the request. A navigation event to a different
 * scene unloads every cached bundle and empties the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Error.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Fonts.V1;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assets.V2
{
    public class BundleStorage : MonoBehaviour
    {
        #region--------------fields----------------

        /// <summary>
        /// Cache of bundles loaded through DownloadAssetBundle, keyed by the URL followed by the
        /// version's decimal text. It is filled only by DownloadAssetBundle. Entries are removed
        /// one at a time by Unload, or all at once by UnloadBundles.
        /// </summary>
        private Dictionary<string, AssetBundleRef> m_assetbundleRefsDictionary;
        /// <summary>
        /// True only while UnloadBundles is running, so DownloadAssetBundle can log when a download
        /// starts during that window.
        /// </summary>
        private bool m_isUnloadingBundles;

        #endregion
        #region--------------properties----------------

        /// <summary>
        /// Set in Awake, so it points to whichever BundleStorage woke last. Calls made before any
        /// Awake see null.
        /// </summary>
        public static BundleStorage instance { get; private set;}
        #endregion
        #region--------------Methods----------------

        private void Awake()
        {
            // The dictionary is created here, not at the field, so GetAssetBundle and Unload need
            // Awake to have run before they can use it.
            instance = this;
            m_assetbundleRefsDictionary = new Dictionary<string, AssetBundleRef>();
            // Subscribes to scene navigation requests so that bundles are unloaded on a scene
            // change; OnDestroy removes the same handler.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        private void OnDestroy()
        {
            // Unsubscribes the handler added in Awake, so a destroyed component no longer receives
            // navigation events.
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        /// <summary>
        /// One cached bundle, with the URL and version that make up its dictionary key.
        /// UnloadBundles sets assetBundle to null after unloading it, before the entry is dropped.
        /// </summary>
        private class AssetBundleRef
        {
            public AssetBundle assetBundle;
            public int         version;
            public string      url;

            public AssetBundleRef(string strUrlIn, int intVersionIn)
            {
                url     = strUrlIn;
                version = intVersionIn;
            }
        }

        /// <summary>
        /// Reports a GameObject result: whether the load succeeded, the object (null on failure),
        /// and the request that was used.
        /// </summary>
        public delegate void GetGameObjectCallback(bool isSuccess, GameObject gameObject, AssetBundleRequest request);

        /// <summary>
        /// List form of the GameObject callback, carrying one request per object.
        /// </summary>
        public delegate void GetGameObjectListCallback(bool isSuccess, List<GameObject> gameObject, List<AssetBundleRequest> requestList);

        /// <summary>
        /// Generic callback used on every internal load path; the GameObject entry points wrap
        /// their callbacks into this form.
        /// </summary>
        public delegate void GetUnityObjectCallback<T>(bool isSuccess, T gameObject, AssetBundleRequest request) where T : UnityEngine.Object;

        #region--------------GetAssetBundle----------------

        /*
         Используется для получения AssetBundle из кэшированного листа
         Кэшириованый лист создаётся уже после того как был загружен бандл
         */
        public AssetBundle GetAssetBundle(string url, int version)
        {
            // The key joins the URL and the version text with no separator; for example
            // "bundles/ui" with version 3 becomes "bundles/ui3". It must match the key that
            // DownloadAssetBundle used when it stored the bundle.
            string  keyName  = url + version.ToString();
            AssetBundleRef bundleRef;
            if (m_assetbundleRefsDictionary.TryGetValue(keyName, out bundleRef))
            {
                return bundleRef.assetBundle;
            }

            // Null means the bundle was never downloaded under this URL and version, or was
            // unloaded since.
            return null;
        }

        #endregion

        /// <summary>
        /// Coroutine that downloads the bundle at url and stores it under url plus version. It
        /// returns nothing to the caller; after yielding on it, read the result with GetAssetBundle
        /// using the same url and version.
        /// </summary>
        public IEnumerator DownloadAssetBundle(AssetBundleRequest requestInfo, string url, int version)
        {
            // Same key rule as GetAssetBundle, so both methods agree on which entry belongs to a
            // download.
            string keyName = url + version.ToString();

            if (m_isUnloadingBundles)
            {
                // Only logs the overlap; the download still goes ahead.
                Debug.LogError(
                    "RACE CONDITION: new bundle is loaded during unloading bundles when changing the scene!");
            }

            // Если бандл уже загружен ранее то просто выходим из метода, "оставаясь" при этом в кешированом коде.
            if (m_assetbundleRefsDictionary.ContainsKey(keyName))
            {
                // The bundle is already cached, so no download runs; the coroutine waits one frame
                // and ends, and the caller's GetAssetBundle finds the existing entry.
                yield return null;
            }
            else
            {
                // Wait for the Caching system to be ready
                while (!Caching.ready)
                    yield return null;

                // Downloads for permanent bundles go through Unity's disk cache. All other
                // downloads use a plain WWW request that does not keep the bundle on disk.
                WWW www = null;
                if (requestInfo.bundleDescriptionWhenBuild.isPermanent)
                {
                    // The build-time CRC is passed twice: cast to int as the cache version, and as
                    // the checksum. A bundle with a changed CRC therefore gets a new cache entry
                    // instead of reusing the old file.
                    www = WWW.LoadFromCacheOrDownload(url, (int) requestInfo.bundleDescriptionWhenBuild.crc,
                        requestInfo.bundleDescriptionWhenBuild.crc);
                    // The using block disposes the WWW on every exit path, including the early
                    // yield break and the throw below.
                    using (www)
                    {
                        // Wait for download to complete
                        yield return www;
                        // Another request for the same key may have finished while this one was
                        // waiting, so the cached bundle is kept and this one ends here.
                        if (m_assetbundleRefsDictionary.ContainsKey(keyName))
                        {
                            Debug.Log("Key " + keyName + " already contained by m_assetbundleRefsDictionary");
                            // Ends without touching the newly downloaded bundle, so the existing
                            // entry stays the one that GetAssetBundle returns.
                            yield break;
                        }
                        // A failed download throws here, ending the coroutine before anything is
                        // cached, so GetAssetBundle keeps returning null for this key.
                        if (www.error != null)
                            throw new Exception("WWW error: " + www.error);

                        AssetBundleRef assetbundleRef = new AssetBundleRef(url, version);
                        assetbundleRef.assetBundle = www.assetBundle;
                        // Every asset name in the new bundle is logged as a warning before the
                        // bundle is cached.
                        string[] names = www.assetBundle.GetAllAssetNames();
                        foreach (var item in names)
                            Debug.LogWarning(item);
                        // Here we are store all computed keys of bundles on cache
                        m_assetbundleRefsDictionary.Add(keyName, assetbundleRef);
                    }
                }
                else
                {
                    // Non-permanent bundles are fetched directly each time they are not in the
                    // dictionary, with no Unity disk cache.
                    www = new WWW(url);
                    using (www)
                    {
                        // Wait for download to complete
                        yield return www;
                        // Failure handling matches the permanent branch: it throws, and no entry
                        // is added.
                        if (www.error != null)
                            throw new Exception("WWW error: " + www.error);

                        AssetBundleRef assetbundleRef = new AssetBundleRef(url, version);
                        assetbundleRef.assetBundle = www.assetBundle;

                        // The duplicate check comes after the download here, so an entry added by
                        // another request while this one was waiting is kept and this bundle is
                        // not stored.
                        if (m_assetbundleRefsDictionary.ContainsKey(keyName))
                            Debug.Log("Key " + keyName + " already contained by m_assetbundleRefsDictionary");
                        else
                        {
                            // The try guards Add, which throws ArgumentException if the key
                            // exists; the failure is only logged.
                            try
                            {
                                // Here we are store all computed keys of bundles on cache
                                m_assetbundleRefsDictionary.Add(keyName, assetbundleRef);
                            }
                            catch (System.Exception e)
                            {
                                Debug.Log("Key " + keyName + " was not added to m_assetbundleRefsDictionary " +
                                          e.Message);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Unloads the bundle.
        /// </summary>
        public void Unload(string url, int version, bool allObjects)
        {
            // Uses the same url plus version key as DownloadAssetBundle.
            string  keyName  = url + version.ToString();
            AssetBundleRef bundleRef;
            if (m_assetbundleRefsDictionary.TryGetValue(keyName, out bundleRef))
            {
                // Passing true also destroys the objects already loaded from this bundle; false
                // keeps them while the bundle is released.
                bundleRef.assetBundle.Unload(allObjects);
                bundleRef.assetBundle = null;
                // Removing the entry means a later DownloadAssetBundle for the same key downloads
                // the bundle again.
                m_assetbundleRefsDictionary.Remove(keyName);
            }
        }

        /// <summary>
        /// Coroutine form of a GameObject load. It ends only after the callback has run, and hands
        /// the callback a new instance instead of the loaded prefab.
        /// </summary>
        public IEnumerator WaitForGameObject(string bundleName, GetGameObjectCallback callback = null,
            string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false,
            bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR)
        {
            bool unityObjectRetrieved = false;

            // The WaitUntil reads the local flag through a closure, so it is released when the
            // wrapped callback below sets the flag.
            WaitUntil unityObjectRetrievedWait = new WaitUntil(delegate() { return unityObjectRetrieved; });

            GetUnityObjectCallback<GameObject> wrappedCallback = delegate(bool isSuccess, GameObject gameObject, AssetBundleRequest request)
            {
                if (callback != null)
                {
                    // The callback receives a clone made with Instantiate, which leaves the prefab
                    // from the bundle unchanged. A null object is passed on as null, with no
                    // clone.
                    callback(isSuccess, gameObject != null ? Instantiate(gameObject) : null, request);
                }
                unityObjectRetrieved = true;
            };

            // Runs the loading coroutine nested inside this one, then waits on the flag so that it
            // does not end before the callback has fired.
            yield return WaitForUnityObject(bundleName, wrappedCallback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource);
            yield return unityObjectRetrievedWait;
        }

        /// <summary>
        /// Main entry for non-API loads. It fills an AssetBundleRequest, settles the source to use,
        /// and then loads from Resources, from the bundles-only prefab folder, or from a bundle
        /// file, reporting through the callback.
        /// </summary>
        public IEnumerator WaitForUnityObject<T>(string bundleName, GetUnityObjectCallback<T> callback, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR, bool keepTheBundleReturnReferenceToIt = false) where T : UnityEngine.Object
        {
            // Создаём новый запрос
            AssetBundleRequest requestInfo = new AssetBundleRequest(bundleName, assetNameOrEmptyIfSameAsBundleName,
                recomendedSource, sender);
            requestInfo.inBackground = inBackground;
            requestInfo.loadBundleOnlyDoNotInstantiate = loadBundleOnlyDoNotInstantiate;
            requestInfo.sender = sender;
            // The branches below follow the source returned by AssetPathConfig, not
            // recomendedSource itself.
            requestInfo.targetAssetBundleSource =
                AssetPathConfig.instance.DetectTargetAssetsSource(recomendedSource);
            requestInfo.keepTheBundleReturnReferenceToIt = keepTheBundleReturnReferenceToIt;

            if (requestInfo.targetAssetBundleSource == AssetSourceType.RESOURCES_ALWAYS_IN_BUILD)
            {
                // Waits one frame before loading, so the callback never runs within the caller's
                // current frame.
                yield return null; // Strange but for compatibilty with all versions of Unity
                // The bundle name is used when the asset name is empty or is part of the bundle
                // name; otherwise the asset name is used. For example, bundle "hud_panel" with
                // asset "panel" gives "hud_panel", and with asset "icon" gives "icon".
                string assetPath = string.IsNullOrEmpty(requestInfo.assetName) || requestInfo.bundleName.Contains(requestInfo.assetName) ? requestInfo.bundleName : requestInfo.assetName; 
                requestInfo.fullPath = AssetPathConfig.instance.GetFullAssetBundlePath(assetPath, requestInfo.targetAssetBundleSource);
                // Resources.Load returns null when nothing of type T is at the path, which the
                // callback below reports as a failure.
                T asset = Resources.Load<T>(requestInfo.fullPath);

                if (callback != null)
                {
                    callback(asset != null, asset, requestInfo);
                }
            }
            else // Подготавливаем источник ресурса в зависимости от рекомендованного типа целевого ресурса
            {
                // Picks the variant bundle name for this asset and source; the rest of the request
                // depends on it.
                requestInfo.variant = AssetBundleVariantSelector.instance.SelectBundleName(bundleName, requestInfo.assetName, recomendedSource);

                // With no variant there is nothing to load, so the callback gets a failure and the
                // coroutine ends.
                if (requestInfo.variant == null)
                {
                    try
                    {
                        if (callback != null)
                        {
                            callback(false, null, requestInfo);
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the caller's callback are caught and reported to
                        // ErrorHandler, so they do not end the coroutine without a record.
                        string errorText = string.Format(
                            "{0}: Callback's unhandled excpetion when we can not load bundle = {1} m= {2}",
                            GetType().Name, requestInfo.variant, e.Message);
                        ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK,
                            "CallBackHandleIncorectlyCaseWhenBundleNotFinded", requestInfo.bundleName, errorText, e);
                    }

                    yield break;
                }
                
                // Resolves the variant to a full path for the selected source; the prefab path
                // uses it as well.
                requestInfo.fullPath = AssetPathConfig.instance.GetFullAssetBundlePath(requestInfo.variant,
                    requestInfo.targetAssetBundleSource);
                
                // When we do not work with bundle but work with prefabs
                if (requestInfo.targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
                {
                    // Prefab mode loads from Resources under the bundles-only prefab folder
                    // instead of from a bundle file.
                    yield return WaitForGetObjectFromResources<T>(requestInfo, callback);
                }
                else // Otherwise load bundle from anywhere: native catalog or from remote
                {
                    // Every other source goes through the bundle cache and DownloadAssetBundle.
                    yield return WaitForObjectFromBundle<T>(requestInfo, callback);
                }
            }
        }
        
        
        /// <summary>
        /// Waits for asset from AssetManager bundle.
        /// </summary>
        /// <returns>The for asset from bundle.</returns>
        /// <param name="bundleName">Bundle name.</param>
        /// <param name="assetNameOrEmptyIfSameAsBundleName">Asset name or empty if same as bundle name.</param>
        /// <param name="sender">Sender.</param>
        /// <param name="inBackground">If set to <c>true</c> in background.</param>
        /// <param name="loadBundleOnlyDoNotInstantiate">If set to <c>true</c> load bundle only do not instantiate.</param>
        public IEnumerator WaitAssetFromBundle<T>(string bundleName, GetUnityObjectCallback<T> callback = null, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR, bool keepTheBundleReturnReferenceToIt = false) where T : UnityEngine.Object
        {
            // An empty or null asset name falls back to the bundle name, so a bundle holding one
            // asset of the same name needs no asset name.
            assetNameOrEmptyIfSameAsBundleName = string.IsNullOrEmpty(assetNameOrEmptyIfSameAsBundleName) ? bundleName : assetNameOrEmptyIfSameAsBundleName;

            // Создаём новый запрос
            AssetBundleRequest requestInfo = new AssetBundleRequest(bundleName, assetNameOrEmptyIfSameAsBundleName, recomendedSource, sender);
            requestInfo.inBackground = inBackground;
            requestInfo.loadBundleOnlyDoNotInstantiate = loadBundleOnlyDoNotInstantiate;
            requestInfo.sender = sender;
            requestInfo.keepTheBundleReturnReferenceToIt = keepTheBundleReturnReferenceToIt;
            
            // There we have to specify bundle service endpoint
            requestInfo.targetAssetBundleSource = AssetSourceType.LOAD_FROM_WEB;
            // The variant and version code sent to the endpoint are the class constants, not
            // values chosen per request.
            requestInfo.variant = BUNDLE_VARIANT;
            requestInfo.bundleVersionCode = BUNDLE_VERSION_CODE;
            
            // will be populated with data
            CYDAVIK.Bundles.V2.BundleManifest manifest = new CYDAVIK.Bundles.V2.BundleManifest();
            
            // Now call endpoint
            yield return StartCoroutine(DownloadAndLoadBundle(requestInfo, manifest));

            // handle error when empty
            if (string.IsNullOrEmpty(manifest.Key))
            {
                // No manifest entry matched, or the request failed, so the callback gets a failure
                // with no object.
                InvokeCallback<T>(false, null, sender, requestInfo, callback);
            }
            else
            {
                // Looks up the bundle by manifest key in BundleLoadTool, which
                // DownloadAndLoadBundle asked to load it.
                var assetBundle = CYDAVIK.Bundles.V2.BundleLoadTool.Instance.GetAssetBundle(manifest.Key);
                var assets = assetBundle.LoadAllAssets();
                // Picks the first asset whose name equals the requested asset name. The "as T"
                // cast gives null when that asset is of another type, which is then reported as a
                // failure.
                T derivedObject = assets.FirstOrDefault(delegate(UnityEngine.Object asset) {
                   return asset.name == requestInfo.assetName;
                }) as T;
                
                bool successLoading = true;
                if (derivedObject == null)
                {
                    successLoading = false;
                }

                InvokeCallback<T>(successLoading, derivedObject, sender, requestInfo, callback);
            }
        }

        /// <summary>
        /// Shared callback call for the API path. Exceptions thrown inside the call are caught and
        /// logged as a warning instead of stopping the coroutine.
        /// </summary>
        private void InvokeCallback<T>(bool success, T result, object sender, AssetBundleRequest assetLoad, GetUnityObjectCallback<T> callback) where T : UnityEngine.Object
        {
            try
            {
                callback(success, result, assetLoad);
            }
            catch (Exception e)
            {
                string errorText = string.Format(
                    "{0}: We have error when we download assetLoad.fullPath = {1}, error message: {2}",
                    GetType().Name, assetLoad.fullPath, e.Message);
                Debug.LogWarning(errorText);
            }
        }

        /// <summary>
        /// Asks the bundle endpoint for manifests of the requested bundle, copies the matching
        /// manifest into the given object, and starts BundleLoadTool loading it. The coroutine ends
        /// once proceed is set, whether the request succeeded, failed or timed out.
        /// </summary>
        private IEnumerator DownloadAndLoadBundle(AssetBundleRequest loadRequest, CYDAVIK.Bundles.V2.BundleManifest manifest)
        {
            // The platform sent to the endpoint and shown in every log below is this fixed string.
            string platform = "android";
            // Each way out of the request sets this flag: failure, timeout, empty payload, no
            // matching key, and the load completing or failing. The WaitUntil at the end needs one
            // of them to run.
            bool proceed = false;

            Action onFail = delegate()
            {
                Debug.LogErrorFormat("Failed when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.",
                    loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
                proceed = true;
            };
            
            Action onTimeout = delegate()
            {
                Debug.LogErrorFormat("Timeout when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.",
                    loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
                proceed = true;
            };
            
            Action<CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.Bundles.V2.BundleManifestPayload>> onComplete = delegate(CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.Bundles.V2.BundleManifestPayload> obj)
            {
                if (obj != null && obj.m_success)
                {
                    // A successful response with no bundle entries is logged as an error. proceed
                    // is set with the manifest still unfilled, so the caller sees an empty Key.
                    if (obj.m_payload.m_bundleInfo.Count == 0)
                    {
                        Debug.LogErrorFormat("No bundle manifest was present when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.",
                            loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
                        
                        proceed = true;
                    }
                    else
                    {
                        // Only the entry whose key equals the requested bundle name is used. Its
                        // fields are copied one by one because the caller holds a reference to the
                        // manifest object and reads it after this coroutine ends.
                        foreach (var item in obj.m_payload.m_bundleInfo)
                        {
                            if (item.Key == loadRequest.bundleName)
                            {
                                var delivered = item.Value["manifest"];
                                manifest.Crc = delivered.Crc;
                                manifest.isPermanent = delivered.isPermanent;
                                manifest.IsRequired = delivered.IsRequired;
                                manifest.Key = delivered.Key;
                                manifest.labels = delivered.labels;
                                manifest.Name = delivered.Name;
                                manifest.PackageType = delivered.PackageType;
                                manifest.StoragePriority = delivered.StoragePriority;
                                manifest.Url = delivered.Url;
                                manifest.Version = delivered.Version;
                                break;
                            }
                        }
                        
                        if (!string.IsNullOrEmpty(manifest.Key))
                        {
                            // Replaces the copied Url with the CDN content root, a slash, and this
                            // bundle's path from the payload's bundle path map, looked up by
                            // bundle name.
                            manifest.Url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + obj.m_payload.m_bundlePaths[loadRequest.bundleName];
                            Action onLoadFail = delegate()
                            {
                                Debug.LogErrorFormat("Error when loading bundle manifest: bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.",
                                    loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
                                proceed = true;
                            };

                            Action onLoadComplete = delegate()
                            {
                                proceed = true;
                            };
                            
                            // Passes the filled manifest to BundleLoadTool. proceed is set only
                            // when it reports completion or failure, so the coroutine keeps
                            // waiting until then.
                            CYDAVIK.Bundles.V2.BundleLoadTool.Instance.LoadAllBundles(
                                manifest,
                                onLoadComplete, 
                                onLoadFail,
                                null,
                                false
                                );
                        }
                        else
                        {
                            // No entry matched the bundle name. The coroutine ends with an empty
                            // manifest Key, which WaitAssetFromBundle reports as a failure.
                            proceed = true;
                        }
                    }
                }
                else
                {
                    onFail();
                }
            };
            
            
            // Each bundle query is one dictionary with bundle_key, variant and platform.
            Dictionary<string, string> bundleArgs = new Dictionary<string, string>();
            bundleArgs.Add("bundle_key", loadRequest.bundleName);
            bundleArgs.Add("variant", loadRequest.variant);
            bundleArgs.Add("platform", platform);
            
            Dictionary<string, string> argsDict = new Dictionary<string, string>();
            // The arguments are a JSON array holding a one-element array of queries, then the
            // version code, for example
            // [[{"bundle_key":"ui","variant":"...","platform":"android"}],1]. The serialized text
            // is sent under the "arguments" key.
            var args = new object[] {new[] {bundleArgs}, loadRequest.bundleVersionCode};
            argsDict.Add(API_ENDPOINT_ARGUMENTS, JsonConvert.SerializeObject(args));
            
            // onFail is used both as the request's failure callback and for unsuccessful responses
            // inside onComplete.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.Bundles.V2.BundleManifestPayload>>
                (BUNDLE_PATH_ENDPOINT, argsDict, onComplete, onFail, onTimeout, 2);

            // Wait until web bundles delivery was completed
            yield return new WaitUntil(() => proceed);
        }

        #region--------------HandleSC----------------

        /// <summary>
        /// Handles the part when listener receive event NavigationEventRequestedSC, that's mention, that to change current scene need to call
        /// Transmitter.instance.Transmit(new NavigationEventRequestedSC(CYDAVIK.Core.V1.Scenes.SceneName.scEmptyScene, false));
        /// If compared scenes are different, all bundles are unloaded
        /// </summary>
        public void HandleSC(NavigationEventRequestedSC command)
        {
            // Bundles are unloaded only when the target scene differs from the last scene;
            // navigating to the same scene keeps the cache.
            if (command.m_lastScene != command.m_scene)
            {
                UnloadBundles();
            }
        }


        /// <summary>
        /// Unloads all bundles
        /// </summary>
        private void UnloadBundles()
        {
            // The flag is raised for the whole unload so that DownloadAssetBundle can detect an
            // overlap.
            m_isUnloadingBundles = true;

            if (m_assetbundleRefsDictionary != null && m_assetbundleRefsDictionary.Count > 0)
            {
                foreach (var item in m_assetbundleRefsDictionary)
                {
                    AssetBundleRef assetBundle = item.Value;
                    if (assetBundle.assetBundle != null)
                    {
                        // Unload(true) also destroys every object already loaded from the bundle,
                        // so instances that depend on its assets lose them when the scene changes.
                        assetBundle.assetBundle.Unload(true);
                        assetBundle.assetBundle = null;
                    }
                }

                // The dictionary is cleared after the loop; removing entries inside the foreach
                // would throw InvalidOperationException.
                m_assetbundleRefsDictionary.Clear();
            }

            m_isUnloadingBundles = false;
        }

        #endregion

        #endregion
        /// <summary>
        /// Version code sent with endpoint requests and stored in API requests.
        /// </summary>
        public const int BUNDLE_VERSION_CODE = 1;
        /// <summary>
        /// Endpoint name passed to WebServicesWrapper and shown in the failure logs.
        /// </summary>
        public const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
        /// <summary>
        /// Variant sent for every API bundle request.
        /// </summary>
        public const string BUNDLE_VARIANT = "THIS_VERSIONS_VARIANT";
        /// <summary>
        /// Key under which the JSON argument array is sent.
        /// </summary>
        public const string API_ENDPOINT_ARGUMENTS = "arguments";
        #region--------------old_API----------------

        /// <summary>
        /// Loads only the bundle and gives the callback a null object; the caller learns success
        /// and receives the request.
        /// </summary>
        public void GetReferenceToTheBundle(string bundleName, GetGameObjectCallback callback = null, object sender = null, bool inBackground = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR, bool justGetReferenceToBundle = true)
        {
            // A null callback is accepted only for background loads, where nobody waits for the
            // result; otherwise the call is logged and dropped.
            if (callback == null && !inBackground) 
            {
                Debug.LogError("It seems callback for this params can not be null!!!");
                return;
            }
            // Wrap our callback to proper 
            GetUnityObjectCallback<GameObject> wrappedCallback = delegate(bool isSuccess, GameObject unityObject, AssetBundleRequest request)
            {
                if (callback != null)
                {
                    callback(isSuccess, null, request);
                }
            };
            
            // "NoAsset" fills the asset name, and true sets loadBundleOnlyDoNotInstantiate, so the
            // request loads the bundle without taking an asset from it.
            PrepareAndLoadBundle(bundleName, wrappedCallback, "NoAsset", sender, inBackground, true, recomendedSource);
        }

        private void PrepareAndLoadBundle<T>(string bundleName, GetUnityObjectCallback<T> callback, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR) where T : UnityEngine.Object
        {
            // API sources go through the web endpoint path, and all others through
            // WaitForUnityObject. Both start their own coroutine on this component and keep the
            // bundle reference.
            if (recomendedSource == AssetSourceType.LOAD_FROM_API)
            {
                StartCoroutine(WaitAssetFromBundle(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource, true));
            }
            else
            {
                StartCoroutine(WaitForUnityObject(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, 
                    loadBundleOnlyDoNotInstantiate, recomendedSource, true));
            }
        }


        public void GetInstantiatedGameObject(string bundleName, GetGameObjectCallback callback = null,
            string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false,
            bool loadBundleOnlyDoNotInstantiate = false,
            AssetSourceType recomendedSource = AssetSourceType.REGULAR,
            bool keepTheBundleReturnReferenceToIt = false)
        {
            // A null callback is accepted only when the request is both in the background and
            // bundle-only. For example, inBackground true with loadBundleOnlyDoNotInstantiate
            // false is rejected and returns here.
            if (callback == null && (!inBackground || !loadBundleOnlyDoNotInstantiate))
            {
                Debug.LogError("It seems callback for this params can not be null!!!");
                return;
            }
            
            GetUnityObjectCallback<GameObject> wrappedCallback = delegate(bool isSuccess, GameObject unityObject,
                AssetBundleRequest request)
            {
                // Stays null on failure, so the caller's success flag below depends on whether an
                // instance was made, not on the load result alone.
                GameObject instance = null;
                if (isSuccess)
                {
                    // Just determine it every time is ugly but workable
                    if (request.targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
                    {
                        // IN this case we come here with no gameObject
                        instance = InstantiatePrefabByName(request);
                    }
                    else if (request.targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
                    {
                        // Objects from the local repository are cloned without the font step used
                        // for other sources.
                        instance = Instantiate(unityObject);
                    }
                    else
                    {
                        instance = Instantiate(unityObject);
                        // Fonts are restored on the clone only when a RuntimeFontRestorer exists.
                        if (RuntimeFontRestorer.instance != null)
                        {
                            RuntimeFontRestorer.instance.RestoreFonts(instance);
                        }
                    }
                }

                if (callback != null)
                {
                    callback(instance != null, instance, request);
                }
            };

            // Forwards to GetUnityObject, which starts the right coroutine; this method returns
            // before anything is loaded.
            GetUnityObject<GameObject>(bundleName, wrappedCallback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground,
                loadBundleOnlyDoNotInstantiate, recomendedSource, keepTheBundleReturnReferenceToIt);
        }

        private GameObject InstantiatePrefabByName(AssetBundleRequest requestInfo)
        {
            GameObject instance = null;
            // Here we workaround prefab location
            string variant = AssetBundleVariantSelector.instance.SelectBundleName(requestInfo.bundleName, requestInfo.assetName, requestInfo.targetAssetBundleSource); 
            // The path is the bundles-only prefab folder, then the variant, then the asset name;
            // for example variant "ui_hd" and asset "panel" give
            // "!PrefabsForBundlesOnly/ui_hd/panel".
            string name = "!PrefabsForBundlesOnly/" + variant + "/" + requestInfo.assetName;
            // The instantiation runs on the sender when it is a MonoBehaviour, otherwise on this
            // component.
            var behaviour = requestInfo.sender is MonoBehaviour ? requestInfo.sender as MonoBehaviour : this;
            instance = behaviour.InstantiatePrefabByName(name, false);

            // A missing prefab is both tracked through ErrorHandler and logged, and null is
            // returned.
            if (instance == null)
            {
                string errorText = string.Format("{0}: Can not load prefab for requestInfo.variant = {1} bundleName = {2} assetName = {3}", GetType().Name, requestInfo.variant, requestInfo.bundleName, requestInfo.assetName);
                ErrorHandler.TrackError(ErrorCategory.CAN_NOT_LOAD_RES, "CannotLoadPreab", requestInfo.bundleName, errorText);
                Debug.LogError(errorText);
            }

            return instance;
        }

        /// <summary>
        /// Finds the bundle in an already fetched manifest payload, downloads it through the cache,
        /// loads the named asset and passes a new instance to the callback.
        /// </summary>
        public IEnumerator GetInstantiatedGameObjectFromPreLoadedBundle(string bundleName,
            string assetName,
            AssetBundleRequest requestInfo,
            UnityBundleInfoContainer manifestPayload,
            GetGameObjectCallback callback)
        {
            UnityEngine.Object obj = null;
            AssetBundle bundle = null;
            CYDAVIK.Bundles.V2.BundleManifest manifest = new CYDAVIK.Bundles.V2.BundleManifest();
            GameObject go = null;
            string key = string.Empty;
            
            // On a match the passed requestInfo is replaced by one built from the manifest. With
            // no match the manifest keeps its new, unfilled state and the Key check below decides
            // what happens.
            foreach (var item in manifestPayload.m_info)
            {
                if (item.Key == bundleName)
                {
                    key = item.Key;
                    manifest = item.Value["manifest"];
                    requestInfo = new AssetBundleRequest(manifest, assetName);
                    break;
                }
            }

            if (!string.IsNullOrEmpty(manifest.Key))
            {
                // The URL is the CDN content root, a slash, and the bundle's path from the
                // payload, looked up by the matched key.
                manifest.Url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + manifestPayload.m_bundlePaths[key]; 
                requestInfo.bundleUrl = manifest.Url;
                
                // The manifest version becomes part of the cache key, so the GetAssetBundle call
                // below must use the same URL and version.
                yield return StartCoroutine(DownloadAssetBundle(requestInfo, manifest.Url, manifest.Version));
                bundle = GetAssetBundle(manifest.Url, manifest.Version);

                if (bundle != null)
                {
                    // An empty asset name falls back to the bundle name, as on the other bundle
                    // paths.
                    string assetNameOrBundleName = string.IsNullOrEmpty(requestInfo.assetName)
                        ? requestInfo.bundleName
                        : requestInfo.assetName;
                    obj = bundle.LoadAsset(assetNameOrBundleName);
                }
                else
                {
                    Debug.LogError("WaitForGetInstantiateGameObjectBundle sender==null");
                }

                if (obj != null)
                {
                    // The "as GameObject" cast gives null when the loaded asset is not a
                    // GameObject, and the callback then reports a failure.
                    go = UnityEngine.Object.Instantiate(obj) as GameObject;
                }
                else
                {
                    Debug.LogError("WaitForGetInstantiateGameObjectBundle sender==null");
                }

                try
                {
                    // The callback runs on every outcome, with success only when an instance was made.
                    if (callback != null)
                    {
                        callback(go != null, go, requestInfo);
                    }
                }
                catch (Exception e)
                {
                    string errorText = GetType().Name +
                        ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
                    ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "HandleBundleLoadError",
                        requestInfo.bundleName, errorText, e);
                }
            }
            else
            {
                // No entry matched, so the callback is never called on this path; the caller only
                // gets this log.
                Debug.LogError("key " + manifest.Key + " not present for bundle " + bundleName);
            }
        }

        /// <summary>
        /// Generic form of the preloaded-bundle path. It gives the loaded asset itself, not a
        /// clone, and copies sender into the request.
        /// </summary>
        public IEnumerator GetInstantiatedObjectFromPreloadedBundle<T>(string bundleName, string assetName,
            AssetBundleRequest requestInfo, UnityBundleInfoContainer manifestPayload, GetUnityObjectCallback<T> callback, object sender = null) where T : UnityEngine.Object
        {
            T obj = null;
            AssetBundle bundle = null;
            CYDAVIK.Bundles.V2.BundleManifest manifest = new CYDAVIK.Bundles.V2.BundleManifest();
            string key = string.Empty;

            foreach (var item in manifestPayload.m_info)
            {
                if (item.Key == bundleName)
                {
                    key = item.Key;
                    manifest = item.Value["manifest"];
                    requestInfo = new AssetBundleRequest(manifest, assetName);
                    break;
                }
            }

            // sender is set after the lookup so that it stays on the request built from the
            // manifest.
            requestInfo.sender = sender;

            if (!string.IsNullOrEmpty(manifest.Key))
            {
                manifest.Url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + manifestPayload.m_bundlePaths[key]; 
                requestInfo.bundleUrl = manifest.Url; 

                yield return StartCoroutine(DownloadAssetBundle(requestInfo, manifest.Url, manifest.Version));

                bundle = GetAssetBundle(manifest.Url, manifest.Version);

                if (bundle != null)
                {
                    string assetNameOrBundleName = string.IsNullOrEmpty(requestInfo.assetName) ? requestInfo.bundleName : requestInfo.assetName;
                    // LoadAsset<T> returns null when no asset of type T has that name, and the
                    // callback reports that as a failure.
                    obj = bundle.LoadAsset<T>(assetNameOrBundleName);
                }
                else
                {
                    Debug.LogError("WaitForGetInstantiateGameObjectBundle sender==null");
                }

                try
                {
                    if (callback != null)
                    {
                        callback(obj != null, obj, requestInfo);
                    }
                }
                catch (Exception e)
                {
                    string errorText = GetType().Name +
                        ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
                    ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "HandleBundleLoadError",
                        requestInfo.bundleName, errorText, e);
                }
            }
            else
            {
                // As in the GameObject form, the callback does not run when the bundle is missing
                // from the payload.
                Debug.LogError("key " + manifest.Key + " not present for bundle " + bundleName);
            }
        }
        
        public void GetInstantiatedGameObjectFromPreLoadedBundle(string bundleName, GetGameObjectCallback callback)
        {

        }

        /// <summary>
        /// Starts the coroutine that matches the source: API sources go to WaitAssetFromBundle, the
        /// rest to WaitForUnityObject. Results come only through the callback.
        /// </summary>
        public void GetUnityObject<T>(string bundleName, GetUnityObjectCallback<T> callback, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR, bool keepTheBundleReturnReferenceToIt = false) where T : UnityEngine.Object
        {
            // Unlike GetInstantiatedGameObject, this check only logs and then carries on with the
            // load.
            if (callback == null && (!inBackground || !loadBundleOnlyDoNotInstantiate))
            {
                Debug.LogError("It seems callback for this params can not be null!!!");
            }
            
            if (recomendedSource == AssetSourceType.LOAD_FROM_API)
            {
                StartCoroutine(WaitAssetFromBundle(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource, keepTheBundleReturnReferenceToIt));
            }
            else
            {
                StartCoroutine(WaitForUnityObject(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource, keepTheBundleReturnReferenceToIt));
            }
            
        }

        /// <summary>
        /// Overload that takes the source before the optional parameters; it forwards with
        /// keepTheBundleReturnReferenceToIt set to false.
        /// </summary>
        public void GetUnityObject<T>(string bundleName, GetUnityObjectCallback<T> callback, AssetSourceType recomendedSource, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false) where T : UnityEngine.Object
        {
            GetUnityObject(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource, false);
        }
        #endregion

        #region--------------PrivateMethods----------------

        /// <summary>
        /// Waits for load using CacheControl and return asset of type <see cref="T"/>
        /// </summary>
        /// <returns>The for bundle async.</returns>
        private IEnumerator WaitForObjectFromBundle<T>(AssetBundleRequest requestInfo, GetUnityObjectCallback<T> callback) where T : UnityEngine.Object
        {
            // Wait for the Caching system to be ready
            while (!Caching.ready)
                yield return null;

            // Now we can generate fully qualified path that contains variant 
            string nameWithFullVariant = requestInfo.variant;

            // The build-time description of the variant comes from the info storage for the
            // selected source. It supplies keyTemp for the file name and isPermanent and crc for
            // DownloadAssetBundle.
            AssetInfoStorage infoStorage =
                AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(requestInfo.targetAssetBundleSource);

            requestInfo.bundleDescriptionWhenBuild = infoStorage.GetDescritption(requestInfo.variant);

            // The file name is the variant, a dot and the description's keyTemp; for example
            // variant "ui_hd" with keyTemp "ab12" gives "ui_hd.ab12", which AssetPathConfig turns
            // into a full path.
            string url = AssetPathConfig.instance.GetFullAssetBundlePath(
                nameWithFullVariant + "." + requestInfo.bundleDescriptionWhenBuild.keyTemp,
                requestInfo.targetAssetBundleSource);
            if (requestInfo.targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
            {
                Debug.LogError("Critical error: you try load bundle from local git repository on mobile device???");
                // UnityEditor Only paths requires to have file:// in http request
                url = "file://" + url;
                url = url.Replace("/Assets/../", "/");
            }

            T obj = null;
            AssetBundle bundle = null;
            requestInfo.bundleUrl = url;
            // bundleVersionCode is the version part of the cache key here, so the download and the
            // lookup on the next line must both use it.
            yield return StartCoroutine(DownloadAssetBundle(requestInfo, url, requestInfo.bundleVersionCode));
            bundle = GetAssetBundle(url, requestInfo.bundleVersionCode);
            if (bundle != null)
            {
                string assetNameOrBundleName = string.IsNullOrEmpty(requestInfo.assetName)
                    ? requestInfo.bundleName
                    : requestInfo.assetName;
                // LoadAsset without a type returns any object with that name; the "as T" cast
                // gives null when its type does not match.
                obj = bundle.LoadAsset(assetNameOrBundleName) as T;
            }
            else
            {
                Debug.LogError("WaitForGetInstantiateGameObjectBundle sender==null");
            }

            try
            {
                // The callback runs on every outcome. A bundle-only request succeeds when the
                // bundle loaded, any other when an asset of type T was loaded.
                if (callback != null)
                {
                    // A bundle-only request succeeds when the bundle loaded, even though obj may
                    // be null. Any other request succeeds only when an asset of type T was loaded.
                    callback(requestInfo.loadBundleOnlyDoNotInstantiate ? bundle != null : obj != null, obj, requestInfo);
                }
            }
            catch (Exception e)
            {
                string errorText = GetType().Name +
                    ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
                ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "HandleBundleLoadError",
                    requestInfo.bundleName, errorText, e);
            }
        }

        /// <summary>
        /// Gets the asset from resources by source..
        /// </summary>
        private IEnumerator WaitForGetObjectFromResources<T>(AssetBundleRequest requestInfo, GetUnityObjectCallback<T> callback) where T : UnityEngine.Object // working with local storage
        {
            // Waits one frame so that this path, like the others, never calls back within the
            // caller's frame.
            yield return null; // Strange but for compatibilty with all versions of Unity
            // A background, bundle-only request needs nothing here because prefabs are already in
            // the build, so it reports success with a null object and stops.
            if (requestInfo.loadBundleOnlyDoNotInstantiate && requestInfo.inBackground)
            {
                Debug.LogWarning("Skip loading object in prefab and because it is 'loadBundleOnlyDoNotInstantiate' and 'inBackground' - because it is no sense - object already in build");
                try
                {
                    if (callback!=null)
                    {
                        callback(true, null, requestInfo);
                    }
                    yield break;
                }
                catch (Exception e)
                {
                    string errorText = GetType().Name +
                        ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
                    ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK,
                        "ErrorWneSkipPrefabInBackgroundLoading", requestInfo.bundleName, errorText, e.StackTrace);
                }
            }
            
            string nameWithFullVariant = AssetBundleVariantSelector.instance.SelectBundleName(requestInfo.bundleName, requestInfo.assetName, requestInfo.targetAssetBundleSource);
            // Loads from Resources using the same folder, variant and asset name layout as
            // InstantiatePrefabByName.
            T unityObject = Resources.Load<T>("!PrefabsForBundlesOnly/" + nameWithFullVariant + "/" + requestInfo.assetName);
            try
            {
                if (callback!=null)
                {
                    // Success means a T was found at the path; otherwise the callback gets false
                    // and null.
                    callback(unityObject != null, unityObject, requestInfo);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the callback are logged with their stack and also tracked
                // through ErrorHandler.
                Debug.LogException(e);
                string errorText = GetType().Name +
                    ": We have error when we download bundle requestInfo.variant = " +
                    requestInfo.variant + " m= " + e.Message;
                ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK,
                    "ErrorWneSkipPrefabInBackgroundLoading", requestInfo.bundleName, errorText, e.StackTrace);
            }

            yield break;
        }

        #endregion
    }
}
