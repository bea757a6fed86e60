/*
 * Loads the furniture shop landing prefab from bundle storage when the component starts, then sets
 * it up with a FurnitureShopLandingPage controller. Before that it picks the US or the
 * international additional-content asset name by market location and stores it in the inherited
 * m_additionalContentJson.
 */
using UnityEngine;

using CYDAVIK;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;

public class FurnitureShopLandingPageLoader : BasePageLoader
{

	public static readonly string PREFAB_NAME = "Pages/FurnitureShopLandingUI";

	public static readonly string ASSET_ADDITIONAL_CONTENT = "FurnitureShopAdditionalContent";
	public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "FurnitureShopAdditionalContent_International";

	void Start()
	{
		BundleStorage.instance.GetInstantiatedGameObject( PREFAB_NAME, OnGetInstantiatedGameObject, null, this );
	}

	public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
	{
		// On failure the error names the bundle, or "null" when there is no request info, and no
		// controller is set up.
		if (!isSuccess || obj == null)
		{
			Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null" ) + "in class " + this.GetType().Name);
			return;
		}

		// Only the US market uses the base asset name; every other location gets the
		// _International one.
		if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
		{
			m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
		}
		else
		{
			m_additionalContentJson = ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;
		}

		InitControllerOfType<FurnitureShopLandingPage>(obj);
	}
}
