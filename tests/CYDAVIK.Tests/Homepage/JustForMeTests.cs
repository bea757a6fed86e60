using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.JustForMe.V1;
using CYDAVIK.StudentHomepage.V1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>Just For Me: the homepage tile the server switches on, its page and the learner's related activities.</summary>
    public class JustForMeTests
    {
        const string Shown = "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 }, \"teacher\": \"TEACHER_RANDOM\", " +
            "\"just_for_me_info\": { \"show_button\": true, \"button_text\": \"Just for {0}\", \"button_link\": \"JustForMe\" } } }";

        public JustForMeTests()
        {
            EngineLoop.Reset();
        }

        /// <summary>The tile leads to the page the server names; the page lays out each related video with its activities
        /// (labels without bracketed notes); one tap on a read-to-me activity opens the book reader on its story (user_start_activity
        /// with its id).</summary>
        [Fact]
        public void TheTileOpensThePageOfRelatedActivities()
        {
            var server = Tiles.Start(Shown);
            Tiles.Tap(StudentHomepageButtonType.JUST_FOR_ME);
            App.Run(() => Object.FindObjectsOfType<JustForMeActivity>().Length == 3, "the related activities");
            Assert.Equal("JustForMe", App.Scene);
            Assert.Single(server.Requests, r => r.Path == "api/user_get_related_activity_info");
            var activities = Object.FindObjectsOfType<JustForMeActivity>();
            Assert.Contains(activities, a => Label(a) == "Pig Song ");

            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            // One tap on the activity (a hold would play the sound instead).
            App.Tap(activities.Single(a => Label(a).StartsWith("Farm")).gameObject);
            Assert.Equal("readtome", asked.m_scene);
            App.RunTo("readtome");
            App.Run(() => Object.FindObjectOfType<MediaPlayerCtrl>()?.m_strFileName?.EndsWith("/story.mp4") == true, "the book's story");
            Assert.StartsWith("[\"12\"", server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"]);
        }

        static string Label(JustForMeActivity a) => a.transform.Find("ActivityContainer/Label").GetComponent<TMPro.TextMeshProUGUI>().text;

        /// <summary>The page's app tray lists the other apps (constellation_app_enumerate_apps); opened, it loads their icons; one tap on an
        /// app that is not on the device opens its store page. The header's My Lessons button leads to the learner's lessons.</summary>
        [Fact]
        public void TheAppTrayLinksToTheOtherApps()
        {
            var server = Tiles.Start(Shown, "api/constellation_app_enumerate_apps", "{ \"success\": true, \"payload\": { \"apps\": [ { \"app_label\": \"Music\", " +
                "\"icon_path\": \"/apps/music.png\", \"deep_link\": \"cydavik.musicvideos.com\", \"store_url\": \"https://store.example.test/music\" } ] } }");
            Tiles.Tap(StudentHomepageButtonType.JUST_FOR_ME);
            App.Run(() => Object.FindObjectsOfType<ConstellationAppButton>().Any(), "the app tray");
            App.Tap(App.Find("AppTrayButtonContainer").Find("Button").gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "apps/music.png"), "the app's icon");
            var app = Object.FindObjectOfType<ConstellationAppButton>();
            Assert.Equal("Music", app.transform.Find("Container/Button/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
            App.Tap(app.gameObject);
            Assert.Equal("https://store.example.test/music", Application.lastOpenedURL);
            App.Tap(App.Find("MyLessons").Find("Container/Button").gameObject);
            App.RunTo("MyLessons");
        }

        /// <summary>The header's My Favorites opens the favourites' site page in the webview (the scene mapping's page for its key).</summary>
        [Fact]
        public void MyFavoritesOpensTheFavouritesPage()
        {
            var server = Tiles.Start(Shown);
            Tiles.Tap(StudentHomepageButtonType.JUST_FOR_ME);
            App.Run(() => App.Scene == "JustForMe" && Object.FindObjectsOfType<Transform>().Any(t => t.name == "MyFavorites"), "Just For Me's header");
            App.Tap(App.Child(App.Find("MyFavorites"), "Container/Button"));
            App.Run(() => server.Requests.Any(r => r.Path == "html5/abc/myfavorites"), "the favourites page");
            Assert.Equal("/html5/abc/myfavorites", CYDAVIK.Core.V1.Scenes.SceneLoader.instance.currentSceneName);
        }

        /// <summary>Switched off by the server (show_button false), the tile hides itself.</summary>
        [Fact]
        public void TheServerCanHideTheTile()
        {
            Tiles.Start(Shown.Replace("\"show_button\": true", "\"show_button\": false"));
            Assert.False(Object.FindObjectsOfType<Transform>(true).First(t => t.name == "JUST_FOR_METile").gameObject.activeSelf);
        }
    }
}
