/*
 * Checks the offline content download that runs after a login. LogInWithDownloader boots with the
 * test server and sets answers for the manifest and each offline file. It then logs in and waits
 * for the student homepage, where the downloader fetches the manifest and writes files under
 * OFFLINE_ROOT in persistent data. Tests poll for those files and the offline hierarchy, send
 * connectivity events, restart downloads from the debug panel, and boot in CN to see the
 * downloader remove itself. Clear runs before each test, so no earlier download or metadata is
 * reused.
 */
using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.OfflineExperience.Synapse.V1;
using CYDAVIK.OfflineExperience.V2;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Offline
{
    /// <summary>The offline content download that follows the login (the downloader lives on from the start's first scene).</summary>
    public class OfflineDownloadTests : IDisposable
    {
        /// <summary>
        /// Rebuilt on each access from persistentDataPath and the downloader's root name.
        /// </summary>
        internal static string Root => Path.Combine(Application.persistentDataPath, OfflineContentDownloader.OFFLINE_ROOT);

        /// <summary>The default offline content: one app (songs) with one video activity.</summary>
        internal const string Manifest = "{\"success\": true, \"payload\": {\"last_updated_timestamp\": \"1700000000\", \"offline_info\": [{\"app_label\": \"Songs \", \"icon_path\": \"offline/apps/songs.png\", \"deep_link\": \"songs://open\", \"activity_ids\": [101]}], \"activities_info\": [{\"activity_info\": {\"id\": 101, \"type\": \"video\", \"name\": \"ABC Song\", \"url\": \"/html5/abc/song.php\", \"icon\": \"artwork/activities/101.png\", \"description\": \"The alphabet\", \"sound\": \"offline/sounds/101.mp3\", \"icontext\": \"ABC Song\", \"icon_original\": \"offline/activities/101/icon_original\"}, \"content_info\": {\"activity_id\": 101, \"has_glossary\": false, \"video_path\": \"offline/videos/101_hi.mp4\", \"video_path_low_resolution\": \"offline/videos/101.mp4\", \"movie_path\": \"\", \"movie_path_low_resolution\": \"\", \"lyrics\": null, \"activity_start_audio_path\": \"\"}}]}}";

        public OfflineDownloadTests()
        {
            EngineLoop.Reset();
            Clear();
        }

        /// <summary>A device without offline content: no files, no download metadata.</summary>
        internal static void Clear()
        {
            // Directory.Delete throws on a missing folder, hence the check; File.Delete does not
            // throw when the file is absent.
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            File.Delete(Path.Combine(Application.persistentDataPath, "downloadmanager_metadata.bin"));
        }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>Boots (the first scene holds the downloader) and logs in; <paramref name="homepage"/> answers the homepage's build instead of the stand-in's.</summary>
        internal static ServerStandIn LogInWithDownloader(string homepage = null)
        {
            ServerStandIn server = App.Boot();
            // Without a homepage argument, the server's default homepage answer stays in place.
            if (homepage != null) server.SetAnswer("api/homepage_build_student", homepage);
            // Each file's body is "bytes of " followed by its path, so a test can tell which
            // source ended up in which local file.
            foreach (string file in new[] { "apps/songs.png", "activities/101/icon_original", "sounds/101.mp3", "videos/101.mp4" })
                server.SetAnswer("offline/" + file, "bytes of " + file);
            // Set before the login so that the downloader's first manifest request gets this
            // answer.
            server.SetAnswer("api/activity_get_default_offline_activities_info", Manifest);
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
            // Files are stored under new names: the low-resolution video becomes 101/video.mp4,
            // the sound becomes 101/sound.mp3, and the app icon goes to categories/Songs/icon.png
            // with the label's trailing space dropped.
            App.Run(() => File.Exists(video) && File.Exists(Path.Combine(Root, "101", "sound.mp3")) && File.Exists(Path.Combine(Root, "categories", "Songs", "icon.png")), "the downloads");
            // The body is the low-resolution video's, not the one from videos/101_hi.mp4.
            Assert.Equal("bytes of videos/101.mp4", File.ReadAllText(video));
            Assert.Equal("bytes of activities/101/icon_original", File.ReadAllText(Path.Combine(Root, "101", "icon.png")));
            // toc.json keeps the label as sent, trailing space included.
            Assert.Contains("\"app_label\":\"Songs \"", File.ReadAllText(Path.Combine(Root, "toc.json")));
            Assert.True(File.Exists(Path.Combine(Root, "categories", "Songs", "info.json")) && File.Exists(Path.Combine(Root, "101", "info.json")));
            // The hierarchy is only complete once the downloads finish, so it is polled.
            App.Run(() => OfflineContentDownloader.GetHierarchy().Contains("\"Id\":101"), "the offline hierarchy");
        }

        [Fact]
        public void AReconnectAfterTheLoginFetchesTheManifestAgain()
        {
            ServerStandIn server = LogInWithDownloader();
            App.Run(() => File.Exists(Path.Combine(Root, "101", "video.mp4")), "the downloads");
            // Connectivity arrives as the strings "false" and "true"; going offline fetches
            // nothing, so the manifest has still been asked for only once.
            ConnectivityManager.Instance.OnConnectivityEvent("false");
            EngineLoop.RunFrames(2);
            Assert.Equal(1, server.Requests.Count(r => r.Path == "api/activity_get_default_offline_activities_info"));
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            // Coming back online fetches the manifest a second time.
            App.Run(() => server.Requests.Count(r => r.Path == "api/activity_get_default_offline_activities_info") == 2, "the manifest fetched again");
        }

        [Fact]
        public void ARestartKeepsTheCacheUntilTheManifestTimestampChanges()
        {
            ServerStandIn server = LogInWithDownloader();
            Func<string, int> count = path => server.Requests.Count(r => r.Path == path);
            App.Run(() => File.Exists(Path.Combine(Root, "101", "video.mp4")), "the downloads");
            // Waiting for the hierarchy makes sure the first run has finished before the restart.
            App.Run(() => OfflineContentDownloader.GetHierarchy().Contains("\"Id\":101"), "the completed downloads");

            // The debug panel's Restart Offline Downloads (a shake opens the panel).
            SRDebugger.Services.DebugService panel = App.OpenDebugPanel();
            panel.Choose("Restart Offline Downloads");
            // The restart fetches the manifest again, but with the same timestamp the video is
            // still asked for only once after 30 frames, so the cached files are kept.
            App.Run(() => count("api/activity_get_default_offline_activities_info") == 2, "the second manifest");
            EngineLoop.RunFrames(30);
            Assert.Equal(1, count("offline/videos/101.mp4"));

            // Changing only the timestamp is enough to make the next restart download the video
            // again.
            server.SetAnswer("api/activity_get_default_offline_activities_info", Manifest.Replace("1700000000", "1800000000"));
            panel.Choose("Restart Offline Downloads");
            App.Run(() => count("offline/videos/101.mp4") == 2 && File.Exists(Path.Combine(Root, "101", "video.mp4")), "the new download");
        }

        [Fact]
        public void OutsideTheHomeMarketTheDownloaderRemovesItselfAfterTheLogin()
        {
            // After a CN boot and login, the downloader object is destroyed without ever asking
            // for the manifest.
            ServerStandIn server = App.BootCN();
            server.SetAnswer("api/activity_get_default_offline_activities_info", Manifest);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.Run(() => UnityEngine.Object.FindObjectOfType<OfflineContentDownloader>() == null, "the downloader gone");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/activity_get_default_offline_activities_info");
        }
    }
}
