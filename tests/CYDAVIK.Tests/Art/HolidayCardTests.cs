using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Video.V1;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The holiday card, opened by the login popup of a revalidated session.</summary>
    public class HolidayCardTests : IDisposable
    {
        public HolidayCardTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void TheHolidayPopupOpensTheCardAnswersItsKeyPlaysItsVideoAndClosesBackHome()
        {
            ServerStandIn server = App.StartAsStudent();
            string revalidate = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_revalidate.json"));
            server.SetAnswer("api/member_revalidate", revalidate.Replace("\"popup\": \"\"", "\"popup\": \"holiday\""));
            bool? shell = null;
            Transmitter.instance.AddListener<ChangeShellPanelSC>(c => shell = c.isActive);
            // The app comes back from the background: the session is revalidated and its popup shown.
            EngineLoop.SetPaused(true);
            EngineLoop.SetPaused(false);
            App.Run(() => server.Requests.Any(r => r.Path == "holiday/holidaycard.mp4"), "the card's video download");

            Assert.Equal("HolidayCard", App.Scene);
            Assert.Contains("holidaycard", server.Requests.Single(r => r.Path == "api/popup_response").Form["arguments"]);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<CYDAVIK.HolidayCard.V1.HolidayCardPlayer>());
            App.Run(() => UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>().GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the card's video playing");
            // The card's page content (Resources) shows it without the app's shell.
            App.Run(() => shell == false, "the shell hidden");

            // Closing the card goes back to the homepage.
            App.Tap(App.Child(UnityEngine.Object.FindObjectOfType<CYDAVIK.HolidayCard.V1.HolidayCardUI>().transform, "m_closeButton"));
            App.RunTo("StudentHomepageMain");
        }
    }
}
