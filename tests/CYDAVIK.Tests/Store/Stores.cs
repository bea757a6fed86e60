using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.Core.Synapse.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Tests.Store
{
    /// <summary>
    /// A store as the app opens it from the start (the host's store scenes and prefabs), with the server's answers as input.
    /// </summary>
    public static class Stores
    {
        /// <summary>Items "name:tickets[:owned|:xN]": one sku each (sku 100 + index), or N skus (sku 100·k + index).</summary>
        public static string Items(params string[] items) =>
            "{ \"success\": true, \"payload\": { \"store_items\": [" + string.Join(",", items.Select((s, i) =>
            {
                string[] p = s.Split(':');
                int skus = p.Length > 2 && p[2].StartsWith("x") ? int.Parse(p[2].Substring(1)) : 1;
                return "{ \"item_id\": " + (i + 1) + ", \"name\": \"" + p[0] + "\", \"tickets\": \"" + p[1] + "\", \"is_new\": false, \"item_properties\": [], \"skus\": { " +
                    string.Join(",", Enumerable.Range(0, skus).Select(k => "\"" + (100 * (k + 1) + i) + "\": { \"is_owned\": " + (p.Length > 2 && p[2] == "owned" ? "true" : "false") +
                    ", \"swatch_image_path\": \"/s.png\", \"store_image_path\": \"/i.png\", \"image\": { \"path\": \"i.png\", \"x_offset\": 0, \"y_offset\": 0 }, \"audio_path\": \"a.mp3\" }")) + " } }";
            })) + "] } }";

        /// <summary>
        /// The art's way from the homepage to each store: the Map tile, the site map's Shopping Plaza, then these buttons in turn (each
        /// opening the scene named after it). The pet park, which holds the special-pet shop's BuyMorePets, is reached by buying
        /// the pet store's first pet (20 tickets) and its purchase-complete "go to".
        /// </summary>
        static readonly string[] ToThePetPark = { "PetsShop>PetsShopLanding", "Pets>PetShop", "Puppy/CornerButton",
            "PurchaseItemwSwatchesModal(Clone)/ScaleAnchor/Modal UI/GroupPriceTotal/Right Button", "PurchaseInfoModal(Clone)/ScaleAnchor/Modal UI/Left Button>MyPetPark" };

        static readonly Dictionary<string, string[]> Ways = new Dictionary<string, string[]>
        {
            { "ShoppingPlaza", new string[0] },
            { "AquariumShop", new[] { "PetsShop>PetsShopLanding", "Fish>AquariumShop" } },
            { "PetShop", new[] { "PetsShop>PetsShopLanding", "Pets>PetShop" } },
            { "HamsterShop", new[] { "PetsShop>PetsShopLanding", "Hamsters>HamsterShop" } },
            { "MyPetPark", ToThePetPark },
            { "MyPetParkShopSpecialPet", ToThePetPark.Concat(new[] { "PetSelector/PetButton", "BuyMorePets>MyPetParkShopSpecialPet" }).ToArray() },
            { "FurnitureShop", new[] { "Furniture>FurnitureShopLanding", "Furniture>FurnitureShop" } },
            { "MyRoom", new[] { "Furniture>FurnitureShopLanding", "Bedroom>MyRoom" } },
            { "ToyShop", new[] { "ToyStore>ToyStoreLanding", "Toys>ToyShop" } },
            { "BoysClothingShop", new[] { "BoysClothing>BoysClothing", "Shop>BoysClothingShop" } },
        };

        /// <summary>
        /// Boots and logs in with <paramref name="points"/> tickets; the store and its items are the stand-in's documents unless
        /// <paramref name="storeGet"/> or <paramref name="items"/> answer instead. Then goes to <paramref name="scene"/> by the art's
        /// buttons from the homepage, or, for a link with <paramref name="parameters"/> (data no art carries), by the navigation the app uses.
        /// </summary>
        public static ServerStandIn Open(string scene, int points, string storeGet = null, string items = null, Action<ServerStandIn> answers = null, Dictionary<string, string> parameters = null)
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/member_login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")).Replace("\"points\": 0", "\"points\": " + points));
            answers?.Invoke(server);
            if (storeGet != null) server.SetAnswer("api/store_get", storeGet);
            if (items != null) server.SetAnswer("api/shopping_get_category_items", items);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            if (parameters != null)
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(scene, parameters, false));
                App.RunTo(scene);
                return server;
            }
            Go(scene);
            return server;
        }

        /// <summary>From the homepage to <paramref name="scene"/> (a store, the pet park, my room) by the art's buttons.</summary>
        public static void Go(string scene)
        {
            ToTheSiteMap();
            Through("ShoppingPlaza", "ShoppingPlaza");
            foreach (string step in Ways[scene])
            {
                string[] button = step.Split('>');
                Through(button[0], button.Length > 1 ? button[1] : null);
            }
        }

        /// <summary>From the homepage's Map tile to the site map.</summary>
        public static void ToTheSiteMap()
        {
            App.Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady && StudentHomepageControl.homepageInstance != null, "the homepage's tiles");
            Through("MAPButton", "SiteMap");
        }

        /// <summary>
        /// Taps the art's live button at <paramref name="path"/> (its name, or the end of its path) once it takes taps, and waits for
        /// <paramref name="scene"/> when the tap opens one.
        /// </summary>
        public static void Through(string path, string scene = null)
        {
            Transform button = null;
            // (a page's button takes taps once the page has given it its handler)
            App.Run(() => (button = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => ("/" + Path(t)).EndsWith("/" + path)
                && t.gameObject.activeInHierarchy && (t.parent?.name == "GlowButtonWithParameters" ? t.GetComponent<PointerEventHandler>() != null
                : t.GetComponent<IEventSystemHandler>() != null))) != null, "the button " + path);
            EngineLoop.RunFrames(3);
            App.Tap(button.gameObject);
            if (scene != null) App.RunTo(scene);
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
