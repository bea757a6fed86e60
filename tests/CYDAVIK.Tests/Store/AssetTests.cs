using System;
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.UserData;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>The app's asset storage, as the start brings it up: the variant of a page it picks for this user.</summary>
    public class AssetTests : IDisposable
    {
        public AssetTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>The variant path follows the user's language: the art's Spanish variant of a page for a build whose language is Spanish.</summary>
        [Fact]
        public void ThePageIsLoadedInTheUsersLanguage()
        {
            using (new CYDAVIK.Tests.Localization.AppDataConfigScope("US", "es_US", "es_US"))
            {
                App.Boot();
                App.Run(() => BundleStorage.instance != null && UserDataManager.instance != null && AssetBundleVariantSelector.instance != null, "the asset storage");
                Assert.Equal(Host.Scenes.VariantPath("Pages/BoysClothingUI").Replace("/en/", "/es/"), "!PrefabsForBundlesOnly/"
                    + AssetBundleVariantSelector.instance.SelectBundleName("Pages/BoysClothingUI", "BoysClothingUI", AssetSourceType.PREFAB_FOR_BUNDLE_ONLY) + "/BoysClothingUI");
            }
        }
    }
}
