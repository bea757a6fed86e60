using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;

/// <summary>
/// Base for one page inside a grouped loader. A page starts hidden and is shown or hidden by its
/// loader through ShowPage.
/// </summary>
public class GroupedPage : BasePageWithParameters
{
    protected System.Action<string> m_OnLoadComplete;
    protected GameObject m_contentCameraObject;
    protected readonly string CONTENT_CAMERA_OBJ_NAME = "ContentCamera";

    protected override void Awake()
    {
        base.Awake();
        // Hides the page as soon as it exists, so a page that finishes loading before it is chosen
        // never flashes on screen.
        ShowPage(false);
    }

    /// <summary>
    /// Set the on load callback for this instantiated prefab request
    /// </summary>
    public void SetOnLoadedCallback (System.Action<string> onLoad)
    {
        m_OnLoadComplete = onLoad;
    }

    /// <summary>
    /// Add additional data from BasepageContent to this page
    /// </summary>
    /// <param name="basePageContent">Base page content.</param>
    public override void AddAdditionalData(BasePageContent basePageContent)
    {
        base.AddAdditionalData(basePageContent);
    }

    /// <summary>
    /// True only while the content camera found by the last ShowPage call is active. It stays false
    /// until ShowPage has run once.
    /// </summary>
    public bool IsShowing
    {
        get
        {
            bool value = false;

            if (m_contentCameraObject != null && m_contentCameraObject.activeInHierarchy)
            {
                value = true;
            }

            return value;
        }
    }


    /// <summary>
    /// Shows or hides the page by alpha and input on the CanvasGroup, and turns any child named
    /// ContentCamera on or off. The CanvasGroup must be on the same object.
    /// </summary>
    public void ShowPage(bool p_show)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        if (p_show)
        {
            canvasGroup.alpha = 1f;
        }
        else
        {
            canvasGroup.alpha = 0f;
        }
        canvasGroup.interactable = p_show;
        canvasGroup.blocksRaycasts = p_show;

        // Walks only the direct children of the first Transform found, which is this object's own,
        // so a ContentCamera nested deeper is not found.
        foreach (Transform child in GetComponentInChildren<Transform>(true))
        {
            if (child.gameObject.name == CONTENT_CAMERA_OBJ_NAME)
            {
                m_contentCameraObject = child.gameObject;
                child.gameObject.SetActive(p_show);
            }
        }
    }

    public virtual void SetContentCamera(Camera _camera)
    {
    }

    public virtual void InitPage()
    {
    }
}

/// <summary>
/// Shape of the JSON in m_jsonPrefabData: a list of pages under "group_prefabs".
/// </summary>
public class GroupedPagesJson
{
    [JsonProperty("group_prefabs")]
    public List<PagePrefabs> m_prefabs;
}

public class PagePrefabs
{
    [JsonProperty("pageName")]
    public string m_pageName;
    [JsonProperty("portrait")]
    public string m_portrait;
    [JsonProperty("landscape")]
    public string m_landscape;
    [JsonProperty("additionalContent")]
    public string m_additionalContent;

    /// <summary>
    /// Not read from JSON. It is set at load time to the path actually requested, and later matched
    /// against the instantiated object's name.
    /// </summary>
    public string m_prefabUsed;
}

/// <summary>
/// Loads every page of a group from bundles, keeps one page visible as m_currentPage, and switches
/// or frees pages on LoadPageSC and ReleaseMemorySC.
/// </summary>
public abstract class GroupedPagesLoader : BasePageLoader
{
    [SerializeField]
    protected TextAsset m_jsonPrefabData;
    protected List<PagePrefabs> prefabs;
    /// <summary>
    /// Maps page name to its controller. A value becomes null after its object is destroyed, which
    /// HandleSC treats as "must be loaded again".
    /// </summary>
    protected Dictionary<string, GroupedPage> pages = new Dictionary<string, GroupedPage>();
    protected string m_currentPage = string.Empty;

    [SerializeField]
    protected Transform m_prefabsRoot;

    protected override void Awake()
    {
        // Runs on Awake, so prefabs exists before any load. A missing TextAsset or JSON without
        // "group_prefabs" leaves nothing to load.
        GroupedPagesJson groupedPages = JsonConvert.DeserializeObject<GroupedPagesJson>(m_jsonPrefabData.text);
        prefabs = groupedPages.m_prefabs;
    }

    /// <summary>
    /// Listeners are bound to enabled state, so a disabled loader ignores navigation and memory
    /// commands.
    /// </summary>
    private void OnEnable()
    {
        Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
        Transmitter.instance.AddListener<ReleaseMemorySC>(HandleSC);
    }

    private void OnDisable()
    {
        Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
        Transmitter.instance.RemoveListener<ReleaseMemorySC>(HandleSC);
    }

