using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Constellation.Popups.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.OfflineExperience;
using Newtonsoft.Json.Linq;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.PetPark
{
    /// <summary>The offline subscription gate: a revalidated session whose subscription ended (plus the buffer days) shows the popup.</summary>
    public class OfflineSubscriptionTests : IDisposable
    {
        public OfflineSubscriptionTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>Whether the program asks for the expired popup after it restores the session with the offline pieces alive; the revalidated subscription ended this many days ago.</summary>
        static bool RestoreAsksForExpiredPopup(double endedDaysAgo)
        {
            ServerStandIn server = App.StartAsStudent();
            JObject doc = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_revalidate.json")));
            doc["payload"]["subscription_info"]["current_subscription_ends_timestamp"] = (long)(DateTimeOffset.UtcNow.AddDays(-endedDaysAgo).ToUnixTimeSeconds());
            server.SetAnswer("api/member_revalidate", doc.ToString());
            var offline = new GameObject("OfflineContent");
            offline.AddComponent<OfflineExperienceWebServices>();
            offline.AddComponent<OfflineContentManager>();
            EngineLoop.RunFrames(2);
            int before = server.Requests.Count(r => r.Path == "api/member_revalidate");
            var opened = new List<string>();
            Transmitter.instance.AddListener<OpenPopupSC>(c => opened.Add(c.m_popup));

            // The reconnect restores the session (OfflineContentManager sends this after the next resource enumeration; the
            // shell it regenerates first has no art here).
            Transmitter.instance.Send(new RestoreSessionSC());
            App.Run(() => server.Requests.Count(r => r.Path == "api/member_revalidate") > before, "the revalidation");
            EngineLoop.RunFrames(30);
            return opened.Contains(AppPopups.MEMBERSHIPVERIFICATIONPOPUP);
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
