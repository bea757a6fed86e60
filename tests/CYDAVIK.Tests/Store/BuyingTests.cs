using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>Buying with tickets in the aquarium store: an item's ticket, the confirmation, shopping_buy, the purchase-complete modal.</summary>
    public class BuyingTests : IDisposable
    {
        public BuyingTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Opens a store (by the art's buttons) with the stand-in's documents (its first category lists an item of 20 tickets, then one of 80).</summary>
        static ServerStandIn OpenStore(int points, string scene = "AquariumShop", string item = "Goldfish")
        {
            ServerStandIn server = Stores.Open(scene, points);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == item), "the first category's items");
            return server;
        }

        /// <summary>Taps the ticket on an item's card.</summary>
        static void TapTicket(string item) => App.Tap(App.Child(App.Find(item), "CornerButton"));

        static Transform Modal(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name + "(Clone)" && t.parent == null);

        /// <summary>
        /// Each store (its scene and store_get key; the pet park's special-pet shop is the pet store) buys alike with the stand-in's
        /// documents; its purchase-complete "go to" opens its own place. (The way into the pet park is a pet bought in the pet
        /// store: 20 tickets more.)
        /// </summary>
        [Theory]
        [InlineData("AquariumShop", "STORE_AQUARIUM", "Goldfish", 1100, "MyAquarium")]
        [InlineData("FurnitureShop", "STORE_FURNITURE", "Chair", 2100, "MyRoom")]
        [InlineData("PetShop", "STORE_PETS", "Puppy", 3100, "MyPetPark")]
        [InlineData("MyPetParkShopSpecialPet", "STORE_PETS", "Puppy", 3100, "MyPetPark", 70)]
        [InlineData("ToyShop", "STORE_TOYS", "Ball", 4100, "MyRoom")]
        [InlineData("HamsterShop", "STORE_HAMSTER", "Wheel", 5100, "MyHamster")]
        public void BuyingAnItemSendsShoppingBuyAndLowersTheTickets(string scene, string store, string item, int sku, string goTo, int tickets = 50)
        {
            ServerStandIn server = OpenStore(tickets, scene, item);
            Assert.Equal("[\"android\",[\"" + store + "\"]]", server.Requests.First(r => r.Path == "api/store_get").Form["arguments"]);
            TapTicket(item);
            Transform confirm = Modal("PurchaseItemwSwatchesModal");
            Assert.Equal("30", App.Child(confirm, "ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/TicketsLeftCount").GetComponent<TextMeshProUGUI>().text);
            App.Tap(App.Child(confirm, "ScaleAnchor/Modal UI/GroupPriceTotal/Right Button"));

            App.Run(() => Modal("PurchaseInfoModal") != null, "the purchase-complete modal");
            Assert.Equal("[[" + sku + "]]", server.Requests.Last(r => r.Path == "api/shopping_buy").Form["arguments"].Replace(" ", "").Replace("\"", ""));
            Assert.Equal("30", App.Find<TextMeshProUGUI>("My tickets text").text);
            Assert.Equal(30, UserDataManager.instance.GetCurrentUser().m_points);

            NavigationEventRequestedSC sent = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            App.Tap(App.Child(Modal("PurchaseInfoModal"), "ScaleAnchor/Modal UI/Left Button"));
            Assert.Equal(goTo, sent?.m_scene);
        }

        [Fact]
        public void TooFewTicketsShowsTheEarnTicketsModal()
        {
            ServerStandIn server = OpenStore(50);
            NavigationEventRequestedSC sent = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            TapTicket("Shark");
            Transform modal = Modal("PurchaseInfoModal");
            Assert.Null(Modal("PurchaseItemwSwatchesModal"));
            Assert.Contains("30", App.Child(modal, "ScaleAnchor/Modal UI/ModalMessage").GetComponent<TextMeshProUGUI>().text);

            // Earn Tickets opens the learning path's page in the webview, which the stand-in serves.
            bool? loaded = null;
            UnityWebviewController.instance.m_Webview.OnLoadComplete += (view, ok, error) => { if (view.currentUrl.EndsWith("/html5/abc/path_section")) loaded = ok; };
            App.Tap(App.Child(modal, "ScaleAnchor/Modal UI/Right Button"));
            Assert.Equal("/html5/abc/path_section", sent?.m_scene);
            App.RunTo("GenericEmptyWebview");
            App.Run(() => loaded != null, "the page's load");
            Assert.True(loaded);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/shopping_buy");
        }
    
        /// <summary>Closing the earn-tickets modal by its left button stops the modal's voice.</summary>
        [Fact]
        public void ClosingTheEarnTicketsModalStopsItsVoice()
        {
            OpenStore(50);
            TapTicket("Shark");
            var audio = CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance;
            App.Run(() => audio.IsSoundPlayingDownloadingOrDelaying("insufficient_tickets30"), "the modal's voice");
            App.Tap(App.Child(Modal("PurchaseInfoModal"), "ScaleAnchor/Modal UI/Left Button"));
            Assert.False(audio.IsSoundPlayingDownloadingOrDelaying("insufficient_tickets30"));
        }

        /// <summary>An item with variants shows its colour wheel; choosing a swatch makes the ticket buy that variant.</summary>
        [Fact]
        public void ChoosingASwatchBuysThatVariant()
        {
            ServerStandIn server = Stores.Open("AquariumShop", 50, items: Stores.Items("Guppy:20:x2"));
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Guppy"), "the fish");
            Transform selector = App.Find("Guppy-VariantSelector");
            App.Tap(App.Child(selector, "DefaultSwatch/Color Wheel"));
            Transform swatches = App.Child(selector, "SelectedSwatch/Swatchscroller/Content").transform;
            // Each swatch shows one outline: the chosen one "Selected", the other "Unselected".
            string Outlines() => string.Join(",", swatches.Cast<Transform>().Select(c => string.Join("+", new[] { "Selected", "Unselected" }.Where(o => c.Find(o).gameObject.activeSelf))));
            // The store pre-selects an unowned variant at random (ItemFactory); the other swatch is chosen.
            int other = Outlines() == "Selected,Unselected" ? 1 : 0;
            Assert.Equal(other == 1 ? "Selected,Unselected" : "Unselected,Selected", Outlines());
            App.Tap(swatches.GetChild(other).gameObject);
            Assert.Equal(other == 1 ? "Unselected,Selected" : "Selected,Unselected", Outlines());

            TapTicket("Guppy");
            App.Tap(App.Child(Modal("PurchaseItemwSwatchesModal"), "ScaleAnchor/Modal UI/GroupPriceTotal/Right Button"));
            App.Run(() => server.Requests.Any(r => r.Path == "api/shopping_buy"), "shopping_buy");
            Assert.Equal("[[" + 100 * (other + 1) + "]]", server.Requests.Last(r => r.Path == "api/shopping_buy").Form["arguments"].Replace(" ", "").Replace("\"", ""));
        }
    
        /// <summary>A purchase the server refuses leaves the tickets as they were, shows no purchase-complete, and lets the user try again.</summary>
        [Fact]
        public void ARefusedPurchaseKeepsTheTicketsAndFreesTheStore()
        {
            ServerStandIn server = OpenStore(50);
            server.SetAnswer("api/shopping_buy", "{ \"success\": false, \"payload\": {} }");
            TapTicket("Goldfish");
            App.Tap(App.Child(Modal("PurchaseItemwSwatchesModal"), "ScaleAnchor/Modal UI/GroupPriceTotal/Right Button"));
            App.Run(() => server.Requests.Any(r => r.Path == "api/shopping_buy"), "shopping_buy");
            EngineLoop.RunUntil(() => false, 60);

            Assert.Null(Modal("PurchaseInfoModal"));
            Assert.Equal("50", App.Find<TextMeshProUGUI>("My tickets text").text);
            Assert.Equal(50, UserDataManager.instance.GetCurrentUser().m_points);
            TapTicket("Goldfish");
            Assert.NotNull(Modal("PurchaseItemwSwatchesModal"));
        }
    }
}
