using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.OfflineExperience.V2;
using CYDAVIK.StudentHomepage.V1;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Offline
{
    /// <summary>The offline screen, opened by the homepage's Just For Me tile (its offline link): the downloaded content as tiles, a video played from its file, its use logged.</summary>
    public class OfflineScreenTests : IDisposable
    {
        public OfflineScreenTests()
        {
            EngineLoop.Reset();
            OfflineDownloadTests.Clear();
            if (Directory.Exists(Events)) Directory.Delete(Events, true);
            PlayerPrefs.DeleteKey("processeventstartingfileindexkey");
        }

        public void Dispose() { EngineLoop.Reset(); }

        static string Events => Path.Combine(Application.persistentDataPath, "ProcessEvent");

        static string Logged() => string.Concat(Directory.GetFiles(Events).Select(File.ReadAllText));

        /// <summary>Logs in with the default offline content and the homepage's Just For Me tile linked to it (the server's link), and taps the tile.</summary>
        static ServerStandIn OpenOfflineScreen()
        {
            ServerStandIn server = OfflineDownloadTests.LogInWithDownloader("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 }, \"teacher\": \"TEACHER_RANDOM\", " +
                "\"just_for_me_info\": { \"show_button\": true, \"button_text\": \"Just for {0}\", \"button_link\": \"JustForMeOffline\" } } }");
            // (GetHierarchy drops what is still downloading, so the files are awaited first.)
            App.Run(() => new[] { "101/icon.png", "101/sound.mp3", "101/video.mp4", "categories/Songs/icon.png" }
                .All(f => File.Exists(Path.Combine(OfflineDownloadTests.Root, f))), "the downloads");
            StudentHomepageButtonViewController tile = null;
            App.Run(() => StudentHomepageControl.homepageInstance != null && (tile = StudentHomepageControl.homepageInstance.GetComponentsInChildren<StudentHomepageButtonViewController>()
                .FirstOrDefault(c => c.GetButtonType() == StudentHomepageButtonType.JUST_FOR_ME && c.name == "JUST_FOR_MEButton")) != null, "the Just For Me tile");
            App.Tap(tile.gameObject);
            App.RunTo("OfflineContentInit");
            return server;
        }

        [Fact]
        public void TheScreenShowsTheDownloadsAndPlaysAVideoFromItsFile()
        {
            ServerStandIn server = OpenOfflineScreen();
            Transform activity = App.Find("ABC Song");
            Assert.Equal("Songs ", activity.GetComponentsInParent<OfflineAppActivityContainer>().Single().name);
            App.Tap(activity.gameObject);
            MediaPlayerCtrl player = VideoController.Instance.videoCtrl;
            Assert.Equal("file://" + Path.Combine(OfflineDownloadTests.Root, "101", "video.mp4"), player.m_strFileName);
            App.Run(() => player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the playing video");
            // The start and, once the video has played to its end, the end are logged under the data root for the event log.
            App.Run(() => Logged().Contains("\"event_type\":\"end_activity\""), "the video's end");
            Assert.Contains("\"event_type\":\"start_activity\"", Logged());
            Assert.Contains("\"activity_id\":\"101\"", Logged());
        }

        [Fact]
        public void ASecondVideoIsLoggedToo()
        {
            OpenOfflineScreen();
            Transform activity = App.Find("ABC Song");
            App.Tap(activity.gameObject);
            App.Run(() => Logged().Contains("\"event_type\":\"end_activity\""), "the first video's end");
            App.Tap(activity.gameObject);
            App.Run(() => Logged().Split("\"event_type\":\"end_activity\"").Length == 3, "the second video's end");
            Assert.Equal(3, Logged().Split("\"event_type\":\"start_activity\"").Length);
        }

        [Fact]
        public void BackOnlineTheScreenRestoresTheSessionAndGoesBackToTheStudentsPlace()
        {
            ServerStandIn server = OpenOfflineScreen();
            int revalidations = server.Requests.Count(r => r.Path == "api/member_revalidate");
            ConnectivityManager.Instance.OnConnectivityEvent("false");
            EngineLoop.RunFrames(2);
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            App.Run(() => server.Requests.Count(r => r.Path == "api/member_revalidate") > revalidations, "the revalidated session");
            App.RunTo("StudentHomepageMain");
        }
    }
}
