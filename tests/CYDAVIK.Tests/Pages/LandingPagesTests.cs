using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UnityAudio.V1;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>The landing pages the site map opens, each button driven by its page's content data.</summary>
    public class LandingPagesTests : IDisposable
    {
        public LandingPagesTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Waits for the page controller <typeparamref name="T"/> and taps the button at <paramref name="path"/> under it.</summary>
        internal static T Tap<T>(string path) where T : Component
        {
            App.Run(() => UnityEngine.Object.FindObjectOfType<T>() != null, typeof(T).Name);
            EngineLoop.RunFrames(3);
            T page = UnityEngine.Object.FindObjectOfType<T>();
            App.Tap(App.Child(page.transform, path));
            return page;
        }

        /// <summary>Once the homepage has laid out its tiles, a tap on a tile's button (MAPButton, ZOOButton).</summary>
        internal static void TapTile(string button)
        {
            App.Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady && StudentHomepageControl.homepageInstance != null, "the homepage's tiles");
            EngineLoop.RunFrames(2);
            App.Tap(App.Find(button).gameObject);
        }

        /// <summary>From the homepage, the Map tile to the site map.</summary>
        internal static void OpenSiteMap() => Store.Stores.ToTheSiteMap();

        static UnityAudioPlayerController Audio => UnityAudioPlayerController.instance;

        /// <summary>The site map loads its buttons' sounds and its Zoo opens the zoo, whose keeper greets with her voice-over and
        /// intro once her sound has loaded.</summary>
        [Fact]
        public void TheSiteMapsButtonsOpenTheZooAndTheShoppingPlazasOpenTheFurnitureShop()
        {
            App.StartAsStudent();
            OpenSiteMap();
            // The Zoo's tap sound (its data's) from the page's sounds; the tap plays it, and its move to the zoo stops it, as every move does.
            App.Run(() => Audio.GetConfig("sitemap_zoo")?.m_pathToClip?.EndsWith("/audio/blank.wav") == true, "the site map's sounds");
            Tap<SiteMapLandingPage>("Buttons/ButtonWithParameters/Zoo");
            App.RunTo("Zoo");
            App.Run(() => UnityEngine.Object.FindObjectOfType<ZooLandingPage>() != null, "the zoo page");
            App.Run(() => Audio.IsSoundPlayingDownloadingOrDelaying("zoo_landing_zookeeper_vo"), "the keeper's voice-over");
            Spine.Unity.SkeletonGraphic keeper = App.Child(UnityEngine.Object.FindObjectOfType<ZooLandingPage>().transform,
                "Buttons/AnimationButtonWithParameters/ZooKeeper/ZooKeeper/ZooKeeper").GetComponent<Spine.Unity.SkeletonGraphic>();
            App.Run(() => keeper.AnimationState.GetCurrent(0)?.Animation.Name == "ZooGirl_LandingPage", "the keeper's intro", 300);
            // The device's back returns to the site map.
            App.Back();
            App.RunTo("SiteMap");
            Tap<SiteMapLandingPage>("Buttons/GlowButtonWithParameters/ShoppingPlaza");
            App.RunTo("ShoppingPlaza");
            Tap<ShoppingPlazaLandingPage>("Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/Furniture");
            App.RunTo("FurnitureShopLanding");
            Tap<FurnitureShopLandingPage>("Buttons/GlowButtonWithParameters/Furniture");
            App.RunTo("FurnitureShop");
        }

        /// <summary>The cow's map button (its data's) opens the farm map, whose cow goes back to its page.</summary>
        [Fact]
        public void TheSiteMapsFarmOpensTheFarmWhoseCowOpensItsAnimalPageAndItsMapTheFarmMap()
        {
            AnimalPagesTests.BootWithAnimals();
            OpenSiteMap();
            Tap<SiteMapLandingPage>("Buttons/ButtonWithParameters/Farm");
            App.RunTo("Farm");
            Tap<FarmLandingPage>("Buttons/ButtonWithParameters/Cow");
            App.RunTo("AnimalPage");
            App.Run(() => UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.AnimalPages.AnimalPage>()?.GetPageID() == "cow", "the cow's page");
            App.Run(() => UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.AnimalPages.AnimalPage>().GetMapName() == "FarmMap", "the cow's map button");
            Tap<CYDAVIK.DalneTia.AnimalPages.AnimalPage>("Content/UIPanel/NavigationPanel/HUD/LeftPanel/ButtonHandler/FarmMap");
            App.RunTo("FarmMap");
            App.Run(() => UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.Farm.FarmMapPage>()?.transform.Find("Map/Cow")?.GetComponent<PointerEventHandler>() != null, "the farm map's cow");
            Tap<CYDAVIK.DalneTia.Farm.FarmMapPage>("Map/Cow");
            App.RunTo("AnimalPage");
            App.Run(() => UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.AnimalPages.AnimalPage>()?.GetPageID() == "cow", "the cow's page again");
        }

        [Fact]
        public void ThePlazasPetShopLeadsToTheAquariumAndItsToyStoreToTheToyShop()
        {
            App.StartAsStudent();
            OpenSiteMap();
            Tap<SiteMapLandingPage>("Buttons/GlowButtonWithParameters/ShoppingPlaza");
            App.RunTo("ShoppingPlaza");
            Tap<ShoppingPlazaLandingPage>("Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/PetsShop");
            App.RunTo("PetsShopLanding");
            Tap<PetsShopLandingPage>("Buttons/GlowButtonWithParameters/Fish");
            App.RunTo("AquariumShop");
            // The device's back leaves the shop, and from the pet shop's landing returns to the plaza.
            App.Back();
            App.RunTo("PetsShopLanding");
            App.Back();
            App.RunTo("ShoppingPlaza");
            Tap<ShoppingPlazaLandingPage>("Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/ToyStore");
            App.RunTo("ToyStoreLanding");
            Tap<ToyStoreLandingPage>("Buttons/GlowButtonWithParameters/Toys");
            App.RunTo("ToyShop");
        }

        /// <summary>A CN build's plaza, landings and about me read their international content: the plaza leads into each store
        /// it lists, about me into my tickets.</summary>
        [Fact]
        public void ACNBuildsPlazaLeadsIntoEachStoreItListsAndAboutMeIntoMyTickets()
        {
            // The CN account as a boy who may shop for both (his plaza lists the boys' clothing, whose landing toggles to the girls').
            string login = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login", Services.CNBuild.Account + ".json"));
            ServerStandIn server = Services.CNBuild.StartAsStudent("api/member_login",
                login.Replace("\"gender\": \"\"", "\"gender\": \"M\", \"boy_features\": true, \"girl_features\": true"));
            var faults = App.Logged((message, type) => message.StartsWith("Error to load Additional"));
            Store.Stores.ToTheSiteMap();
            Store.Stores.Through("ShoppingPlaza", "ShoppingPlaza");
            foreach (string way in new[] { "Furniture>FurnitureShopLanding Furniture>FurnitureShop", "PetsShop>PetsShopLanding Pets>PetShop",
                "ToyStore>ToyStoreLanding Toys>ToyShop", "BoysClothing>BoysClothing toggleglow>GirlsClothing toggleglow>BoysClothing Shop>BoysClothingShop" })
            {
                string[][] steps = way.Split(' ').Select(s => s.Split('>')).ToArray();
                foreach (string[] step in steps) Store.Stores.Through(step[0], step[1]);
                if (App.Scene == "BoysClothingShop") break;
                // The device's back to the landing, then to the plaza.
                App.Back();
                App.RunTo(steps[0][1]);
                App.Back();
                App.RunTo("ShoppingPlaza");
            }
            // Each store (and each clothing landing) asked for its own items.
            Assert.Equal(new[] { "STORE_FURNITURE", "STORE_PETS", "STORE_TOYS", "STORE_BOYS_CLOTHING", "STORE_GIRLS_CLOTHING" },
                server.Requests.Where(r => r.Path == "api/store_get").Select(r => (string)Newtonsoft.Json.Linq.JArray.Parse(r.Form["arguments"])[1][0]).Distinct());
            Store.Stores.Through("AvatarButton", "AboutMe");
            Store.Stores.Through("ButtonWithParameters/MyTickets", "MyTickets");
            Assert.Empty(faults);
        }
    }
}
