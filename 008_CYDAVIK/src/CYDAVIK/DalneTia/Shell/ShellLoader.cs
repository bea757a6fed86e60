/*
 * Builds the shell UI that persists across scenes. Start makes the newest loader the static
 * instance, picks the additional-content asset by market and asks BundleStorage for the ShellUI
 * prefab. When the load succeeds, the callback attaches a Shell controller, an auto-resizer and
 * the content parent to the spawned object.
 */
namespace CYDAVIK.DalneTia.Shell {
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using UnityEngine;

public class ShellLoader : BasePageLoader
{
    #region consts

    public static readonly string PREFAB_NAME = "ShellUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "Shell/ShellAdditionalContent";
    public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "Shell/ShellAdditionalContent_International";

    #endregion

    #region Properties

    public static ShellLoader instance { get; private set; }
    #endregion

    #region Unity Engine

    private void Start()
    {
        // The older loader's whole GameObject is destroyed, so only the newest loader survives
        // scene loads.
        if (ShellLoader.instance != null)
        {
            GameObject.Destroy(instance.gameObject);
        }

        ShellLoader.instance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);

        // Only the market string "CN" selects the plain asset, and every other market uses the
        // international one.
        m_additionalContentJson = MarketAndLanguage.GetMarketInfoString() == "CN" ? ASSET_ADDITIONAL_CONTENT : ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;

        BundleStorage.instance.GetInstantiatedGameObject(
            ShellLoader.PREFAB_NAME,
            this.OnGetInstantiatedGameObject,
            null, this, false, false, AssetSourceType.REGULAR, false);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
        // On failure the spawned object gets no controller, resizer or content parent.
        if (isSuccess == false ||(obj == null))
        {
            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + this.GetType().Name);
            return;
        }

        Shell shell = this.InitControllerOfType<Shell>(obj);

        // Add Resize Component
        obj.AddComponent<CanvasScaleAutoResizer>();

        // set the content parent of the shell
        shell.m_contentParent = obj.transform.Find("Content");        
    }
    #endregion
}
}
