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
    /// <summary>The ticket machine at an animal activity's end: it slides in, counts the tickets up, and its buttons act.</summary>
    public class TicketMachineTests : IDisposable
    {
        public TicketMachineTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Opens the lion's page as an activity (continuing to the zoo map), whose first fact plays and ends it; or, given a more
        /// type, opens the page and sends an activity's end with its More button (as a book's end does). Waits for the count-up.</summary>
        static TicketMachine EndActivity(ServerStandIn server, string moreType = null)
        {
            var page = new Dictionary<string, string> { { "id", "lion" }, { "continueTo", "ZooMap" } };
            if (moreType == null) page["cid"] = "77";
            Transmitter.instance.Send(new NavigationEventRequestedSC("AnimalPage", page));
            AnimalPagesTests.WaitForAnimalPage("lion");
            if (moreType != null)
                Transmitter.instance.Send(new TicketMachineDataSC(new TicketMachineData { numberOfTickets = 3, totalNumOfTickets = 3, continueUrl = "ZooMap",
                    currentCid = 77, activityType = string.Empty, moreText = "More", moreType = moreType, continueImg = string.Empty, continueSound = string.Empty,
                    moreImage = "puzzle", moreSound = string.Empty, moreUrl = string.Empty }));
            App.Run(() => TicketMachine.Find() != null && TicketMachine.Find().isShown, "the machine sliding in");
            TicketMachine machine = TicketMachine.Find();
            // The earned tickets count up one by one on the ticket icon, the total from 0 to the server's 3.
            App.Run(() => !machine.awardingTickets && machine.ticketsText.text == "3" && machine.iconText.text == "3", "the count-up");
            return machine;
        }

        static void Tap(TicketMachine machine, string button) => Store.Stores.Tap(App.Child(machine.transform, button));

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

        [Fact]
        public void MoreAfterABookOpensTheLibrary()
        {
            ServerStandIn server = AnimalPagesTests.BootWithAnimals();
            TicketMachine machine = EndActivity(server, "Books");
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
