using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Constellation.Popups.V1;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using Newtonsoft.Json.Linq;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.PetPark
{
    /// <summary>The offline subscription gate: a subscription ended (plus the buffer days) shows the popup, on entering the offline home and on the session revalidated there.</summary>
    public class OfflineSubscriptionTests : IDisposable
    {
        public OfflineSubscriptionTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>A server document with the subscription's end this many days ago.</summary>
        static string Ended(string document, double endedDaysAgo)
        {
            JObject doc = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", document + ".json")));
            doc["payload"]["subscription_info"]["current_subscription_ends_timestamp"] = DateTimeOffset.UtcNow.AddDays(-endedDaysAgo).ToUnixTimeSeconds();
            return doc.ToString();
        }

        static List<string> OpenedPopups()
        {
            var opened = new List<string>();
            Transmitter.instance.AddListener<OpenPopupSC>(c => opened.Add(c.m_popup));
            return opened;
        }

        /// <summary>Whether the program asks for the expired popup when, back online in the offline home, it restores the session; the revalidated subscription ended this many days ago.</summary>
        static bool RestoreAsksForExpiredPopup(double endedDaysAgo)
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/member_revalidate", Ended("member_revalidate", endedDaysAgo));
            Offline.OfflineHomeTests.GoOffline();
            int before = server.Requests.Count(r => r.Path == "api/member_revalidate");
            List<string> opened = OpenedPopups();
            bool validated = false;
            Transmitter.instance.AddListener<ValidatedSessionSC>(c => validated = true);
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            // The revalidation's answer handled (the offline home checks the subscription then).
            App.Run(() => validated && server.Requests.Count(r => r.Path == "api/member_revalidate") > before, "the revalidation");
            EngineLoop.RunFrames(30);
            return opened.Contains(AppPopups.MEMBERSHIPVERIFICATIONPOPUP);
        }

        /// <summary>
        /// Entering the offline home checks the subscription of the user logged in. The popup asks to go online; its OK closes it
        /// (back does not), and while still offline it comes back after the loader.
        /// </summary>
        [Fact]
        public void GoingOfflineWithASubscriptionEndedBeyondTheBufferDaysShowsTheExpiredPopup()
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/member_login", Ended("member_login", 30));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            List<string> opened = OpenedPopups();
            Offline.OfflineHomeTests.GoOffline();
            App.Run(() => PopupManager.Instance.GetActivePopupOfType(AppPopups.MEMBERSHIPVERIFICATIONPOPUP) != null, "the expired popup");
            CYDAVIKPopUp popup = PopupManager.Instance.GetActivePopupOfType(AppPopups.MEMBERSHIPVERIFICATIONPOPUP);
            Assert.Equal("Please go online so we can briefly verify your member status.", App.Child(popup.transform, "Content/UIPanel/message").GetComponent<TMPro.TextMeshProUGUI>().text);
            App.Back();
            EngineLoop.RunFrames(30);
            Assert.True(popup != null);
            App.Tap(App.Child(popup.transform, "Content/UIPanel/OkButton"));
            App.Run(() => popup == null, "the popup closed");
            App.Run(() => opened.Count(p => p == AppPopups.MEMBERSHIPVERIFICATIONPOPUP) == 2, "the popup again, still offline");
        }

        [Fact]
        public void ASubscriptionEndedBeyondTheBufferDaysShowsTheExpiredPopup()
        {
            Assert.True(RestoreAsksForExpiredPopup(30));
        }

        [Fact]
        public void ASubscriptionWithinTheBufferDaysShowsNoPopup()
        {
            Assert.False(RestoreAsksForExpiredPopup(3));
        }
    }
}
