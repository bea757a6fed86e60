using System;
using System.IO;
using System.Linq;
using CYDAVIK.OfflineExperience.V2;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Offline
{
    /// <summary>The offline content download that follows the login (the downloader lives on from the start's first scene).</summary>
    public class OfflineDownloadTests : IDisposable
    {
        internal static string Root => Path.Combine(Application.persistentDataPath, OfflineContentDownloader.OFFLINE_ROOT);

        public OfflineDownloadTests()
        {
            EngineLoop.Reset();
            Clear();
        }

        /// <summary>A device without offline content: no files, no download metadata.</summary>
        internal static void Clear()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            File.Delete(Path.Combine(Application.persistentDataPath, "downloadmanager_metadata.bin"));
        }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>Boots with the downloader alive, as the first scene holds it, and logs in.</summary>
        internal static ServerStandIn LogInWithDownloader()
        {
            ServerStandIn server = App.Boot();
            foreach (string file in new[] { "apps/songs.png", "activities/101/icon_original", "sounds/101.mp3", "videos/101.mp4" })
                server.SetAnswer("offline/" + file, "bytes of " + file);
            new GameObject("OfflineContentDownloader").AddComponent<OfflineContentDownloader>();
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            return server;
        }

        [Fact]
        public void AfterLoginTheOfflineContentIsDownloadedUnderTheDataRoot()
        {
            ServerStandIn server = LogInWithDownloader();
            string video = Path.Combine(Root, "101", "video.mp4");
            App.Run(() => File.Exists(video) && File.Exists(Path.Combine(Root, "101", "sound.mp3")) && File.Exists(Path.Combine(Root, "categories", "Songs", "icon.png")), "the downloads");
            Assert.Equal("bytes of videos/101.mp4", File.ReadAllText(video));
            Assert.Equal("bytes of activities/101/icon_original", File.ReadAllText(Path.Combine(Root, "101", "icon.png")));
            Assert.Contains("\"app_label\":\"Songs \"", File.ReadAllText(Path.Combine(Root, "toc.json")));
            Assert.True(File.Exists(Path.Combine(Root, "categories", "Songs", "info.json")) && File.Exists(Path.Combine(Root, "101", "info.json")));
            App.Run(() => OfflineContentDownloader.GetHierarchy().Contains("\"Id\":101"), "the offline hierarchy");
        }
    }
}
