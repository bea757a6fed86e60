/*
 * Picks the additional-content name for the user's market and then asks the bundle storage for the
 * My Tickets page prefab. When the instantiated object comes back, it is wrapped in a
 * MyTicketsLandingPage controller, or an error is logged if loading failed.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.AboutMe
{
  public class MyTicketsPageLoader : BasePageLoader
  {
    private readonly string PREFAB_NAME = "Pages/MyTicketsUI";
    private readonly string ADDITIONAL_CONTENT_NAME = "MyTickets/MyTicketsAdditionalContent";
    private readonly string ADDITIONAL_CONTENT_NAME_INTERNATIONAL = "MyTickets/MyTicketsAdditionalContent_International";

    private void Start()
    {
      // Only the US market gets the base content name; every other market uses the international
      // variant.
      if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US) {
        m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
      } else {
        m_additionalContentJson = ADDITIONAL_CONTENT_NAME_INTERNATIONAL;
      }

      BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
      // A failed flag and a null object both stop here before any controller is set up, and info
      // may itself be null, so the log prints the word null instead.
      if (!isSuccess || obj == null)
      {
        Debug.LogError("Can not load object " + (info != null?info.bundleName:"null") + "in class " + GetType().Name);
        return;
      }

      InitControllerOfType<MyTicketsLandingPage>(obj);
    }
  }
}
