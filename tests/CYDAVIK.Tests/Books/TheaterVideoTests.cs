using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>A theater video as the movie theater starts it: the activity, the video played to its end, the tickets; the scrubber,
    /// a music video's lyrics and its glossary.</summary>
    public class TheaterVideoTests : IDisposable
    {
        public TheaterVideoTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>A music video (cid 13358) whose two lyric lines start at 1 s and 3 s, with a glossary.</summary>
        const string Song = "{ \"success\": true, \"payload\": { \"game_result_id\": 78, \"engine_info\": { \"activity_info\": { \"id\": 13358, \"type\": \"music video\", " +
            "\"name\": \"Song\" }, \"content_info\": { \"has_glossary\": true, \"movie_path\": \"/videos/song.mp4\", \"lyrics\": { \"lines\": [ " +
            "{ \"words\": [ { \"start_time\": 1, \"end_time\": 2, \"chars\": [ { \"char\": \"Hi\", \"color\": 16711680 } ] } ] }, " +
            "{ \"words\": [ { \"start_time\": 3, \"end_time\": 4, \"chars\": [ { \"char\": \"Bye\", \"color\": 255 } ] } ] } ] } } } } }";

        /// <summary>
        /// Logs in, opens the movie theater from the site map, taps that category and then that video's thumbnail (the activity's answer,
        /// this, or the stand-in's), and waits for the video playing.
        /// </summary>
        static MediaPlayerCtrl Watch(ServerStandIn server, string category, string video, string activity)
        {
            if (activity != null) server.SetAnswer("api/user_start_activity", activity);
            server.SetAnswer("videos/song.mp4", "not a real mp4");
            LibraryTests.FromTheSiteMap("ButtonWithParameters/MovieTheater");
            // Both category pages in (each page asks for its thumbnails' icons once it has it).
            App.Run(() => server.Requests.Count(r => r.Path.StartsWith("theater/icons/")) >= 4, "the theater's pages");
            Tap(category);
            // (the page's thumbnails drawn anew: the old ones go at the frame's end)
            EngineLoop.RunFrames(1);
            Transform thumbnail = null;
            App.Run(() => (thumbnail = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == video && t.localScale == Vector3.one)) != null, video);
            App.Tap(thumbnail.gameObject);
            MediaPlayerCtrl player = null;
            App.Run(() => (player = UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>()) != null
                && player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the video playing");
            return player;
        }

        static void Tap(string button) => App.Tap(App.Find(button).gameObject);

        [Fact]
        public void ATheaterVideoPlaysToItsEndAndGivesItsTickets()
        {
            // The stand-in's own documents: animation 801 (game result 801) and the activity's end (3 points).
            ServerStandIn server = App.StartAsStudent();
            TicketMachineData tickets = null;
            Transmitter.instance.AddListener<TicketMachineDataSC>(c => tickets = c.TicketMachineData);

            Watch(server, "Theater More Videos", "Farm Friends", null);
            Assert.Contains(server.Requests, r => r.Path == "videos/801.mp4");
            App.Run(() => tickets != null, "the tickets", 900);

            Assert.Equal("TheaterVideo", App.Scene);
            Assert.Contains("\"cid\":\"801\"", server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"].Replace(" ", ""));
            Assert.StartsWith("[\"801\"", server.Requests.Single(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.Equal(3, tickets.numberOfTickets);
            Assert.Equal(801, tickets.currentCid);
            App.Run(() => CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find() != null, "the ticket machine shown");
        }

        [Fact]
        public void DraggingTheScrubberMovesTheVideoAndItsTime()
        {
            ServerStandIn server = App.StartAsStudent();
            MediaPlayerCtrl player = Watch(server, "Theater A-Z Songs", "Bee Song", Song);
            Slider scrubber = App.Find<Slider>("SliderHandle");
            App.Run(() => scrubber.interactable, "the scrubber unlocked");

            // The finger on the handle drags the scrubber to 6 s of the song's 10 (the video paused while it is down), then is lifted.
            App.Drag(scrubber.gameObject, App.Along(scrubber, scrubber.normalizedValue), App.Along(scrubber, 0.6f));
            EngineLoop.RunFrames(2);

            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
            Assert.InRange(player.GetSeekPosition(), 6000, 6200);
            Assert.Equal("00:06", App.Find<TextMeshProUGUI>("StartTimeText").text);
            Assert.Equal("00:10", App.Find<TextMeshProUGUI>("EndTimeText").text);
        }

        [Fact]
        public void AMusicVideosLyricsFollowTheSongAndOpenWithTheirButton()
        {
            ServerStandIn server = App.StartAsStudent();
            MediaPlayerCtrl player = Watch(server, "Theater A-Z Songs", "Bee Song", Song);
            var lyrics = App.Find<TextMeshProUGUI>("LyricsText");
            Assert.True(App.Find("LyricsButton").gameObject.activeSelf);
            var animator = App.Find<Animator>("Lyrics");
            Assert.True(new[] { "LyricsAnimUp", "LyricsAnimDown" }.All(state => animator.HasState(0, Animator.StringToHash(state))));

            App.Run(() => player.GetSeekPosition() >= 1500, "the first line");
            Assert.Equal("<color=#FF0000>Hi</color> ", lyrics.text);
            App.Run(() => player.GetSeekPosition() >= 3500, "the second line");
            Assert.Equal("<color=#0000FF>Bye</color> ", lyrics.text);

            // The button shows the lyrics up, as the page sets it; a tap later, down.
            Tap("LyricsButton");
            Assert.True(App.Find<Toggle>("LyricsButton").isOn);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LyricsAnimUp"));
            EngineLoop.RunFrames(20);
            Tap("LyricsButton");
            Assert.False(App.Find<Toggle>("LyricsButton").isOn);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LyricsAnimDown"));
        }

        /// <summary>(The stand-in's music video 702, with a glossary.)</summary>
        [Fact]
        public void TheGlossaryButtonPausesTheVideoAndOpensTheGlossaryPopup()
        {
            ServerStandIn server = App.StartAsStudent();
            MediaPlayerCtrl player = Watch(server, "Theater A-Z Songs", "Cat Song", null);
            Assert.True(App.Find("GlossaryButton").gameObject.activeSelf);
            bool? loaded = null;
            UnityWebviewController.instance.m_Webview.OnLoadComplete += (view, ok, error) => { if (view.currentUrl.Contains("movie_glossary.php")) loaded = ok; };

            Tap("GlossaryButton");

            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
            App.Run(() => loaded != null, "the glossary popup");
            Assert.True(loaded);
            Assert.Contains("/html5/popups/movie_glossary.php?cid=702", UnityWebviewController.instance.m_Webview.currentUrl);
        }
    }
}
