/*
 * Loads the pets shop prefab from bundle storage when the component starts, then sets it up with a
 * PetsShopLandingPage controller. Before that it stores the US or the international
 * additional-content asset name in the inherited m_additionalContentJson, chosen by market
 * location.
 */
using UnityEngine;

using CYDAVIK;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;

public class PetsShopLandingPageLoader : BasePageLoader
{
	public static readonly string PREFAB_NAME = "Pages/PetsShopUI";

	public static readonly string ASSET_ADDITIONAL_CONTENT = "PetShopAdditionalContent";
	public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "PetShopAdditionalContent_International";
	
	void Start()
	{
		BundleStorage.instance.GetInstantiatedGameObject( PREFAB_NAME, OnGetInstantiatedGameObject, null, this );
	}

	public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
	{
		// If loading fails or returns no object, the error is logged and the page is left
		// uninitialized.
		if (!isSuccess || obj == null)
		{
			Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null" ) + "in class " + this.GetType().Name);
			return;
		}

		// Only the US market uses the base name; every other location gets the _International one.
		if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
		{
			m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
		}
		else
		{
			m_additionalContentJson = ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;
		}

		InitControllerOfType<PetsShopLandingPage>(obj);
	}
}
