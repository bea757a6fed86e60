using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

/// <summary>
/// The PageLoader class to load the assets
/// The instatiate process of the GameObject Prefab should be under a class extending from Page.
/// The page is Awake only after a controller is added to the game object it seems
/// An AssetBundleRequest can be instantiated to set up the loading from Assetbundles. (Look at WebServicesWrapper.instance.getAsset before
/// attempting to create this PageController from the prefab.
/// </summary>
public class SiteMapLandingPageLoader : BasePageLoader
{
    #region Variables
    public static readonly string PREFAB_NAME = "Pages/SiteMapLandingUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "SiteMapLandingPageAdditionalContent";

    private string m_localizedPrefabName;
    #endregion

    #region Functions
    /// <summary>
    /// Markets outside the USA load the prefab with a "_CN" suffix, e.g.
    /// "Pages/SiteMapLandingUI_CN".
    /// </summary>
    private void Start()
    {
        m_localizedPrefabName = PREFAB_NAME;

        if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
        {
            m_localizedPrefabName += "_CN";
        }

        BundleStorage.instance.GetInstantiatedGameObject(
            m_localizedPrefabName, OnGetInstantiatedGameObject);
    }

    /// <summary>
    /// If the Bundle instantiates 
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="obj"></param>
    /// <param name="info"></param>
    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
        // On failure only an error is logged and no page controller is created.
        if (isSuccess == false || obj == null)
        {
            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
        }
        else
        {
            // The additional content key has to be set before InitControllerOfType, because it is
            // read when the controller is set up.
            m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
            InitControllerOfType<SiteMapLandingPage>(obj);
        }
    }
    #endregion
}
