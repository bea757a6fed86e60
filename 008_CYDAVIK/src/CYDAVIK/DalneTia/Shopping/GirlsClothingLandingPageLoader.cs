using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.DalneTia.Shopping
{
    /// <summary>
    /// The PageLoader class to load the assets
    /// The instatiate process of the GameObject Prefab should be under a class extending from Page.
    /// The page is Awake only after a controller is added to the game object it seems
    /// An AssetBundleRequest can be instantiated to set up the loading from Assetbundles. (Look at WebServicesWrapper.instance.getAsset before
    /// attempting to create this PageController from the prefab.
    /// </summary>
    public class GirlsClothingLandingPageLoader : BasePageLoader
    {
        public static readonly string PREFAB_NAME = "Pages/GirlsClothingUI";
        public static readonly string ASSET_ADDITIONAL_CONTENT = "GirlsClothingAdditionalContent";
        public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "GirlsClothingAdditionalContent_International";

        private void Start() {
        
            BundleStorage.instance.GetInstantiatedGameObject(
                PREFAB_NAME, OnGetInstantiatedGameObject);
        }

        /// <summary>
        /// If the Bundle instantiates 
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        /// <param name="info"></param>
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info) {

            if(isSuccess == false || obj == null) {

                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
            } else {
                
                // The USA market uses the standard additional content; every other market uses the
                // international set.
                if (MarketAndLanguage.GetMarketLocation() == CYDAVIK.Core.V1.Utils.MarketLocation.US)
                {
                    m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
                } else {
                    m_additionalContentJson = ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;				
    			}
                InitControllerOfType<GirlsClothingLandingPage>( obj );
            }
        }
    }
}
