using System;
using System.Linq;
using CYDAVIK.Shopping.V1;
using Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>The aquarium store, reached from the student homepage by the art's buttons, with the stand-in's documents.</summary>
    public class StoreTests : IDisposable
    {
        public StoreTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void TheStoreShowsItsCategoriesItemsAndTheUsersTickets()
        {
            ServerStandIn server = Stores.Open("AquariumShop", 1234);
            TextMeshProUGUI tickets = App.Find<TextMeshProUGUI>("My tickets text");
            App.Run(() => tickets.text == "1,234", "the ticket count");
            Assert.Equal("[\"android\",[\"STORE_AQUARIUM\"]]", server.Requests.First(r => r.Path == "api/store_get").Form["arguments"]);
            Assert.Equal(new[] { "Category - 0", "Category - 1" }, App.Find("Item Scroll Area").Cast<Transform>().Where(t => t.name != "Category - Base").Select(t => t.name));

            // The first category's items, one card each, with their ticket prices.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Shark"), "the items");
            Assert.Contains("\"fish\"", server.Requests.First(r => r.Path == "api/shopping_get_category_items").Form["arguments"]);
            Assert.Equal("80", App.Child(App.Find("Shark"), "CornerButton/Ticket Image/TicketPrice").GetComponent<TextMeshProUGUI>().text);
        }
    
        /// <summary>A link into the store with a "subpage" (or "zone") opens the category whose navigation names it.</summary>
        [Theory]
        [InlineData("subpage")]
        [InlineData("zone")]
        public void ALinkWithASubpageOpensThatCategory(string key)
        {
            ServerStandIn server = Stores.Open("AquariumShop", 10, parameters:
                new System.Collections.Generic.Dictionary<string, string> { { key, "plants" } });
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Fern"), "the plants");
            Assert.Equal("[\"ios\", \"plants\"]", server.Requests.Single(r => r.Path == "api/shopping_get_category_items").Form["arguments"]);
        }
    
        /// <summary>The store's back button goes back where the store was opened from (the pets shop's landing).</summary>
        [Fact]
        public void TheBackButtonReturnsWhereTheStoreWasOpenedFrom()
        {
            Stores.Open("AquariumShop", 10);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Goldfish"), "the store's items");
            App.Tap(App.Child(UnityEngine.Object.FindObjectOfType<AquariumStoreView>().transform, "Content/ButtonWithParameters/BackButton"));
            App.RunTo("PetsShopLanding");
        }
    
        /// <summary>
        /// The store preloads its audio (unity_get_assets under its assets key) and starts its background music once that has loaded;
        /// a category's tap loads and plays the voice its store_get entry names.
        /// </summary>
        [Fact]
        public void TheStorePreloadsItsAudioAndPlaysItsBackgroundMusic()
        {
            ServerStandIn server = Stores.Open("AquariumShop", 10);
            App.Run(() => server.Requests.Any(r => r.Path == "store/blank.mp3"), "the sounds' download");
            EngineLoop.RunUntil(() => false, 20);
            Assert.True(CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("aquarium_audio_background"));
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_assets" && r.Form["arguments"] == "[[\"store_aquarium_audio\"]]");

            App.Tap(App.Child(App.Find("Category - 1"), "Category Normal"));
            App.Run(() => GameObject.Find("[~Sound2D] aquarium_audio_Plants") != null, "the category's voice");
            Assert.Contains(server.Requests, r => r.Path == "store/plants.mp3");
        }
    }
}
