using System;
using System.Collections.Generic;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UnityAudio.V1;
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
    }
}
