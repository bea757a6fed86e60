using System;
using System.Reflection;
using CYDAVIK.StudentHomepage.V1;
using UnityEngine;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The homepage layout prefab (art): the page with the tiles a test needs, each wired as the prefab holds it.</summary>
    static class Tiles
    {
        public static void Set(object target, string field, object value)
        {
            Type t = target.GetType();
            while (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) t = t.BaseType;
            t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>Registers the US layout with one tile of behaviour <typeparamref name="T"/> leading to <paramref name="navigationId"/>;
        /// <paramref name="viewPaths"/> are the children its behaviour finds under the tile.</summary>
        public static void Layout<T>(StudentHomepageButtonType type, string navigationId, LinkType link, params string[] viewPaths) where T : StudentHomepageButtonBehaviour =>
            Layout<T, StudentHomepageButtonView>(type, navigationId, link, viewPaths);

        /// <summary>The same with the tile's view of type <typeparamref name="TView"/> (a carousel tile's scrollable view).</summary>
        public static void Layout<T, TView>(StudentHomepageButtonType type, string navigationId, LinkType link, params string[] viewPaths)
            where T : StudentHomepageButtonBehaviour where TView : StudentHomepageButtonView =>
            s_layout = () =>
            {
                var page = new GameObject("StudentHomepageLayoutUI", typeof(RectTransform));
                page.AddComponent<StudentHomepage.V1.StudentHomepage>();
                // The tile sits three levels under the object that shows or hides it.
                var tile = App.Child(page.transform, type + "Tile/Frame/Slot/" + type + "Button");
                foreach (string path in viewPaths) App.Child(tile.transform, path);
                var behaviour = tile.AddComponent<T>();
                Set(behaviour, "m_propetries", new StudentHomepageItemPropetries { m_navigationId = navigationId, m_linkType = link, m_analyticsId = "shp_" + type });
                var view = tile.AddComponent<TView>();
                Set(view, "m_buttonBehaviour", behaviour);
                var controller = tile.AddComponent<StudentHomepageButtonViewController>();
                Set(controller, "m_view", view);
                Set(controller, "m_behaviour", behaviour);
                Set(controller, "m_buttonType", type);
                return page;
            };

        /// <summary>The layout of the last <see cref="Layout{T,TView}"/>: registered after the boot, which registers the host's own.</summary>
        static Func<GameObject> s_layout;

        /// <summary>Taps the tile, as the homepage view hands a click on to its behaviour (a carousel tile: through its snap scroller).</summary>
        public static void Tap()
        {
            var click = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            var carousel = StudentHomepageControl.homepageInstance.GetComponentInChildren<ScrollSnapRect>();
            if (carousel != null) carousel.OnPointerClick(click);
            else StudentHomepageControl.homepageInstance.GetComponentInChildren<StudentHomepageButtonView>().OnPointerClick(click);
        }

        /// <summary>Logs in with <paramref name="homepage"/> as the homepage payload and waits for the tile page;
        /// <paramref name="answers"/> are further server answers, path then text.</summary>
        public static Server.ServerStandIn Start(string homepage, params string[] answers)
        {
            Server.ServerStandIn server = App.Boot();
            Resources.RegisterPrefab("Views/Layouts/StudentHomepageLayoutUI", s_layout);
            server.SetAnswer("api/homepage_build_student", homepage);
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
