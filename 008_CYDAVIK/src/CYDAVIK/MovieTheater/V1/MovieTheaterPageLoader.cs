/*
 * Loads the movie theater UI prefab from bundle storage and attaches a MovieTheaterPage controller
 * to it. Before the request it picks the additional-content asset name by market: the US market
 * gets one name and every other market gets the international one.
 */
using UnityEngine;

using CYDAVIK.Core.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.MovieTheater.V1
{
    public class MovieTheaterPageLoader : BasePageLoader
    {
        private const string PREFAB_NAME = "Pages/MovieTheaterUI";

        private readonly string ASSET_ADDITIONAL_CONTENT = "MovieTheater/MovieTheaterAdditionalContent";
        private readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "MovieTheater/MovieTheaterAdditionalContent_International";

        protected override void Awake()
        {
            base.Awake();
            m_additionalContentJson = MarketAndLanguage.GetMarketLocation() == MarketLocation.US ? ASSET_ADDITIONAL_CONTENT : ASSET_ADDITIONAL_CONTENT_INTERNATIONAL;

            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            // On failure it logs the bundle name, if known, and returns without creating a
            // controller.
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name + "");
                return;
            }

            InitControllerOfType<MovieTheaterPage>(obj);
        }
    }
}