    /// <summary>
    /// Calls instantiation of prefabs from bundle.
    /// </summary>
    protected virtual void InstantiatePrefabs()
    {
        if (m_prefabsRoot == null)
        {
            Debug.LogWarning("Parent transform is null. Prefabs will be instantiated at scene's root.");
        }

        if (prefabs == null || prefabs.Count == 0)
        {
            Debug.LogError("Can't isntatiate prefabs, List is empty");
            return;
        }
        if (prefabs.Count == 1)
        {
            Debug.LogWarning("Only one prefab in list for GroupedPages, use BasePage instead.");
        }

        // The flag is true on tablets, and line 198 then takes the landscape path. The checks
        // below test the same field that is then requested.
        bool isPortraitMode = QualityManager.GetDeviceType() == HandheldType.TABLET;

        // A page name given in the navigation parameters wins. Otherwise the first requested page
        // becomes current.
        if (SceneLoader.instance.navigateParameters.ContainsKey("pageName"))
        {
            m_currentPage = SceneLoader.instance.navigateParameters["pageName"];
        }

        for (int i = 0; i < prefabs.Count; ++i)
        {
            PagePrefabs pagePrefab = prefabs[i];

            //Check if there is at least one path set for the prefab
            if (string.IsNullOrEmpty(pagePrefab.m_portrait) && string.IsNullOrEmpty(pagePrefab.m_landscape))
            {
                Debug.LogError("Can't instatiate prefab for page " + pagePrefab.m_pageName + ", both portrait and landscape prefabs are empty");
                continue;
            }

            if (!isPortraitMode)
            {
                if (string.IsNullOrEmpty(pagePrefab.m_portrait))
                {
                    Debug.LogError("No portrait prefab available for " + pagePrefab.m_pageName);
                    continue;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(pagePrefab.m_landscape))
                {
                    Debug.LogError("No landscape prefab available for " + pagePrefab.m_pageName);
                    continue;
                }
            }
            
            pagePrefab.m_prefabUsed = isPortraitMode ? pagePrefab.m_landscape : pagePrefab.m_portrait;
            // Called once per page in the loop, before each bundle request.
            OrientationManager.Instance.SetInitialOrientation();

            //Instantiate prefab from bundle
            BundleStorage.instance.GetInstantiatedGameObject(
                pagePrefab.m_prefabUsed,
                OnGetInstantiatedGameObject,
                null,
                this,
                false,
                false,
                AssetSourceType.REGULAR,
                false);

            // The first list entry that was not skipped above becomes the default.
            if (String.IsNullOrEmpty(m_currentPage))
            {
                m_currentPage = pagePrefab.m_pageName;
            }
        }

        // Called right after the requests are made, not after they finish, so pages may still be
        // arriving.
        OnAllPrefabsLoaded();
    }

    protected virtual void OnAllPrefabsLoaded()
    {

    }

