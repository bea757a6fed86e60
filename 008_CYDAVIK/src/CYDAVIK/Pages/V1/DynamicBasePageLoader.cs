/*
 * Builds a page from a root prefab plus extra objects listed in a JSON text asset.
 * StartGetMainUIPrefab requests the root; when it arrives, InitController stores it and starts
 * loading the JSON. Each JSON entry is then instantiated asynchronously, renamed, parented under
 * the root and given components. m_pendingContent counts the outstanding loads, and the callback
 * that brings it to zero starts OnAllPendingContentInstantiated. That coroutine destroys content
 * from a previous load, waits a frame, notifies the page, passes each entry's dynamic parameters
 * to its handlers and hides the loading indicator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.AssetLoader;
using Newtonsoft.Json;
using System.Linq;
using CYDAVIK.UI.V1;

namespace CYDAVIK.Pages.V1
{
    public class DynamicBasePageLoader : BasePageLoader
    {
        protected AssetSourceType m_mainUIAssetSource;
        protected string m_mainUIBundleKey;
        protected string m_mainUIPrefabName;
        protected AssetLifeCycleType m_mainUILifeCycle;
        protected string m_mainUIBundlePackageName;
        protected DynamicPagesAdditionalContent m_dynamicPageAdditionalContent;
        protected TextAsset m_additionalContentTextAsset;

        /// <summary>
        /// Maps each JSON entry to its instantiated object, or to the page root for "self" entries.
        /// It is cleared and rebuilt on every JSON load.
        /// </summary>
        protected Dictionary<AdditionalContent, GameObject> m_loadedContent = new Dictionary<AdditionalContent, GameObject>();

        /// <summary>
        /// Number of entry instantiations still awaited. Completion starts when it returns to zero.
        /// </summary>
        int m_pendingContent = 0;

        /// <summary>
        /// Objects from an earlier load are kept here until the new content has all arrived, then
        /// destroyed.
        /// </summary>
        List<GameObject> m_contentToRemove = new List<GameObject>();

        public void StartGetMainUIPrefab(string assetBundleKey, string variant, string prefabName, string bundlePackageName, string additionalJsonName, AssetSourceType assetSource)
        {
            m_mainUIAssetSource = assetSource;
            m_mainUIBundleKey = assetBundleKey;
            m_mainUIBundlePackageName = bundlePackageName;
            m_mainUIPrefabName = bundlePackageName;
            m_additionalContentJson = additionalJsonName;

            // Each main prefab request starts with a zero count and a fresh map.
            m_pendingContent = 0;
            m_loadedContent = new Dictionary<AdditionalContent, GameObject>();

            var type = AssetLifeCycleType.REGULAR;

            // The persistent lifecycle is chosen when IsForPersistantContainer says so, otherwise
            // the regular one, and the choice is stored in m_mainUILifeCycle.
            if (IsForPersistantContainer())
            {
                type = AssetLifeCycleType.PERSISTENT;
            }

            m_mainUILifeCycle = type;
            // The loader itself is passed as the request sender, and OnUIGameObjectInstantiated
            // receives the instance.
            BundleStorage.instance.GetInstantiatedGameObject(
                assetBundleKey,
                OnUIGameObjectInstantiated,
                prefabName,
                this,
                false,
                false,
                assetSource
            );
        }
        public virtual void OnUIGameObjectInstantiated(bool isSuccess, GameObject gameObject, AssetBundleRequest request)
        {
            // On failure only a log is written. No JSON load or completion follows, so the loading
            // indicator is not hidden from here.
            if (!isSuccess)
            {
                Debug.Log(GetType() + ", Error during gameObject instantiate");
                return;
            }

            m_gameObjectInstance = gameObject;
            InitController(gameObject);
        }
        /// <summary>
        /// Stores the root and starts the asynchronous JSON load before returning, so the page
        /// component exists before its extra content does. A DynamicBasePage is added when the
        /// object has none.
        /// </summary>
        public override BasePage InitController(GameObject obj)
        {
            m_gameObjectInstance = obj;
            ExtractAdditionalAssets();

            var dynamicBasePage = obj.GetComponent<DynamicBasePage>();
            if (dynamicBasePage == null)
            {
                dynamicBasePage = obj.AddComponent<DynamicBasePage>();
            }

            return dynamicBasePage;
        }
        /// <summary>
        /// Same steps as InitController, but finds or adds a component of type T.
        /// </summary>
        public T InitControllerOfType<T>(GameObject obj) where T : BasePage
        {
            m_gameObjectInstance = obj;
            ExtractAdditionalAssets();

            var controller = obj.GetComponent<T>();
            if (controller == null)
            {
                controller = obj.AddComponent<T>();
            }

            return controller;
        }
        protected override void ExtractAdditionalAssets()
        {
            // The asset name comes from m_additionalContentJson and is looked up in the built-in
            // resources source. The result arrives in OnAdditionalAssetsTextLoaded.
            BundleStorage.instance.GetUnityObject<TextAsset>
            (
                m_additionalContentJson,
                OnAdditionalAssetsTextLoaded,
                AssetSourceType.RESOURCES_ALWAYS_IN_BUILD,
                null,
                null,
                false,
                false
            );
        }
        protected void OnAdditionalAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, AssetBundleRequest assetLoadRequest)
        {
            if (isSuccess)
            {
                if (assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
                {
                    // Objects from any earlier load are queued for removal and the map is cleared,
                    // so a repeat load replaces old content instead of adding to it.
                    foreach (var content in m_loadedContent)
                    {
                        m_contentToRemove.Add(content.Value);
                    }

                    m_loadedContent.Clear();

                    m_dynamicPageAdditionalContent = JsonConvert.DeserializeObject<DynamicPagesAdditionalContent>(assetLoaded.text);
                    m_additionalContentTextAsset = assetLoaded;

                    foreach (AdditionalContent item in m_dynamicPageAdditionalContent.m_additionalContent)
                    {
                        // The "self" match is exact and case-sensitive. Such entries reuse the
                        // root, load nothing and add nothing to the pending count.
                        if (!string.IsNullOrEmpty(item.m_hierarchyPath) && item.m_hierarchyPath.Equals("self"))
                        {
                            m_loadedContent.Add(item, m_gameObjectInstance);
                            continue;
                        }

                        // Enum.Parse ignores case here, so "resources" and "RESOURCES" match the
                        // same value. An unknown name throws.
                        AssetSourceType assetSource = (AssetSourceType)Enum.Parse(typeof(AssetSourceType), item.m_assetSource, true);
                        // The entry itself is the request sender, and OnGameObjectLoaded casts it
                        // back to learn where to place the object.
                        BundleStorage.instance.GetInstantiatedGameObject(item.m_bundleKey, OnGameObjectLoaded, item.m_prefabName, item, false, false, assetSource);

                        m_pendingContent++;
                    }

                    // Example: three entries, one of them "self", leave the count at 2, so
                    // completion waits for two callbacks. With all entries "self", or an empty
                    // list, completion starts at once.
                    if (m_pendingContent == 0)
                    {
                        StartCoroutine(OnAllPendingContentInstantiated());
                    }
                }
                else
                {
                    Debug.LogError("No additional content json found!");
                }
            }
            else
            {
                Debug.LogError("Error to load Additional text asset");
            }
        }
        protected void OnGameObjectLoaded(bool isSuccess, GameObject gameObject, AssetBundleRequest goRequest)
        {
            if (!isSuccess)
            {
                // A failed load is logged and counted as done, so the remaining loads can still
                // complete the page.
                Debug.LogErrorFormat("Could not instantiate game object from {0} - {1}", goRequest.bundleName, goRequest.assetName);
                m_pendingContent--;
                if (m_pendingContent == 0)
                {
                    StartCoroutine(OnAllPendingContentInstantiated());
                }
                return;
            }

            AdditionalContent content = (AdditionalContent)goRequest.sender;
            if (content == null)
            {
                Debug.LogError("Something is wrong. The sent content came back as null or not a content at all.");
                return;
            }

            m_pendingContent--;

            gameObject.name = content.m_instanceName;
            // Transform.Find treats the path as relative to the page root; for example
            // "Panel/Buttons" finds a grandchild.
            Transform parent = m_gameObjectInstance.gameObject.transform.Find(content.m_parentHierarchyPath);

            if (parent == null)
            {
                Debug.LogError("DynamicBasePageLoader, Hierarchy path not found");
                return;
            }

            // With worldPositionStays false, the prefab keeps its local position, rotation and
            // scale under the new parent.
            gameObject.transform.SetParent(parent, false);

            if (content.m_components != null)
            {
                foreach (var component in content.m_components)
                {
                    string comp = component.m_componentHandler;
                    // Each handler name is resolved with Type.GetType and added as a component, so
                    // type names must be resolvable that way.
                    gameObject.AddComponent(Type.GetType(comp));
                }
            }

            m_loadedContent.Add(content, gameObject);

            // Completion runs when the last pending piece arrives. A failed instantiate also
            // decrements the count and can trigger completion.
            if (m_pendingContent == 0)
            {
                StartCoroutine(OnAllPendingContentInstantiated());
            }
        }
        protected System.Collections.IEnumerator OnAllPendingContentInstantiated()
        {
            //delete all the overrides and add new ones
            for (int i = m_contentToRemove.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so that RemoveAt does not shift entries not yet visited.
                // The page root is skipped and stays in the list, because "self" entries put it in
                // the map.
                if (m_contentToRemove[i] != m_gameObjectInstance)
                {
                    Destroy(m_contentToRemove[i]);
                    m_contentToRemove.RemoveAt(i);
                }
            }

            yield return null;// waiting for a frame so that the custom component will be rebuild after parent assign

            // Receives whether a text asset is held, the asset itself and no request.
            OnAssetsTextLoaded(
                m_additionalContentTextAsset != null,
                m_additionalContentTextAsset,
                null
            );

            var dynamicBasePage = m_gameObjectInstance.GetComponent<DynamicBasePage>();
            // The page is notified before any handler gets its parameters, so at that point the
            // content exists but the handlers are not yet configured.
            dynamicBasePage.OnAllPendingContentInstantiated();

            foreach (var content in m_loadedContent)
            {
                if (content.Key.m_dynamicParameters != null)
                {
                    // Every handler on the object receives the entry's parameters, and "self"
                    // entries configure handlers on the root itself.
                    var handlers = content.Value.GetComponents<IAdditionalContentParametersHandler>();
                    foreach (var handler in handlers)
                    {
                        handler.HandleParameters(content.Key.m_dynamicParameters);
                    }
                }
            }

            // Once the reference is cleared, a later completion without a fresh JSON load passes
            // false to OnAssetsTextLoaded.
            m_additionalContentTextAsset = null;

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
    }
}
