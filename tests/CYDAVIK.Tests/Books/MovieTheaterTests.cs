/*
 * Tests the movie theater by answering its two category pages and their icons from the
 * ServerStandIn, opening it from the site map, and checking thumbnails, category toggles and the
 * navigation requests that taps send. Page builds each category's JSON. OpenTheater waits until a
 * named thumbnail exists and both pages have asked for their icons. The chosen category is kept in
 * a static field. The constructor sets that field back to -1 by reflection and resets EngineLoop
 * so each test starts like a fresh launch; Dispose resets EngineLoop again.
 */
using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.MovieTheater.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Video.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>The movie theater: its category pages from the navigation build, thumbnails, a tap and Play All.</summary>
    public class MovieTheaterTests : IDisposable
    {
        public MovieTheaterTests()
        {
            EngineLoop.Reset();
            // The chosen category page outlives the theater (a static), as in the app; each test starts as a fresh launch.
            typeof(MovieTheaterPage).GetField("m_currentPage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        }

        /// <summary>
        /// Resetting after each test too keeps engine state from carrying into the next test.
        /// </summary>
        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>
        /// Each video becomes an entry named "Video &lt;id&gt;", which is also the thumbnail
        /// object's name that the tests look for. Its label text is "Title &lt;id&gt;", and icon
        /// and sound paths follow the id. Page("1", "X", "12", "11") lists 12 before 11.
        /// </summary>
        static string Page(string id, string name, params string[] videos) =>
            "{ \"id\": \"" + id + "\", \"name\": \"" + name + "\", \"activity_ids\": [" + string.Join(",", videos.Select(v => "\"" + v + "\"")) +
            "], \"activity_info\": {" + string.Join(",", videos.Select(v => "\"" + v + "\": { \"id\": \"" + v + "\", \"name\": \"Video " + v +
            "\", \"icon_original\": \"icons/" + v + ".png\", \"icontext\": \"Title " + v + "\", \"type\": \"music video\", \"sound\": \"sounds/" + v + ".mp3\" }")) + "} }";

        /// <summary>Opens the theater from the site map (its two category pages on the CDN) and waits for that thumbnail.</summary>
        static Transform OpenTheater(ServerStandIn server, string thumbnail, bool oneVideoAPage = false)
        {
            // With oneVideoAPage each category holds a single video; otherwise the pages hold 12,
            // 11 and 40, 41.
            server.SetAnswer("theater/az_songs", oneVideoAPage ? Page("1", "Theater A-Z Songs", "11") : Page("1", "Theater A-Z Songs", "12", "11"));
            server.SetAnswer("theater/more_videos", oneVideoAPage ? Page("4", "Theater More Videos", "40") : Page("4", "Theater More Videos", "40", "41"));
            // The icon answers are not image data; the tests only count the icon requests.
            foreach (string icon in new[] { "11", "12", "40", "41" })
                server.SetAnswer("icons/" + icon + ".png", "not a real png");
            LibraryTests.FromTheSiteMap("ButtonWithParameters/MovieTheater");
            Transform list = null;
            // Finds the container holding the named thumbnail and keeps it for the caller.
            App.Run(() => (list = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "ButtonWithParameters" && t.Find(thumbnail) != null)) != null, thumbnail);
            // Both pages in (each page asks for its icons once it has it).
            App.Run(() => server.Requests.Count(r => r.Path.StartsWith("icons/")) >= (oneVideoAPage ? 2 : 4), "both pages");
            // A few more frames let the pages finish laying out.
            EngineLoop.RunFrames(5);
            return list;
        }

        [Fact]
        public void TheTheaterShowsItsFirstPageAndPlayAllStartsItsVideosInOrder()
        {
            ServerStandIn server = App.StartAsStudent();
            NavigationEventRequestedSC asked = null;
            // Keeps the latest navigation request so the taps below can be checked.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            Transform list = OpenTheater(server, "Video 11");

            // The build key is the first argument of the single navigation-build request.
            Assert.StartsWith("[\"en-th-az-al\"", server.Requests.Single(r => r.Path == "api/get_navigation_build_by_key").Form["arguments"]);
            // Only the first category's page is shown at the start.
            Assert.Null(list.Find("Video 40"));
            Assert.Equal("Title 12", list.Find("Video 12").GetComponentInChildren<TextMeshProUGUI>().text);
            // Thumbnails follow the order of activity_ids: 12, then 11.
            Assert.Equal(new[] { "Video 12", "Video 11" }, Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).name).Where(n => n.StartsWith("Video ")).ToArray());

            App.Tap(list.Find("Video 11").gameObject);
            Assert.Equal("TheaterVideo", asked.m_scene);
            // A thumbnail tap sends only its own video id.
            Assert.Equal("[\"11\"]", asked.m_parameters["cids"]);

            asked = null;
            // Play All sends every video on the page in page order, together with the category
            // name and the location.
            App.Tap(list.Find("PlayButton").gameObject);
            Assert.Equal("TheaterVideo", asked.m_scene);
            Assert.Equal("[\"12\",\"11\"]", asked.m_parameters["cids"]);
            Assert.Equal("Theater A-Z Songs", asked.m_parameters["videoCategory"]);
            Assert.Equal("movie theater", asked.m_parameters["videoLocation"]);
        }

        /// <summary>Pages of one video each: the second category's page shows its video too (one shown-flag a page).</summary>
        [Fact]
        public void PagesOfOneVideoEachShowEachCategorysVideo()
        {
            ServerStandIn server = App.StartAsStudent();
            Transform list = OpenTheater(server, "Video 11", true);

            // Switching to the second category shows its one video as well.
            App.Tap(App.Find("Theater More Videos").gameObject);
            EngineLoop.RunFrames(5);
            Assert.NotNull(list.Find("Video 40"));
        }

        [Fact]
        public void AChosenCategoryShowsItsPageAndIsStillChosenWhenTheTheaterIsOpenedAgain()
        {
            ServerStandIn server = App.StartAsStudent();
            Transform list = OpenTheater(server, "Video 11");

            App.Tap(App.Find("Theater More Videos").gameObject);
            EngineLoop.RunFrames(5);
            Assert.NotNull(list.Find("Video 40"));
            // The first category's video leaves the list when the second is chosen.
            Assert.Null(list.Find("Video 11"));
            Assert.True(App.Find<UnityEngine.UI.Toggle>("Theater More Videos").isOn);
            Assert.False(App.Find<UnityEngine.UI.Toggle>("Theater A-Z Songs").isOn);

            // The device's back to the site map, and again to the homepage.
            App.Back();
            App.RunTo("SiteMap");
            App.Back();
            App.RunTo("StudentHomepageMain");
            // The theater opens straight on the remembered category, so its video 40 is the
            // thumbnail to wait for.
            list = OpenTheater(server, "Video 40");
            Assert.Null(list.Find("Video 11"));
        }
    
        /// <summary>Back from a video: the theater's page again, its thumbnails and Play All grown to full size (Play All's icon is art).</summary>
        [Fact]
        public void BackFromAVideoShowsTheTheatersThumbnailsAndPlayAll()
        {
            ServerStandIn server = App.StartAsStudent();
            App.Tap(OpenTheater(server, "Video 11").Find("Video 11").gameObject);
            App.RunTo("TheaterVideo");
            Transform back = null;
            // Waits until the video's back button has its pointer handler, so the tap below
            // registers.
            App.Run(() => (back = UnityEngine.Object.FindObjectsOfType<VideoPlayer>().FirstOrDefault()?.transform.Find("Buttons/ButtonWithParameters/BackButton")) != null
                && back.GetComponent<PointerEventHandler>() != null, "the video's back button");

            App.Tap(back.gameObject);

            App.RunTo("MovieTheater");
            // Thumbnails and Play All must reach full scale, a local scale of one.
            App.Run(() => new[] { "Video 11", "Video 12", "PlayButton" }.All(n => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == n && t.localScale == Vector3.one)),
                "thumbnails and Play All shown");
        }

        [Fact]
        public void HoldingAThumbnailPlaysItsPreviewSound()
        {
            ServerStandIn server = App.StartAsStudent();
            // Gives video 11's preview sound something to play.
            server.SetAnswer("sounds/11.mp3", BookPlayerTests.Narration(2));
            Transform list = OpenTheater(server, "Video 11");

            // The preview plays under the video's name, "Video 11", while the thumbnail is held.
            App.Hold(list.Find("Video 11").gameObject, () => UnityAudioPlayerController.instance.IsPlaying("Video 11"), "the preview playing");
        }
    }
}
