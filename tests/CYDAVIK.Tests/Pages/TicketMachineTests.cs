using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.UI;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>The ticket machine at an activity's end (an animal page's, a book's): it slides in, counts the tickets up, and its buttons act.</summary>
    public class TicketMachineTests : IDisposable
    {
        public TicketMachineTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Opens the lion's page as an activity (continuing to the zoo map), whose first fact plays and ends it, and waits for the machine.</summary>
        static TicketMachine EndActivity(ServerStandIn server)
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("AnimalPage", new Dictionary<string, string> { { "id", "lion" }, { "continueTo", "ZooMap" }, { "cid", "77" } }));
            AnimalPagesTests.WaitForAnimalPage("lion");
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
        public void TheMachineCountsTheTicketsUpAndItsButtonsAddTheFavoriteAndContinue()
        {
            ServerStandIn server = AnimalPagesTests.BootWithAnimals();
            int total = -1;
            Transmitter.instance.AddListener<TicketSC>(c => total = c.m_points);
            TicketMachine machine = EndActivity(server);
            Assert.Equal(3, total);
            // The animal page's activity has no More button; play again and continue show.
            App.Run(() => machine.playAgain.gameObject.activeSelf && machine.continueButton.gameObject.activeSelf, "play again and continue");
            Assert.False(machine.morePuzzles.gameObject.activeSelf);
            Tap(machine, "m_favorite");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_add_favorite_activity"), "the favorite's request");
            Assert.Equal("[1001, [{\"activity_id\":77}]]", server.Requests.Single(r => r.Path == "api/user_add_favorite_activity").Form["arguments"]);
            // The server's answer brings the confirmation under the scene's UILayer.
            App.Run(() => App.Find("UILayer").GetComponentInChildren<FavoritesPopupModal>() != null, "the favorite's confirmation");
            Assert.Contains(App.Find("UILayer").GetComponentInChildren<FavoritesPopupModal>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(),
                t => t.text == "This activity has been added to your favorites.");
            Tap(machine, "m_continue");
            App.RunTo("ZooMap");
        }

        [Fact]
        public void GoShoppingOpensTheShoppingPlazaAndStayOnLearningPathTheLearningPath()
        {
            ServerStandIn server = AnimalPagesTests.BootWithAnimals();
            Tap(EndActivity(server), "m_shopping");
            App.RunTo("ShoppingPlaza");
            Tap(EndActivity(server), "m_learningPath");
            App.Run(() => SceneLoader.instance.currentSceneName == "/html5/abc/path_section" && !SceneLoader.instance.IsLoadingProcessActive, "the learning path's page");
            Assert.EndsWith("/html5/abc/path_section", CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.currentUrl);
        }

        /// <summary>A book read to its end (the stand-in's book 21645): the server names its type (meta_type), which the More button follows.</summary>
        [Fact]
        public void MoreAfterABookOpensTheLibrary()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/user_end_activity", "{ \"success\": true, \"payload\": { \"points\": 3, \"total_points\": 3, \"meta_type\": \"Books\" } }");
            Transmitter.instance.Send(new NavigationEventRequestedSC("BookPlayerMain", new Dictionary<string, string> { { "cid", "21645" } }));
            TicketMachine machine = Shown();
            Assert.Equal("BookPlayerMain", App.Scene);
            Tap(machine, "m_morePuzzles");
            App.RunTo("LibraryExperience");
        }

        [Fact]
        public void PlayAgainRestartsTheAnimalActivity()
        {
            ServerStandIn server = AnimalPagesTests.BootWithAnimals();
            TicketMachine machine = EndActivity(server);
            int starts = server.Requests.Count(r => r.Path == "api/user_start_activity");
            Tap(machine, "m_playAgain");
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") > starts, "the activity's restart");
        }
    }
}
