/*
 * Drives About me and the pages it links to against the test server. OpenAboutMe edits the login
 * answer's points and avatar and can set the usage statistics answer. It then logs in, taps the
 * nav bar's avatar and waits for the AboutMeLandingPage. Tests tap child paths below a page
 * component to reach My tickets and My stats. They check texts filled from the login and
 * statistics answers, the request paths, and the audio player's state.
 */
using System;
using System.IO;
using System.Linq;
using CYDAVIK.DalneTia.AboutMe;
using CYDAVIK.DalneTia.MyStats;
using Newtonsoft.Json.Linq;
using Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>About me from the nav bar's avatar, and the ticket and stats pages it links to.</summary>
    public class AboutMeTests : IDisposable
    {
        public AboutMeTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Logs in as a student with these points and avatar, and taps the nav bar's avatar.</summary>
        internal static ServerStandIn OpenAboutMe(int points, string daily)
        {
            ServerStandIn server = App.Boot();
            // The login answer is copied from the server data next to the test binaries and only
            // two fields are changed, so every other field keeps its default.
            var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")));
            login["payload"]["user_info"]["points"] = points;
            login["payload"]["user_info"]["avatar"] = "avatars/student.png";
            server.SetAnswer("api/member_login", login.ToString());
            // A null daily leaves the server's default statistics answer in place.
            if (daily != null) server.SetAnswer("api/user_get_usage_statistics", daily);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            App.Tap(App.Find("AvatarButton").gameObject);
            App.RunTo("AboutMe");
            App.Run(() => UnityEngine.Object.FindObjectOfType<AboutMeLandingPage>() != null, "the about me page");
            // The extra frames give the page time to fill its texts after it appears.
            EngineLoop.RunFrames(3);
            return server;
        }

        /// <summary>
        /// Returns null when no text object has that name, so polls that use it simply keep
        /// waiting.
        /// </summary>
        static string Text(string name) => UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().FirstOrDefault(t => t.name == name)?.text;

        /// <summary>
        /// Finds the first component of type T and taps the object at the slash-separated path
        /// below it.
        /// </summary>
        static void Tap<T>(string path) where T : Component => App.Tap(App.Child(UnityEngine.Object.FindObjectOfType<T>().transform, path));

        [Fact]
        public void TheAvatarOpensAboutMeWithTheNameAndAvatarAndMyTicketsShowsTheDailyAndTotalTickets()
        {
            ServerStandIn server = OpenAboutMe(120, "{ \"success\": true, \"payload\": { \"daily\": { \"tickets_earned\": 7 } } }");
            Assert.Equal("Student", App.Find<TextMeshProUGUI>("Username").text);
            // The avatar path from the login is requested as is, at the server's root.
            App.Run(() => server.Requests.Any(r => r.Path == "avatars/student.png"), "the avatar's request at the CDN root");
            Tap<AboutMeLandingPage>("Buttons/ButtonWithParameters/MyTickets");
            App.RunTo("MyTickets");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_usage_statistics"), "the usage statistics request");
            // TicketsLabel shows the daily tickets_earned (7), while Tickets shows the login's
            // total points (120).
            App.Run(() => Text("TicketsLabel") == "7", "the daily tickets");
            Assert.Equal("120", App.Find<TextMeshProUGUI>("Tickets").text);
            // Today's tickets are drawn one by one, numbered, with a tally tick each in rows of five.
            Transform area = App.Find("TicketArea");
            App.Run(() => area.childCount == 7, "today's seven tickets");
            Assert.Equal("7", area.GetChild(6).GetComponentInChildren<TextMeshProUGUI>().text);
            // Seven tickets in rows of five make two rows, 5 + 2, hence two ticks.
            Assert.Equal(2, App.Find("TicksArea").childCount);
            // The shop link goes to the furniture shop's landing page.
            Tap<MyTicketsLandingPage>("Content/MainContainer/MainPageUI/RightSideRailUI/Links/ButtonWithParameters/FurnitureShopLanding");
            App.RunTo("FurnitureShopLanding");
        }

        /// <summary>My stats shows the counts, and a tap on a stat says it: its start, its number and its noun.</summary>
        [Fact]
        public void MyStatsShowsTheCountsOfTheUsageStatisticsAndATapSaysOne()
        {
            // The stats come from different parts of the answer: the total of 9 from cumulative
            // activities_completed, books read (5) from activities_completed_by_type, and today's
            // tickets (4) from daily.
            ServerStandIn server = OpenAboutMe(0, "{ \"success\": true, \"payload\": { \"daily\": { \"tickets_earned\": 4 }, \"cumulative\": { \"activities_completed\": 9," +
                " \"activities_completed_by_type\": { \"books\": 5, \"Art\": 2, \"puzzles\": 1, \"songs\": 0, \"Games\": 1 }, \"stars_earned\": { \"white_stars\": 3, \"gold_stars\": 1 } } } }");
            Tap<AboutMeLandingPage>("Buttons/ButtonWithParameters/MyStats");
            App.RunTo("MyStats");
            App.Run(() => Text("BooksReadAmount") == "5", "the books count");
            Assert.Equal("9", Text("TotalActivitiesAmount"));
            Assert.Equal("4", Text("TicketsEarnedTodayAmount"));
            // The stats page's sounds are requested through unity_get_assets with
            // my_stats_page_audio among the arguments.
            App.Run(() => server.Requests.Any(r => r.Path == "api/unity_get_assets" && r.Form["arguments"].Contains("my_stats_page_audio")), "the stats' sounds");
            EngineLoop.RunFrames(10);
            var content = new[] { CYDAVIK.UnityAudio.V1.AudioGroupType.CONTENT_AUDIO };
            // No content audio plays once the page has settled, so the sound found later comes
            // from the tap.
            Assert.False(CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.IsSoundTypePlayingOrDownloading(content));
            Tap<MyStatsLandingPage>("Content/Stats/ButtonHandler/BooksRead");
            // The sentence is given a longer bound of 300 to start.
            App.Run(() => CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.IsSoundTypePlayingOrDownloading(content), "the books' sentence", 300);
        }
    }
}
