using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>A read-to-me video: the activity starts, the video plays to its end, the activity ends with its watched share.</summary>
    public class ReadToMeTests : IDisposable
    {
        public ReadToMeTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>Opens the read-to-me story from the site map's button, lets the video play (after skipping to this point,
        /// in ms) to its end, and gives the arguments of the end-of-activity request.</summary>
        static string WatchAndEnd(int skipToMs)
        {
            ServerStandIn server = Homepage.Tiles.Start(null);
            LibraryTests.FromTheSiteMap("ButtonWithParameters/ReadToMe");
            MediaPlayerCtrl player = null;
            App.Run(() => (player = UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>()) != null
                && player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the video playing");
            Assert.EndsWith("/story.mp4", player.m_strFileName);
            Assert.Contains(server.Requests, r => r.Path == "images/story.png");
            App.Tap(App.Find("PauseButton").gameObject);
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
            App.Tap(App.Find("PlayButton").gameObject);
            // The finger on the scrubber's handle drags it to that point, then is lifted.
            Slider scrubber = App.Find<Slider>("SliderHandle");
            App.Run(() => scrubber.interactable, "the scrubber unlocked");
            App.Drag(scrubber.gameObject, App.Along(scrubber, scrubber.normalizedValue), App.Along(scrubber, skipToMs / scrubber.maxValue));
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_end_activity"), "the end of the activity", 600);

            Assert.Equal("readtome", App.Scene);
            App.Run(() => CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find() != null, "the ticket machine shown");
            Assert.StartsWith("[\"6001\"", server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"]);
            return server.Requests.Single(r => r.Path == "api/user_end_activity").Form["arguments"];
        }

        [Fact]
        public void AReadToMeVideoWatchedToItsEndEndsTheActivityWithItsPoints()
        {
            // Game result 88, no lesson, custom points -1 (none given: the server gives the activity's tickets).
            Assert.StartsWith("[\"88\",\"0\",\"-1\"", WatchAndEnd(0));
        }

        [Fact]
        public void AReadToMeVideoMostlySkippedEndsTheActivityWithNoPoints()
        {
            Assert.StartsWith("[\"88\",\"0\",\"0\"", WatchAndEnd(7000));
        }
    }
}