    /// <summary>
    /// Callback when prefab from bundle is instantiated.
    /// </summary>
    protected virtual void OnGetInstantiatedGameObject (bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
    {
        if (!isSuccess || obj == null)
        {
            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
            return;
        }

        // The second argument false keeps the prefab's local layout instead of its world position.
        obj.transform.SetParent(m_prefabsRoot, false);

        //Set the prefab's name to page's name to make it easier to search
        for (int i = 0; i < prefabs.Count; ++i)
        {
            if (!string.IsNullOrEmpty(prefabs[i].m_prefabUsed) && obj.name.Contains(prefabs[i].m_prefabUsed))
            {
                obj.name = prefabs[i].m_pageName;
                break;
            }
        }

        // The current page goes last, so it draws on top. All other pages go first, behind it.
        if (!obj.name.Equals(m_currentPage))
        {
            obj.transform.SetAsFirstSibling();
        }
        else
        {
            obj.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Gets or adds controller T on the object and registers it by page name. Pages with extra
    /// content are reported loaded only after that content arrives.
    /// </summary>
    public override T InitControllerOfType<T>(GameObject obj)
    {
        // Gives null for an unnamed page, and line 278 then reads a field of null.
        PagePrefabs pagePrefabs = GetPageData(obj.name);

        //Get component T from object
        T controller = obj.GetComponent<T>();
        //If prefab doesn't contain component, add it manually
        if (controller == null)
        {
            controller = obj.AddComponent<T>();
        }
        // Overwrites the entry, so a page loaded again after cleaning replaces its destroyed
        // controller.
        if (pages.ContainsKey(obj.name))
        {
            // If T is not a GroupedPage, a null entry is stored.
            pages[obj.name] = controller as GroupedPage;
        }
        else
        {
            pages.Add(obj.name, controller as GroupedPage);
        }
        if (controller != null && !String.IsNullOrEmpty(pagePrefabs.m_additionalContent))
        {
            ExtractAdditionalAssets(pagePrefabs.m_additionalContent);
        }
        else
        {
            OnPageLoaded(obj.name);
        }
        return controller;
    }


    protected void ExtractAdditionalAssets(string additionalContent)
    {
        Debug.Log("Extracting additional assets from bundle or resource");
        BundleStorage.instance.GetUnityObject<TextAsset>(
            additionalContent,
            OnAssetsTextLoaded,
            AssetSourceType.RESOURCES_ALWAYS_IN_BUILD
            );
    }


    /// <summary>
    /// Matches the loaded JSON back to its page by file name, then applies it and marks the page
    /// loaded.
    /// </summary>
    protected override void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
    {
        if (isSuccess)
        {
            PagePrefabs pagePrefab = GetPageDataByJSONFilename(request.assetName);
            // The indexer throws if no page was registered under that name.
            GroupedPage page = pages[pagePrefab.m_pageName];
            if (page != null && !String.IsNullOrEmpty(assetLoaded.text))
            {
                BasePageContent newAdditionalData = JsonConvert.DeserializeObject<BasePageContent>(assetLoaded.text);
                page.AddAdditionalData(newAdditionalData);
                OnPageLoaded(page.name);
            }
            else
            {
                Debug.LogError("No additional content json found!");
            }
        }
        else
        {
            try
            {
                Debug.LogError("Error to load Additional text asset: " + request.assetName);
            }
            catch (System.Exception exception)
            {
                Debug.LogError(exception);
            }
        }
    }

    /// <summary>
    /// Called after loading every asset in prefab's controller.
    /// Hides page if it hasn't active page.
    /// </summary>
    public virtual void OnPageLoaded(string pageName)
    {
        // Any page that is not current is hidden as it finishes loading. The current one is shown
        // and the loading indicator is closed.
        if (!pageName.Equals(m_currentPage))
        {
            // Throws if pageName was never registered.
            pages[pageName].ShowPage(false);
        }
        else
        {
            pages[pageName].ShowPage(true);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
        }
    }

    /// <summary>
    /// Receives LoadPageSC
    /// </summary>
    public virtual void HandleSC(LoadPageSC command)
    {
        if (pages.ContainsKey(command.m_page))
        {
            OrientationManager.Instance.SetInitialOrientation();
            //Keep current page name so that command can be reversed.
            command.m_lastPage = m_currentPage;

            // Check if the page we are trying to load has already been instantiated
            // This will be happen if the page was cleaned for being cached or if
            // we're requesting to navigate to a page that wasn't instatiated when devices was in Landscape
            if (pages[command.m_page] == null)
            {
                LoadUnloadedPage(command.m_page);
                return;
            }

            // Hides the old page first and then shows the new one. If both names are the same, the
            // page stays shown.
            pages[m_currentPage].ShowPage(false);
            pages[command.m_page].ShowPage(true);
            m_currentPage = command.m_page;

            SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
        }
    }

    protected PagePrefabs GetPageData(string pageName)
    {
        for (int i = 0; i < prefabs.Count; ++i)
        {
            if (prefabs[i].m_pageName.Equals(pageName))
            {
                return prefabs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Substring match on the additionalContent path. Entries with no path are skipped.
    /// </summary>
    protected PagePrefabs GetPageDataByJSONFilename(string jsonFilename)
    {
        for (int i = 0; i < prefabs.Count; ++i)
        {
            if (!string.IsNullOrEmpty(prefabs[i].m_additionalContent) && prefabs[i].m_additionalContent.Contains(jsonFilename))
            {
                return prefabs[i];
            }
        }

        return null;
    }

    private void CleanPage(GroupedPage p_pageToClean)
    {
        if (p_pageToClean != null)
        {
            GameObject.Destroy(p_pageToClean.gameObject);
        }
    }

    private void CleanUnusedPages()
    {
        // Destroys the objects but keeps the keys, so each entry reads as null until loaded again.
        foreach (KeyValuePair<string, GroupedPage> kvp in pages)
        {
            if (kvp.Key != m_currentPage)
            {
                Debug.Log("Cleaning " + kvp.Value);
                CleanPage(kvp.Value);
            }
        }
    }

    /// <summary>
    /// Hides the current page and makes the requested one current before it exists. OnPageLoaded
    /// shows it when the bundle returns.
    /// </summary>
    private void LoadUnloadedPage (string p_pageName)
    {
        // Here the choice uses IsWideScreen, not the device type used in InstantiatePrefabs.
        bool isPortraitMode = QualityManager.IsWideScreen();
        
        //Deactivate current page
        pages[m_currentPage].ShowPage(false);
        m_currentPage = p_pageName;
        SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);

        foreach (PagePrefabs prefab in prefabs)
        {
            if (prefab.m_pageName == p_pageName)
            {
                prefab.m_prefabUsed = isPortraitMode ? prefab.m_landscape : prefab.m_portrait;
                Debug.Log("Loading unloaded page " + p_pageName);

                //Instantiate prefab from bundle
                BundleStorage.instance.GetInstantiatedGameObject(
                    prefab.m_prefabUsed,
                    OnGetInstantiatedGameObject,
                    null,
                    this,
                    false,
                    false,
                    AssetSourceType.REGULAR,
                    false);
            }
        }
    }

    /// <summary>
    /// For now cleans all unused pages.
    /// </summary>
    public virtual void HandleSC(ReleaseMemorySC command)
    {
        UnityEngine.Debug.LogWarning("Cleaning unused pages due ReleasyMemorySC");
        CleanUnusedPages();
    }
}
