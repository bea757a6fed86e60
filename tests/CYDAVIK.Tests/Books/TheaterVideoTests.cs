using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>A theater video as the movie theater starts it: the activity, the video played to its end, the tickets.</summary>
    public class TheaterVideoTests : IDisposable
    {
        public TheaterVideoTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>The video page prefab (art): the player, its scrubber, time labels and lyrics line.</summary>
        static GameObject VideoPlayerUI()
        {
            var page = new GameObject("VideoPlayerUI", typeof(RectTransform));
            foreach (string name in new[] { "MediaPlayer", "Scrubber", "StartTimeText", "EndTimeText" })
                new GameObject(name, typeof(RectTransform)).transform.SetParent(page.transform, false);
            page.transform.Find("MediaPlayer").gameObject.AddComponent<MediaPlayerCtrl>();
            page.transform.Find("Scrubber").gameObject.AddComponent<Slider>();
            page.transform.Find("StartTimeText").gameObject.AddComponent<TextMeshProUGUI>();
            page.transform.Find("EndTimeText").gameObject.AddComponent<TextMeshProUGUI>();
            var lyrics = new GameObject("Lyrics", typeof(RectTransform), typeof(Animator));
            lyrics.transform.SetParent(page.transform, false);
            new GameObject("LyricsText", typeof(RectTransform), typeof(TextMeshProUGUI)).transform.SetParent(lyrics.transform, false);
            return page;
        }

        [Fact]
        public void ATheaterVideoPlaysToItsEndAndGivesItsTickets()
        {
            ServerStandIn server = App.Boot();
            Resources.RegisterPrefab(Host.Scenes.VariantPath("Pages/VideoPlayerUI"), VideoPlayerUI);
            server.SetAnswer("api/user_start_activity", "{ \"success\": true, \"payload\": { \"game_result_id\": 77, \"engine_info\": { " +
                "\"activity_info\": { \"id\": 5001, \"type\": \"animation\", \"name\": \"Clip\" }, \"content_info\": { \"activity_id\": 5001, \"video_path\": \"videos/clip.mp4\" } } } }");
            server.SetAnswer("videos/clip.mp4", "not a real mp4");
            server.SetAnswer("api/user_end_activity", "{ \"success\": true, \"payload\": { \"points\": 5, \"total_points\": 105, \"meta_type\": \"video\" } }");
            App.Run(App.OnNonMemberPage, "the non-member page");
            TicketMachineData tickets = null;
            Transmitter.instance.AddListener<TicketMachineDataSC>(c => tickets = c.TicketMachineData);

            // As the movie theater's tap on a video navigates.
            Transmitter.instance.Send(new NavigationEventRequestedSC("TheaterVideo", new Dictionary<string, string> {
                { "cids", "[\"5001\"]" }, { "types", "[\"animation\"]" }, { "videoCategory", "Theater More Videos" }, { "videoLocation", "movie theater" } }));
            MediaPlayerCtrl player = null;
            App.Run(() => (player = UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>()) != null
                && player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the video playing");
            Assert.EndsWith("/clip.mp4", player.m_strFileName);
            App.Run(() => tickets != null, "the tickets", 600);

            Assert.Equal("TheaterVideo", App.Scene);
            Assert.Contains("\"cid\":\"5001\"", server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"].Replace(" ", ""));
            Assert.Contains("77", server.Requests.Single(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.Equal(5, tickets.numberOfTickets);
            Assert.Equal(5001, tickets.currentCid);
        }
    }
}
