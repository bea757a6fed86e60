/*
 * Chooses and loads the login page prefab, then attaches a LoginPage controller to it. Start hides
 * the shell panel when a shell exists, picks a phone or tablet prefab by market, store and device
 * type, and asks BundleStorage to instantiate it. OnGetInstantiatedGameObject receives the result.
 */
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;

public class LoginPageLoader : BasePageLoader
{
	public static readonly string PREFAB_NAME_PHONE = "Pages/LoginUI_Phone";
	public static readonly string PREFAB_NAME_TABLET = "Pages/LoginUI_Tablet";

	public static readonly string PREFAB_NAME_PHONE_AMAZON = "Pages/LoginUI_Phone_Amazon";
	public static readonly string PREFAB_NAME_TABLET_AMAZON = "Pages/LoginUI_Tablet_Amazon";

    public static readonly string PREFAB_NAME_PHONE_INTL = "Pages/LoginUI_Phone_INTL";
    public static readonly string PREFAB_NAME_TABLET_INTL = "Pages/LoginUI_Tablet_INTL";

    public const string ADDITIONAL_ASSETS = "LoginAdditionalContent";
    
	private void Start()
	{
		if(Shell.instance != null)
		{
			Transmitter.instance.Send(new ChangeShellPanelSC(false));
		}

		var prefab_name = "";

	    switch (MarketAndLanguage.GetMarketLocation())
	    {
                case MarketLocation.US:
                    // In the US market, Amazon-store builds get the Amazon variants; every other
                    // market uses the INTL prefabs whatever the store.
                    if (AppData.Store == StoreInfo.AMAZON)
                    {
                            prefab_name = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE_AMAZON :
                                    PREFAB_NAME_TABLET_AMAZON;
                    }
                    else
                    {
                            prefab_name = QualityManager.GetDeviceType() == HandheldType.PHONE
                                    ? PREFAB_NAME_PHONE
                                    : PREFAB_NAME_TABLET;
                    }
                        break;
                default:
                    prefab_name = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE_INTL :
                            PREFAB_NAME_TABLET_INTL;
                    break;
	    }

        BundleStorage.instance.GetInstantiatedGameObject(prefab_name, OnGetInstantiatedGameObject, null, this);
	}
	
	public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
	{
		// On failure the error is logged and no controller is created, so no LoginPage is
		// attached.
		if(!isSuccess || obj == null)
		{
			Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
			Debug.LogError("So temp Gui will be added");
			return;
		}
		// Sets the additional content name before InitControllerOfType attaches LoginPage to the
		// loaded object.
		m_additionalContentJson = ADDITIONAL_ASSETS;
		InitControllerOfType<LoginPage>(obj);
	}
}
