using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.DalneTia.AnimalPages;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Zoo;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    using AnimalPage = CYDAVIK.DalneTia.AnimalPages.AnimalPage;

    /// <summary>The zoo's animal pages: from the zoo's button to the lion's page, its map button to the zoo map and back.</summary>
    public class AnimalPagesTests : IDisposable
    {
        public AnimalPagesTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Boots and logs in: the stand-in's animals (the lion at the zoo, the cow at the farm) and their info come after
        /// login; <paramref name="lionsInfo"/> answers the lion's info instead (its related activities).</summary>
        internal static ServerStandIn BootWithAnimals(string lionsInfo = null)
        {
            ServerStandIn server = App.Boot();
            if (lionsInfo != null)
                server.SetAnswer("api/animal_get_info", lionsInfo);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // The animals' info is kept by the data cache once its answer comes (an animal page opened before has nothing to show).
            var kept = typeof(CYDAVIK.WebServices.V1.ELAMWSDataCache).GetField("m_animalInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            App.Run(() => CYDAVIK.WebServices.V1.MWSDataCache.instance != null && ((System.Collections.IDictionary)kept.GetValue(CYDAVIK.WebServices.V1.MWSDataCache.instance)).Contains("lion"), "the animals' info");
            return server;
        }

        /// <summary>From the homepage, the Zoo tile to the zoo, and the zoo's Lion to the lion's page.</summary>
        internal static AnimalPage OpenLionsPage()
        {
            LandingPagesTests.TapTile("ZOOButton");
            App.RunTo("Zoo");
            LandingPagesTests.Tap<ZooLandingPage>("Buttons/ButtonWithParameters/Lion");
            return WaitForAnimalPage("lion");
        }

        static void Tap(AnimalPage page, string path) => App.Tap(App.Child(page.transform, path));

        internal static AnimalPage WaitForAnimalPage(string id)
        {
            App.RunTo("AnimalPage");
            App.Run(() => UnityEngine.Object.FindObjectOfType<AnimalPage>()?.GetPageID() == id
                && UnityEngine.Object.FindObjectOfType<AnimalPage>().GetMapName() != "", "the " + id + "'s page with its map button");
            return UnityEngine.Object.FindObjectOfType<AnimalPage>();
        }

        [Fact]
        public void TheZoosLionOpensItsPageWhoseMapButtonOpensTheZooMap()
        {
            ServerStandIn server = BootWithAnimals();
            AnimalPage page = OpenLionsPage();
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_assets" && r.Form["arguments"].Contains("animal_pages_lion"));
            Assert.Equal("zoo", page.GetMapNameForAnalysis());
            Tap(page, "Content/UIPanel/NavigationPanel/HUD/LeftPanel/ButtonHandler/ZooMap");
            App.RunTo("ZooMap");
            App.Run(() => UnityEngine.Object.FindObjectOfType<ZooMapPage>()?.transform.Find("Map/Lion")?.GetComponent<PointerEventHandler>() != null, "the zoo map's buttons");
            LandingPagesTests.Tap<ZooMapPage>("Map/Lion");
            WaitForAnimalPage("lion");
        }

        [Fact]
        public void TheFactsPlayerShowsTheFirstFactAndTheFactsButtonTheNext()
        {
            BootWithAnimals();
            AnimalPage page = OpenLionsPage();
            App.Run(() => page.transform.Find("Content/FactsPlayerPlaceholder").GetComponentInChildren<FactsPlayer>() != null, "the facts player");
            TMPro.TextMeshProUGUI text = page.transform.Find("Content/FactsPlayerPlaceholder").GetComponentInChildren<FactsPlayer>().transform.Find("m_textField").GetComponent<TMPro.TextMeshProUGUI>();
            Assert.Equal("Lions live in prides.", text.text);
            Tap(page, "Content/UIPanel/NavigationPanel/HUD/RightPanel/ButtonHandler/FactsButton");
            Assert.Equal("Lions can roar.", text.text);
            // Past the last fact the player starts over (the second tap past the button's tap rate, half a second).
            EngineLoop.RunFrames(20);
            Tap(page, "Content/UIPanel/NavigationPanel/HUD/RightPanel/ButtonHandler/FactsButton");
            Assert.Equal("Lions live in prides.", text.text);
        }

        [Fact]
        public void TheFactsPlayersPreviousGoesRoundToTheLastFactAndItsPlayButtonPausesAndResumesIt()
        {
            BootWithAnimals();
            AnimalPage page = OpenLionsPage();
            FactsPlayer player = null;
            App.Run(() => (player = page.transform.Find("Content/FactsPlayerPlaceholder").GetComponentInChildren<FactsPlayer>()) != null
                && player.transform.Find("m_textField").GetComponent<TMPro.TextMeshProUGUI>().text == "Lions live in prides.", "the facts player on the first fact");
            // Before the first fact is the last one.
            App.Tap(App.Child(player.transform, "m_previous"));
            Assert.Equal("Lions can roar.", player.transform.Find("m_textField").GetComponent<TMPro.TextMeshProUGUI>().text);
            bool? paused = null;
            player.OnPlay += p => paused = p;
            GameObject play = App.Child(player.transform, "m_play");
            App.Tap(play);
            Assert.True(paused);
            App.Tap(play);
            Assert.False(paused);
        }

        [Fact]
        public void AnAnimalPageOpenedAsAnActivityStartsItAndItsLastFactEndsItAndHandsTheTicketsToTheTicketMachine()
        {
            ServerStandIn server = BootWithAnimals();
            TicketMachineData tickets = null;
            Transmitter.instance.AddListener<TicketMachineDataSC>(c => tickets = c.TicketMachineData);
            Transmitter.instance.Send(new NavigationEventRequestedSC("AnimalPage", new Dictionary<string, string> { { "id", "lion" }, { "cid", "77" } }));
            WaitForAnimalPage("lion");
            // The first fact plays on its own; when it ends, the activity ends with the server's tickets.
            App.Run(() => tickets != null, "the ticket machine's data");
            Assert.Contains(server.Requests, r => r.Path == "api/user_start_activity");
            Assert.Contains(server.Requests, r => r.Path == "api/user_end_activity");
            Assert.Equal(3, tickets.numberOfTickets);
            Assert.Equal(77, tickets.currentCid);
        }

        [Fact]
        public void TheArtButtonListsTheLionsArtActivitiesAndOneOpensItsActivity()
        {
            ServerStandIn server = BootWithAnimals("{ \"success\": true, \"payload\": { \"animal_info\": { \"lion\": { \"name\": \"lion\", \"section\": \"zoo\"," +
                " \"mobile_movie_path\": \"\", \"sound_paths\": [], \"facts\": [], \"related_activities\": { \"art\": {" +
                " \"11\": { \"id\": 11, \"name\": \"Lion mask\", \"url\": \"/html5/abc/art/11\" }, \"12\": { \"id\": 12, \"name\": \"Lion colouring\", \"url\": \"/html5/abc/art/12\" } } } } } } }");
            // The mask was played twice: its button shows two plays with the two-star icon.
            server.SetAnswer("api/stats_activity_plays", "{ \"success\": true, \"payload\": { \"11\": 2, \"12\": 0 } }");
            AnimalPage page = OpenLionsPage();
            Tap(page, "Content/UIPanel/NavigationPanel/HUD/RightPanel/Activities/art_activities");
            // The chooser lists both activities with their play counts.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<ActivityPopupButtonHandler>().Length == 2, "the art activities' buttons");
            Assert.Equal("[[11,12]]", server.Requests.Last(r => r.Path == "api/stats_activity_plays").Form["arguments"]);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ActivityPopupButtonHandler>().Single(b => b.GetComponentsInChildren<TMPro.TextMeshProUGUI>()
                .Any(t => t.text == "Lion mask")).GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == "2");
            string next = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => next = c.m_scene);
            App.Tap(UnityEngine.Object.FindObjectsOfType<ActivityPopupButtonHandler>().Single(b => b.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == "Lion colouring")).gameObject);
            Assert.Equal("/html5/abc/art/12", next);
        }
    }
}
