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

        static void Tap(string button) => App.Find<PointerEventHandler>(button).OnTapAction();

        [Fact]
        public void TheOptionsParentDashboardAsksForTheParentPassword()
        {
            App.StartAsStudent();
            Tap("OptionsButton");
            Tap("ParentDashboardButton");
            App.Run(() => Exists("PasswordInput") && Exists("SendButton"), "the password popup");
            Assert.Equal("StudentHomepageMain", App.Scene);
        }

        [Fact]
        public void TheOptionsLanguageButtonTogglesToSpanishAndThenOffersEnglish()
        {
            App.StartAsStudent();
            Tap("OptionsButton");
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
            login["payload"]["go_to"] = "LOCATION_OUT_OF_TIME";
            server.SetAnswer("api/member_login", login.ToString());
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            int popups = 0;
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
