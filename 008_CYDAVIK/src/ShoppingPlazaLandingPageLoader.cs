/*
 * Loads the shopping plaza prefab and, once it is instantiated, picks the US or international
 * additional content by market location before initialising the ShoppingPlazaLandingPage
 * controller on it.
 */
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Assets.V2;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Utils;

public class ShoppingPlazaLandingPageLoader : BasePageLoader
{
	public static readonly string PREFAB_NAME = "Pages/ShoppingPlazaLandingUI";
	public static readonly string ADDITIONAL_CONTENT = "ShoppingPlaza/ShoppingPlazaAdditionalContent";
	public static readonly string ADDITIONAL_CONTENT_INTERNATIONAL = "ShoppingPlaza/ShoppingPlazaAdditionalContent_International";

	private void Start()
	{
		BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject);
	}

	public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
	{
		// A failed or empty load is logged and returns before the content choice or controller
		// setup.
		if (!isSuccess || obj == null)
		{
			UnityEngine.Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
			return;
		}

		// m_additionalContentJson is set before InitControllerOfType runs.
		if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
		{
			m_additionalContentJson = ADDITIONAL_CONTENT;
		}
		else
		{
			m_additionalContentJson = ADDITIONAL_CONTENT_INTERNATIONAL;
		}
		
		ShoppingPlazaLandingPage controller = InitControllerOfType<ShoppingPlazaLandingPage>(obj);
	}
}
