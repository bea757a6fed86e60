using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The IoC homepage (StudentHomepageContext) in its scene StudentHomepageEnterprise, where the rotation module
    /// JPEMSModule sends a GS home account's homepage: its My Lessons button with the new-lesson badge, My Tickets and Map
    /// (the scene's center and buttons: host data).</summary>
    public class StudentHomepageContextTests
    {
        public StudentHomepageContextTests() { EngineLoop.Reset(); }

        /// <summary>A GS home learner logs in (is_gs_home) and lands on the enterprise homepage, once the rotations (store_get) are in.</summary>
        static Transform Page(string newLessons) => Page(newLessons, out _);

        /// <summary>The same with further server answers (path then text); <paramref name="got"/> is the server.</summary>
        static Transform Page(string newLessons, out Server.ServerStandIn got, params string[] answers)
        {
            var server = got = App.Boot();
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer(answers[i], answers[i + 1]);
            server.SetAnswer("api/member_login", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData/api/member_login.json"))
                .Replace("\"type_of_user\": \"child\",", "\"type_of_user\": \"child\", \"is_gs_home\": true,"));
            server.SetAnswer("api/store_get", "{ \"success\": true, \"payload\": {} }");
            server.SetAnswer("api/student_get_new_lesson_count", "{ \"success\": true, \"payload\": { \"new_lesson_count\": " + newLessons + " } }");
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageEnterprise");
            Transform center = App.Find("_centerGameObject");
            App.Run(() => server.Requests.Any(r => r.Path == "api/student_get_new_lesson_count") && center.Find("Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon").gameObject.activeSelf,
                "the new-lesson count");
            EngineLoop.RunFrames(3);
            return center;
        }

        static string Press(Transform center, string button)
        {
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            App.Tap(App.Child(center, "Content/Buttons/" + button));
            return asked?.m_scene;
        }

        /// <summary>The lessons service (api key sws) counts the learner's new lessons for the badge; a tap on each button
        /// asks for its page.</summary>
        [Fact]
        public void TheButtonsShowTheNewLessonsAndLeadToTheirPages()
        {
            Transform center = Page("3");
            Assert.Equal("3 NEW", center.Find("Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon/NewLessonsLabel").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("MyLessons", Press(center, "MyLessons/MyLessonsButton"));
            Assert.Equal("MyTickets", Press(center, "MyTickets/MyTicketsButton"));
            Assert.Equal("SiteMap", Press(center, "Map/MapButton"));
        }

        /// <summary>(With the stand-in's own documents.) Held, a button speaks its label (unity_get_assets key new_shp_ and the language,
        /// a voice for each button, the clip from the CDN), and the click that ends the hold leads nowhere.</summary>
        [Fact]
        public void AHeldButtonSpeaksItsLabelInsteadOfNavigating()
        {
            Transform center = Page("3", out var server);
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_assets" && r.Form["arguments"] == "[[\"new_shp_en-US\"]]");
            var voice = typeof(CYDAVIK.StudentHomepage.V1.UI.TapAndHoldSoundHandler).GetField("audioUrl", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var holds = new[] { "Map/MapButton", "MyLessons/MyLessonsButton", "MyTickets/MyTicketsButton" }
                .Select(b => center.Find("Content/Buttons/" + b).GetComponent<CYDAVIK.StudentHomepage.V1.UI.TapAndHoldSoundHandler>()).ToArray();
            App.Run(() => holds.All(h => (string)voice.GetValue(h) == "/vo/next.wav"), "the labels' voices");
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            App.Hold(holds[0].gameObject, () => server.Requests.Any(r => r.Path == "vo/next.wav"), "the spoken label");
            Assert.Null(asked);
        }

        /// <summary>The GS home module clears the back history on a verified homepage only: a verified site map keeps it.</summary>
        [Fact]
        public void OnlyAVerifiedHomepageClearsTheBackHistory()
        {
            Page("3");
            int cleared = 0;
            Transmitter.instance.AddListener<ClearActionStackSC>(c => cleared++);
            // The scene checker's answer to a check of each scene (SceneVerifiedSC).
            Transmitter.instance.Send(new CYDAVIK.Core.V1.Scenes.CheckSceneSC(new NavigationEventRequestedSC("SiteMap")));
            Assert.Equal(0, cleared);
            Transmitter.instance.Send(new CYDAVIK.Core.V1.Scenes.CheckSceneSC(new NavigationEventRequestedSC("StudentHomepageEnterprise")));
            Assert.True(cleared > 0);
        }

        /// <summary>More than 25 new lessons read "25+".</summary>
        [Fact]
        public void TheBadgeStopsAt25()
        {
            Transform center = Page("40");
            Assert.Equal("25+ NEW", center.Find("Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon/NewLessonsLabel").GetComponent<TextMeshProUGUI>().text);
        }
    }
}
