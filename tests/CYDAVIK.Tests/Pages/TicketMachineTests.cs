using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Webview;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>The ticket machine at an activity's end (the site map's story, a book's, an animal page's): it slides in, counts the tickets up, and its buttons act.</summary>
    public class TicketMachineTests : IDisposable
    {
        public TicketMachineTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>From the homepage, the Map tile and the site map's ReadToMe (its story, cid 6001), which plays to its end; waits for the machine.</summary>
        static TicketMachine EndStory()
        {
            LandingPagesTests.OpenSiteMap();
            LandingPagesTests.Tap<SiteMapLandingPage>("Buttons/ButtonWithParameters/ReadToMe");
            App.RunTo("readtome");
            return Shown();
        }

        /// <summary>Waits for the machine sliding in and its count-up.</summary>
        static TicketMachine Shown()
        {
            App.Run(() => TicketMachine.Find() != null && TicketMachine.Find().isShown, "the machine sliding in");
            TicketMachine machine = TicketMachine.Find();
            // The earned tickets count up one by one on the ticket icon, the total from 0 to the server's 3.
            App.Run(() => !machine.awardingTickets && machine.ticketsText.text == "3" && machine.iconText.text == "3", "the count-up");
            return machine;
        }

        static void Tap(TicketMachine machine, string button) => App.Tap(App.Child(machine.transform, button));

        /// <summary>At an activity's end: once the machine's tab is open and its tickets counted, a tap on its Play Again button.</summary>
        internal static void TapPlayAgain()
        {
            App.Run(() => TicketMachine.Find() != null && TicketMachine.Find().isTabOpen && !TicketMachine.Find().awardingTickets
                && TicketMachine.Find().playAgain.gameObject.activeInHierarchy, "the machine's play again");
            Tap(TicketMachine.Find(), "m_playAgain");
        }

        [Fact]
        public void TheMachineCountsTheTicketsUpAndItsFavoriteAddsTheStoryWhoseConfirmationGoesToTheFavorites()
        {
            ServerStandIn server = App.StartAsStudent();
            int total = -1;
            Transmitter.instance.AddListener<TicketSC>(c => total = c.m_points);
            TicketMachine machine = EndStory();
            Assert.Equal(3, total);
            // The story has no More button; play again and continue show.
            App.Run(() => machine.playAgain.gameObject.activeSelf && machine.continueButton.gameObject.activeSelf, "play again and continue");
            Assert.False(machine.morePuzzles.gameObject.activeSelf);
            Tap(machine, "m_favorite");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_add_favorite_activity"), "the favorite's request");
            Assert.Equal("[1001, [{\"activity_id\":6001}]]", server.Requests.Single(r => r.Path == "api/user_add_favorite_activity").Form["arguments"]);
            // The server's answer brings the confirmation under the scene's UILayer.
            FavoritesPopupModal confirmation = null;
            App.Run(() => (confirmation = App.Find("UILayer").GetComponentInChildren<FavoritesPopupModal>()) != null, "the favorite's confirmation");
            Assert.Contains(confirmation.GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == "This activity has been added to your favorites.");
            // Its Go To Favorites opens the favourites' site page in the webview, which the server answers.
            bool? loaded = null;
            UnityWebviewController.instance.m_Webview.OnLoadComplete += (view, ok, error) => { if (view.currentUrl.EndsWith("/html5/abc/myfavorites")) loaded = ok; };
            App.Tap(App.Child(confirmation.transform, "m_goToFavoritesButton/m_baseButton"));
            App.Run(() => loaded != null, "the favourites page");
            Assert.True(loaded);
            Assert.Equal("/html5/abc/myfavorites", SceneLoader.instance.currentSceneName);
        }

        /// <summary>A story's end whose server gives no total (total_points 0): the total counts up to the learner's stored tickets (120 at login).</summary>
        [Fact]
        public void WithNoTotalFromTheServerTheTotalCountsUpToTheStoredTickets()
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/member_login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json"))
                .Replace("\"points\": 0", "\"points\": 120"));
            server.SetAnswer("api/user_end_activity", "{ \"success\": true, \"payload\": { \"points\": 3, \"total_points\": 0 } }");
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            LandingPagesTests.OpenSiteMap();
            LandingPagesTests.Tap<SiteMapLandingPage>("Buttons/ButtonWithParameters/ReadToMe");
            App.RunTo("readtome");
            App.Run(() => TicketMachine.Find() != null && TicketMachine.Find().isShown, "the machine sliding in");
            TicketMachine machine = TicketMachine.Find();
            App.Run(() => !machine.awardingTickets && machine.iconText.text == "3", "the count-up");
            Assert.Equal("120", machine.ticketsText.text);
        }

        [Fact]
        public void GoShoppingOpensTheShoppingPlazaAndStayOnLearningPathTheLearningPath()
        {
            App.StartAsStudent();
            Tap(EndStory(), "m_shopping");
            App.RunTo("ShoppingPlaza");
            // The nav bar's home, and the story once more.
            App.Tap(App.Find("HomeButton").gameObject);
            App.RunTo("StudentHomepageMain");
            Tap(EndStory(), "m_learningPath");
            App.Run(() => SceneLoader.instance.currentSceneName == "/html5/abc/path_section" && !SceneLoader.instance.IsLoadingProcessActive, "the learning path's page");
            Assert.EndsWith("/html5/abc/path_section", UnityWebviewController.instance.m_Webview.currentUrl);
        }

        /// <summary>The learning path's page (Stay On Learning Path after the story) asks for its video activity (the stand-in's 801, its page's call
        /// is the input): the video plays over the hidden page, its end shows the machine, whose Play Again starts the video again.</summary>
        [Fact]
        public void APathPagesVideoActivityPlaysToItsEndAndPlayAgainStartsItAgain()
        {
            ServerStandIn server = App.StartAsStudent();
            var faults = App.Logged((message, type) => type == LogType.Exception);
            Tap(EndStory(), "m_learningPath");
            App.Run(() => SceneLoader.instance.currentSceneName == "/html5/abc/path_section" && !SceneLoader.instance.IsLoadingProcessActive, "the learning path's page");
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"showVideoActivity\",\"videoPath\":\"" + server.Url
                + "/videos/801.mp4\",\"movieId\":801,\"showControl\":true}");
            MediaPlayerCtrl player = null;
            App.Run(() => (player = UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>()) != null
                && player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the video playing");
            Assert.StartsWith("[\"801\"", server.Requests.Last(r => r.Path == "api/user_start_activity").Form["arguments"]);
            Assert.True(UnityWebviewController.instance.m_Webview.IsHidden());
            Assert.Equal("00:10", App.Find<TMPro.TextMeshProUGUI>("m_totalTime").text);

            Shown();
            Assert.StartsWith("[\"801\"", server.Requests.Last(r => r.Path == "api/user_end_activity").Form["arguments"]);
            int starts = server.Requests.Count(r => r.Path == "api/user_start_activity");
            TapPlayAgain();
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") > starts
                && player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, "the video again");
            Assert.Empty(faults);
        }

        /// <summary>A book read to its end (the library's cover, the stand-in's book 21645): the server names its type (meta_type), which the More
        /// button follows.</summary>
        [Fact]
        public void MoreAfterABookOpensTheLibrary()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/user_end_activity", "{ \"success\": true, \"payload\": { \"points\": 3, \"total_points\": 3, \"meta_type\": \"Books\" } }");
            LandingPagesTests.OpenSiteMap();
            LandingPagesTests.Tap<SiteMapLandingPage>("Buttons/GoToLibraryWithGlow/Library");
            App.RunTo("LibraryExperience");
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Cover"), "the book's cover");
            EngineLoop.RunFrames(3);
            App.Tap(App.Find("Cover").gameObject);
            App.RunTo("BookPlayerMain");
            TicketMachine machine = Shown();
            // More sends the library (not a back, which would land there too).
            string next = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => next = c.m_scene);
            Tap(machine, "m_morePuzzles");
            App.RunTo("LibraryExperience");
            Assert.Equal("LibraryExperience", next);
        }

        /// <summary>Play again starts the story anew; at its second end Continue goes back to the page it was opened from.</summary>
        [Fact]
        public void PlayAgainRestartsTheStoryAndContinueGoesBackToTheSiteMap()
        {
            ServerStandIn server = App.StartAsStudent();
            EndStory();
            int starts = server.Requests.Count(r => r.Path == "api/user_start_activity");
            TapPlayAgain();
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") > starts, "the story's restart");
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_end_activity") == 2, "the story's second end");
            Tap(Shown(), "m_continue");
            App.RunTo("SiteMap");
        }

        /// <summary>An activity whose link names where to continue (the lion's page as activity 77, on to the zoo map): Continue goes there.</summary>
        [Fact]
        public void ContinueGoesWhereTheActivityContinuesTo()
        {
            ServerStandIn server = AnimalPagesTests.BootWithAnimals();
            Transmitter.instance.Send(new NavigationEventRequestedSC("AnimalPage", new Dictionary<string, string> { { "id", "lion" }, { "continueTo", "ZooMap" }, { "cid", "77" } }));
            AnimalPagesTests.WaitForAnimalPage("lion");
            Tap(Shown(), "m_continue");
            App.RunTo("ZooMap");
        }
    }
}
