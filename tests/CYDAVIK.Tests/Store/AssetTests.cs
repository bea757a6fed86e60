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

        static void Art(string variant, string bundle, string name) =>
            Resources.RegisterPrefab("!PrefabsForBundlesOnly/AnyPlatform/" + variant + "/" + bundle + "/" + bundle.Substring(bundle.LastIndexOf('/') + 1), () => new GameObject(name));

        static string Load(string bundle)
        {
            GameObject got = null;
            bool done = false;
            BundleStorage.instance.GetInstantiatedGameObject(bundle, (ok, go, request) => { got = go; done = true; });
            App.Run(() => done, bundle);
            return got == null ? null : got.name;
        }

        /// <summary>The variant path follows the user's language (the same page, in each language's art).</summary>
        [Fact]
        public void ThePageIsLoadedInTheUsersLanguage()
        {
            App.Boot();
            App.Run(() => BundleStorage.instance != null && UserDataManager.instance != null, "the asset storage");
            Art("en/US/sdpi/NoEvent/NoRotation", "Pages/TestUI", "English");
            Art("es/US/sdpi/NoEvent/NoRotation", "Pages/TestUI", "Spanish");

            Assert.Equal("English(Clone)", Load("Pages/TestUI"));
            UserDataManager.instance.nativeUserLanguage = "es";
            Assert.Equal("Spanish(Clone)", Load("Pages/TestUI"));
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
