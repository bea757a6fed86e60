using System;
using System.IO;
using System.IO.Compression;
using CYDAVIK.Assets.V2;
using CYDAVIK.Fonts.V1;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>
    /// Fonts restored at run time: the start's server-init step preloads the font set (the EnglishFonts bundle with its
    /// FontContainer), then each page that comes in a downloaded bundle gets its fonts back by their FontInfo names.
    /// </summary>
    public class FontTests : IDisposable
    {
        public FontTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void ADownloadedPagesFontsAreRestoredByName()
        {
            ServerStandIn server = App.StartAsStudent();
            Assert.NotNull(RuntimeFontRestorer.instance);
            // The clothing landing page in a bundle on the server (its prefab names the host's page).
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(archive.CreateEntry("BoysClothingUI.prefab").Open())) writer.Write(Host.Scenes.VariantPath("Pages/BoysClothingUI"));
            server.SetAnswer("bundles/clothing.zip", zip.ToArray());
            server.SetAnswer("api/unity_get_bundles", "{ \"success\": true, \"payload\": { \"bundle_paths\": { \"clothing\": \"bundles/clothing.zip\" }, " +
                "\"bundle_info\": { \"clothing\": { \"manifest\": { \"Name\": \"clothing\", \"Key\": \"clothing\", \"Version\": 1 } } } } }");

            GameObject page = null;
            bool done = false;
            BundleStorage.instance.GetInstantiatedGameObject("clothing", (ok, go, request) => { page = go; done = true; }, "BoysClothingUI", recomendedSource: AssetSourceType.LOAD_FROM_API);
            App.Run(() => done, "the page's bundle");
            Text label = App.Child(page.transform, "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/Shop/Label").GetComponent<Text>();
            Assert.Equal("Rounded", label.font?.name);
        }
    }
}
