/*
 * Picks and loads the About Me page prefab and the path of its additional-content JSON, then
 * attaches an AboutMeLandingPage controller to the new object. A library master account gets the
 * library prefab and content. Other accounts get US or international content by market, and a
 * phone or tablet prefab by device type. Start requests the prefab from BundleStorage, and the
 * callback names and initialises the object.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.AboutMe
{
    public class AboutMeLandingPageLoader : BasePageLoader
    {
        public static readonly string ASSET_ADDITIONAL_CONTENT = "AboutMe/AboutMeAdditionalContent";
        public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "AboutMe/AboutMeAdditionalContent_International";
        private readonly string PREFAB_NAME_PHONE = "Pages/AboutMeUI_Phone";
        private readonly string PREFAB_NAME_TABLET = "Pages/AboutMeUI_Tablet";
        private readonly string PREFAB_NAME_LIBRARY = "Pages/LibraryAboutMeUI";
        private readonly string GAMEOBJECT_NAME = "AboutMeUI";
        private readonly string ADDITIONAL_CONTENT_NAME_LIBRARY = "AboutMe/AboutMeLibraryAdditionalContent";

        private void Start()
        {
            string prefabName = string.Empty;

            // The account type is compared exactly, so only the lower-case string "library"
            // selects the library layout.
            if (UserDataManager.instance.GetMasterAccountType() == "library")
            {
                m_additionalContentJson = ADDITIONAL_CONTENT_NAME_LIBRARY;
                prefabName = PREFAB_NAME_LIBRARY;
            }
            else
            {
                m_additionalContentJson = MarketAndLanguage.GetMarketLocation() == MarketLocation.US ? ASSET_ADDITIONAL_CONTENT : ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;

                Debug.Log("AboutMe DeviceType: " + QualityManager.GetDeviceType());

                prefabName = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET;
            }

            // Loading is asynchronous, and nothing is initialised until
            // OnGetInstantiatedGameObject runs.
            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnGetInstantiatedGameObject, null, this);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            // On failure or a null object it logs the bundle name, or "null" if there is no
            // request info, and stops without attaching a controller.
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            obj.name = GAMEOBJECT_NAME;  // Need same name as prefab for pager to destroy correctly
            this.InitControllerOfType<AboutMeLandingPage>(obj);
        }
    }
}
