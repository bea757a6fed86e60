using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using System.Reflection;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.ParentDashboard.V1;
using Core.Localization.LinguaFranca.Runtime;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent dashboard home behind the password: its build, the badges and the assessments tile's gate.</summary>
    public class ParentDashboardTests : System.IDisposable
    {
        const string Tiles = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/";

        public ParentDashboardTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static T Live<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(t => t.name == name);

        /// <summary>
        /// After login, a parent scene asked for by name, through the password popup (accepted by this test's answer),
        /// with the test's answers ("endpoint", json, …).
        /// </summary>
        internal static ServerStandIn EnterParentScene(string scene, params string[] answers)
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/parent_validate_password", "{ \"success\": true, \"payload\": { \"valid\": true } }");
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer("api/" + answers[i], answers[i + 1]);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            Transmitter.instance.Send(new NavigationEventRequestedSC(scene));
            App.Run(() => Live<InputField>("PasswordInput") != null && Live<Button>("SendButton") != null, "the password popup");
            // The popup takes its buttons' listeners a few frames after it shows: the password goes again until it is sent.
            int frame = 0;
            App.Run(() =>
            {
                if (frame++ % 15 == 5)
                {
                    foreach (InputField field in Object.FindObjectsOfType<InputField>().Where(f => f.name == "PasswordInput")) field.text = "parentpass";
                    foreach (Button send in Object.FindObjectsOfType<Button>().Where(b => b.name == "SendButton")) send.onClick.Invoke();
                }
                return server.Requests.Any(r => r.Path == "api/parent_validate_password");
            }, "the password sent");
            App.RunTo(scene);
            return server;
        }

        static ServerStandIn OpenDashboard(string buildParent)
        {
            ServerStandIn server = EnterParentScene("ParentDashHome", "homepage_build_parent", buildParent);
            App.Run(() => Object.FindObjectOfType<ParentDashboardHome>() != null && server.Requests.Count(r => r.Path == "api/homepage_build_parent") >= 3
                && Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + "Assessments").GetComponent<PointerEventHandler>() != null, "the dashboard's build");
            EngineLoop.RunFrames(10);
            return server;
        }

        internal static string Build(int account, int assessments) =>
            "{ \"success\": true, \"payload\": { \"show_dashboard_intro\": false, \"notifications\": { \"my_account\": { \"total_notifications\": " + account +
            " }, \"assessments\": { \"total_notifications\": " + assessments + " } } } }";

        static void Tap(string tile) => Tap(Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + tile));

        internal static void Tap(Transform button)
        {
            var handler = button.GetComponent<PointerEventHandler>();
            var e = new PointerEventData(EventSystem.current);
            handler.OnPointerDown(e);
            handler.OnPointerUp(e);
        }

        [Fact]
        public void TheDashboardShowsTheBadgeCountsOfItsBuild()
        {
            OpenDashboard(Build(150, 5));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            App.Run(() => home.Find(Tiles + "Assessments/NotificationIcon/Image/number").GetComponent<TextMeshProUGUI>().text == "5", "the badges");
            Assert.True(home.Find(Tiles + "MyAccount/NotificationIcon").gameObject.activeSelf);
            Assert.Equal("99+", home.Find(Tiles + "MyAccount/NotificationIcon/Image/number").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void WithoutNotificationsTheBadgesStayHidden()
        {
            OpenDashboard(Build(0, 0));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            App.Run(() => !home.Find(Tiles + "MyAccount/NotificationIcon").gameObject.activeSelf, "the account badge hidden");
            Assert.False(home.Find(Tiles + "Assessments/NotificationIcon").gameObject.activeSelf);
        }

        [Fact]
        public void TheAssessmentsTileWithoutAccessOpensThePurchasePage()
        {
            ServerStandIn server = OpenDashboard(Build(0, 0));
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            Tap("Assessments");
            App.Run(() => urls.Count > 0, "the purchase popup");
            Assert.StartsWith("/html5/popups/assessment_purchase?no_frame=1", urls[0]);
            Assert.Contains(server.Requests, r => r.Path == "api/parent_get_subscription_info");
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheAssessmentsTileWithAnAssessmentSubscriptionOpensTheAssessments()
        {
            ServerStandIn server = OpenDashboard(Build(0, 0));
            server.SetAnswer("api/parent_get_subscription_info",
                "{ \"success\": true, \"payload\": { \"subscription_info\": { \"subscription_trial\": false }, \"assessment_info\": { \"subscription_status\": \"active\" } } }");
            Tap("Assessments");
            App.RunTo("AssessmentsMain");
        }

        [Fact]
        public void TheLanguageToggleSwitchesTheDashboardToSpanishAndBack()
        {
            OpenDashboard(Build(0, 0));
            Transform toggle = Object.FindObjectOfType<ParentDashboardHome>().transform.Find("Content/UIPanel/ButtonWithParameters/LanguageToggle");
            Assert.True(toggle.Find("Container/Button/ImageBG_ES").gameObject.activeSelf);
            Tap(toggle);
            EngineLoop.RunFrames(2);
            Assert.Equal(Language.es_US, TranslationManager.instance.currentLanguage_parent_dashboard);
            Assert.True(toggle.Find("Container/Button/ImageBG_EN").gameObject.activeSelf);
            Assert.False(toggle.Find("Container/Button/ImageBG_ES").gameObject.activeSelf);
            // Taps closer than half a second apart count once.
            EngineLoop.RunFrames(20);
            Tap(toggle);
            EngineLoop.RunFrames(2);
            Assert.Equal(Language.en_US, TranslationManager.instance.currentLanguage_parent_dashboard);
        }

        [Fact]
        public void AfterTenIdleMinutesThePasswordIsAskedAgain()
        {
            ServerStandIn server = OpenDashboard(Build(0, 0));
            var password = Object.FindObjectOfType<ParentDashboardPassword>();
            Assert.False(password.IsPopupActive);
            // Ten minutes without a touch.
            var timer = Object.FindObjectOfType<ParentDashboardPasswordTimer>();
            typeof(ParentDashboardPasswordTimer).GetField("m_lastFocusTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(timer, System.DateTime.Now.AddSeconds(-601));
            App.Run(() => password.IsPopupActive, "the password prompt");
            password.transform.Find("PasswordInputField").GetComponent<InputField>().text = "parentpass";
            int asked = server.Requests.Count(r => r.Path == "api/parent_validate_password");
            password.transform.Find("ContinueButton").GetComponent<Button>().onClick.Invoke();
            App.Run(() => !password.IsPopupActive, "the prompt's end");
            Assert.Equal(asked + 1, server.Requests.Count(r => r.Path == "api/parent_validate_password"));
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheSettingsTileAsksAFamilyWithChildrenToChooseOne()
        {
            OpenDashboard(Build(0, 0));
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Settings");
            Assert.Equal(new[] { "ParentSelectChildPage" }, asked);
        }

        [Fact]
        public void TheSettingsTileOfAFamilyWithoutChildrenOpensTheSettings()
        {
            ServerStandIn server = EnterParentScene("ParentDashHome", "homepage_build_parent", Build(0, 0),
                "parent_get_children_info", "{ \"success\": true, \"payload\": { \"children\": [] } }");
            App.Run(() => Object.FindObjectOfType<ParentDashboardHome>() != null
                && Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + "Settings").GetComponent<PointerEventHandler>() != null, "the dashboard");
            EngineLoop.RunFrames(20);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Settings");
            Assert.Equal(new[] { "ParentSettings" }, asked);
        }
    }
}
