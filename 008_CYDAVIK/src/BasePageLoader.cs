/*
 * Prepares a page GameObject for display: Awake shows the loading indicator, and InitController or
 * InitControllerOfType then makes sure the object carries a page controller component. When
 * m_additionalContentJson is set, the named TextAsset is fetched from BundleStorage.
 * OnAssetsTextLoaded then deserializes its text into a BasePageContent and passes it to the
 * object's BasePageWithParameters. m_gameObjectInstance is the state shared between the init call
 * and that later callback.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using CYDAVIK.Assets.V2;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using Newtonsoft.Json;

public class BasePageLoader : MonoBehaviour
{
    private GameObject m_objectInstance;

    protected BasePageWithParameters m_uiControllerWithParameters;

    #region Json Deserializer
    /// <summary>
    /// Key of the TextAsset handed to BundleStorage, not the JSON text itself; null or empty means
    /// no additional content is loaded.
    /// </summary>
    protected string m_additionalContentJson;
    private BasePageContent m_basePageContent;
    #endregion

    protected GameObject m_gameObjectInstance
    {
        get { return m_objectInstance; }
        set { m_objectInstance = value; }
    }

    protected virtual void Awake()
    {
        if (LoadingIndicatorHandler.instance != null)
        {
            // No indicator is shown in the ApplicationEntryPoint scene or when no
            // LoadingIndicatorHandler exists.
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "ApplicationEntryPoint")
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }
        }
    }

    protected virtual void OnDestroy()
    {
    }

    protected bool IsForPersistantContainer()
    {
        return (transform.parent != null);
    }

    public virtual BasePage InitController(GameObject obj)
    {
        BasePage baseController = obj.GetComponent<BasePage>();

        // m_gameObjectInstance is set before the JSON loads so OnAssetsTextLoaded can deliver it.
        m_gameObjectInstance = obj;
        if (!string.IsNullOrEmpty(m_additionalContentJson))
        {
            ExtractAdditionalAssets();
        }

        if (baseController == null)
        {
            baseController = obj.AddComponent<BasePage>();
        }

        return baseController;
    }

    public virtual T InitControllerOfType<T>(GameObject obj) where T : BasePage
    {
        m_gameObjectInstance = obj;

        T baseController = null;
        if ((baseController = m_gameObjectInstance.GetComponent<T>()) == null)
        {
            baseController = m_gameObjectInstance.AddComponent<T>();
        }

        // Content is loaded only when the object has a BasePageWithParameters to receive it;
        // otherwise no load follows, so the indicator shown in Awake is hidden here.
        m_uiControllerWithParameters = m_gameObjectInstance.GetComponent<BasePageWithParameters>();
        if (m_uiControllerWithParameters != null && !string.IsNullOrEmpty(m_additionalContentJson))
        {
            ExtractAdditionalAssets();
        }
        else if (LoadingIndicatorHandler.instance != null)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        return baseController;
    }

    protected virtual void ExtractAdditionalAssets()
    {
        BundleStorage.instance.GetUnityObject<TextAsset>(m_additionalContentJson, OnAssetsTextLoaded, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
    }

    protected virtual void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
    {
        if (isSuccess)
        {
            // Under Unity's equality a destroyed page object compares equal to null, so a page
            // torn down during the load gets the error log instead of data.
            if (m_gameObjectInstance != null && assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
            {
                m_basePageContent = JsonConvert.DeserializeObject<BasePageContent>(assetLoaded.text);
                m_gameObjectInstance.GetComponent<BasePageWithParameters>().AddAdditionalData(m_basePageContent);
            }
            else
            {
                Debug.LogError("No additional content json found!");
            }
        }
        else
        {
            // Reading request.assetName throws if no request object was passed, and the catch logs
            // that exception instead of letting it escape the callback.
            try
            {
                Debug.LogError("Error to load Additional text asset: " + request.assetName);
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
