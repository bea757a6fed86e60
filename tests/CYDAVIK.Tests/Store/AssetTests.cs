using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Server;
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
    
        /// <summary>An asset from the web: unity_get_bundles gives the bundle's manifest and CDN path, the bundle is downloaded and the asset read from it.</summary>
        [Fact]
        public void AnAssetFromTheApiIsDownloadedInItsBundle()
        {
            ServerStandIn server = App.StartAsStudent();
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(archive.CreateEntry("greeting.txt").Open())) writer.Write("hello");
            server.SetAnswer("bundles/greeting.zip", zip.ToArray());
            server.SetAnswer("api/unity_get_bundles", "{ \"success\": true, \"payload\": { \"bundle_paths\": { \"greeting\": \"bundles/greeting.zip\" }, " +
                "\"bundle_info\": { \"greeting\": { \"manifest\": { \"Name\": \"greeting\", \"Key\": \"greeting\", \"Version\": 1 } } } } }");

            TextAsset got = null;
            bool done = false;
            BundleStorage.instance.GetUnityObject<TextAsset>("greeting", (ok, asset, request) => { got = asset; done = true; }, AssetSourceType.LOAD_FROM_API);
            App.Run(() => done, "the bundle");
            Assert.Equal("hello", got?.text);
            Assert.Contains("\"bundle_key\":\"greeting\"", server.Requests.Last(r => r.Path == "api/unity_get_bundles").Form["arguments"]);
            Assert.NotNull(CYDAVIK.Bundles.V2.BundleLoadTool.Instance.GetAssetBundle("greeting"));
        }
    }
}
