using System.Linq;
using CYDAVIK.StudentHomepage.V1;
using UnityEngine;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The homepage's tiles (the host's layout art): the login to them and a tap on one.</summary>
    static class Tiles
    {
        /// <summary>Taps the tile of that type, as the homepage view hands a click on to its behaviour (a carousel tile: through its snap scroller).</summary>
        public static void Tap(StudentHomepageButtonType type)
        {
            var click = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            Transform tile = StudentHomepageControl.homepageInstance.GetComponentsInChildren<StudentHomepageButtonViewController>(true)
                .First(c => c.GetButtonType() == type && c.name == type + "Button").transform;
            var carousel = tile.GetComponentInChildren<ScrollSnapRect>();
            if (carousel != null) carousel.OnPointerClick(click);
            else tile.GetComponent<StudentHomepageButtonView>().OnPointerClick(click);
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
