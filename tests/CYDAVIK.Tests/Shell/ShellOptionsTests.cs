/*
 * Tests the nav bar's options panel for a signed-in user. The parent-dashboard and settings
 * buttons open a password popup that must be answered before any navigation, and the shell's
 * CanvasGroup fades out inside the parent dashboard. The language button switches to Spanish, and
 * an expired account gets a one-button popup in place of the parent pages. Exists scans every live
 * Transform for a name, and EnterPassword sets the server to accept the password, then keeps
 * typing and sending until the validation request is recorded.
 */
using System;
using System.IO;
using System.Linq;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json.Linq;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Shell
{
    /// <summary>The nav bar's options panel: parent pages behind the password, and the expired account's popup instead.</summary>
    public class ShellOptionsTests : IDisposable
    {
        public ShellOptionsTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static bool Exists(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

        static void Tap(string button) => App.Tap(App.Find(button).gameObject);

        [Fact]
        public void TheOptionsParentDashboardAsksForTheParentPassword()
        {
            App.StartAsStudent();
            Tap("OptionsButton");
            Tap("ParentDashboardButton");
            // The password popup opens over the homepage; the scene must not change before the
            // password is given.
            App.Run(() => Exists("PasswordInput") && Exists("SendButton"), "the password popup");
            Assert.Equal("StudentHomepageMain", App.Scene);
        }

        /// <summary>Types the right parent password into the popup until it is sent (the popup takes its listeners a few frames after it shows).</summary>
        static void EnterPassword(ServerStandIn server)
        {
            // The answer is set before anything is typed, so the first request that arrives is
            // accepted.
            server.SetAnswer("api/parent_validate_password", "{ \"success\": true, \"payload\": { \"valid\": true } }");
            App.Run(() => Exists("PasswordInput") && Exists("SendButton"), "the password popup");
            int frame = 0;
            App.Run(() =>
            {
                // The text is typed and sent on frames 5, 20, 35 and so on while the input exists,
                // so a tap made before the popup wired its listeners is simply repeated. The loop
                // ends once the server has recorded the request.
                if (frame++ % 15 == 5 && Exists("PasswordInput"))
                {
                    App.Find<InputField>("PasswordInput").text = "parentpass";
                    Tap("SendButton");
                }
                return server.Requests.Any(r => r.Path == "api/parent_validate_password");
            }, "the password sent");
        }

        [Fact]
        public void TheShellShowsOnTheHomepageHidesInTheParentDashboardAndShowsAgainBackFromIt()
        {
            ServerStandIn server = App.StartAsStudent();
            // The shell's visibility is read from its CanvasGroup alpha: 1 when shown, 0 when
            // hidden.
            CanvasGroup shell = global::CYDAVIK.DalneTia.Shell.Shell.instance.GetComponent<CanvasGroup>();
            App.Run(() => shell.alpha == 1f, "the shell shown");
            Tap("OptionsButton");
            Tap("ParentDashboardButton");
            EnterPassword(server);
            App.RunTo("ParentDashHome");
            App.Run(() => shell.alpha == 0f, "the shell hidden");
            PointerEventHandler back = null;
            // The back button is looked up each frame by its path under ParentDashboardHome; the
            // null-conditional steps keep the result null until the dashboard has built it.
            App.Run(() => (back = UnityEngine.Object.FindObjectOfType<global::CYDAVIK.ParentDashboard.V1.ParentDashboardHome>()?.transform
                .Find("Content/UIPanel/ButtonWithParameters/BackButton")?.GetComponent<PointerEventHandler>()) != null, "the dashboard's back button");
            App.Tap(back.gameObject);
            App.RunTo("StudentHomepageMain");
            App.Run(() => shell.alpha == 1f, "the shell shown again");
        }

        [Fact]
        public void TheOptionsSettingsOpenOnlyPastTheSettingsPassword()
        {
            // Settings is in the options of a parent's account.
            ServerStandIn server = App.Boot();
            // The fixture login answer is edited so type_of_user is parent, which gives the
            // options a Settings button.
            var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")));
            login["payload"]["user_info"]["type_of_user"] = "parent";
            server.SetAnswer("api/member_login", login.ToString());
            App.GoToLoginPage();
            App.Login("parent@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            string scene = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => scene = c.m_scene);
            Tap("OptionsButton");
            Tap("SettingsButton");
            App.Run(() => Exists("PasswordInput") && Exists("SendButton"), "the password popup");
            Assert.Contains("Settings", App.Find<TMPro.TextMeshProUGUI>("SectionText").text);
            // Ten frames with the popup open and no navigation show that Settings waits for the
            // password.
            EngineLoop.RunFrames(10);
            Assert.Null(scene);
            EnterPassword(server);
            App.Run(() => scene == "Settings", "the settings' navigation");
        }

        [Fact]
        public void TheOptionsLanguageButtonTogglesToSpanishAndThenOffersEnglish()
        {
            App.StartAsStudent();
            Tap("OptionsButton");
            // One tap switches the current language to es_US; the button keeps its name, so it is
            // found again the same way.
            Tap("LanguageButton_US");
            App.Run(() => TranslationManager.instance.currentLanguage == Language.es_US, "Spanish");
            Transform icons = App.Find("LanguageButton_US");
            // The button now offers English.
            Assert.True(icons.Find("en_US").gameObject.activeSelf);
            Assert.False(icons.Find("es_US").gameObject.activeSelf);
        }

        [Fact]
        public void AnExpiredAccountGetsTheSubscriptionPopupInsteadOfParentPagesAndAboutMe()
        {
            ServerStandIn server = App.Boot();
            var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")));
            // go_to set to LOCATION_OUT_OF_TIME in the login answer gives the expired account this
            // test needs.
            login["payload"]["go_to"] = "LOCATION_OUT_OF_TIME";
            server.SetAnswer("api/member_login", login.ToString());
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            int popups = 0;
            // Only one-button generic popups are counted. The parent dashboard and avatar buttons
            // each raise one, so 2 is expected and no password popup appears.
            Transmitter.instance.AddListener<ShowMessageSC>(c => { if (c.windowStyle == "Popup_Generic1button") popups++; });
            Tap("OptionsButton");
            Tap("ParentDashboardButton");
            Tap("AvatarButton");
            EngineLoop.RunFrames(30);
            Assert.Equal(2, popups);
            Assert.False(Exists("PasswordInput"));
            Assert.Equal("StudentHomepageMain", App.Scene);
        }
    }
}
