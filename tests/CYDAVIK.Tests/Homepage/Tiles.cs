using System.Linq;
using CYDAVIK.StudentHomepage.V1;
using UnityEngine;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The homepage's tiles (the host's layout art): the login to them and a tap on one.</summary>
    static class Tiles
    {
        /// <summary>A finger's tap on the tile of that type (a carousel tile: on its snap scroller, which hands the tap on to the tile's view).</summary>
        public static void Tap(StudentHomepageButtonType type)
        {
            Transform tile = StudentHomepageControl.homepageInstance.GetComponentsInChildren<StudentHomepageButtonViewController>(true)
                .First(c => c.GetButtonType() == type && c.name == type + "Button").transform;
            var carousel = tile.GetComponentInChildren<ScrollSnapRect>();
            App.Tap(carousel != null ? carousel.gameObject : tile.gameObject);
        }

        /// <summary>A finger's tap on the carousel tile's next arrow.</summary>
        public static void Next(StudentHomepageButtonType type) => App.Tap(App.Child(App.Find(type + "Button"), "m_scrollSnapRect/nextButton"));

        /// <summary>My Lessons from Just For Me's header button (the stand-in's homepage shows the Just For Me tile).</summary>
        public static void OpenMyLessons()
        {
            Tap(StudentHomepageButtonType.JUST_FOR_ME);
            App.Run(() => App.Scene == "JustForMe" && Object.FindObjectsOfType<Transform>().Any(t => t.name == "MyLessons"), "Just For Me's header");
            App.Tap(App.Child(App.Find("MyLessons"), "Container/Button"));
        }

        /// <summary>Logs in with <paramref name="homepage"/> as the homepage payload (null: the stand-in's own) and waits for the tile page;
        /// <paramref name="answers"/> are further server answers, path then text.</summary>
        public static Server.ServerStandIn Start(string homepage, params string[] answers)
        {
            Server.ServerStandIn server = App.Boot();
            if (homepage != null) server.SetAnswer("api/homepage_build_student", homepage);
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer(answers[i], answers[i + 1]);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady && StudentHomepageControl.homepageInstance != null
                && !CYDAVIK.Core.V1.Scenes.SceneLoader.instance.IsLoadingProcessActive, "the homepage");
            EngineLoop.RunFrames(2);
            return server;
        }
    }
}
