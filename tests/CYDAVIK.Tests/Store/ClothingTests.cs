using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>The boys clothing store: the cart shows the live avatar, and trying items on redraws it.</summary>
    public class ClothingTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so resetting here and in Dispose makes each
        /// test start and end with a fresh engine state.
        /// </summary>
        public ClothingTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// Builds one avatar item as JSON, with the same number used for item_id and sku. Offsets
        /// and pivots are zero, so each layer's picture sits at the origin.
        /// </summary>
        static string Item(string type, long sku, string path) =>
            "{ \"item_id\": " + sku + ", \"sku\": " + sku + ", \"name\": \"" + type + "\", \"type\": \"" + type + "\", \"image\": { \"path\": \"" + path + "\", \"x_offset\": 0, \"y_offset\": 0, \"x_pivot\": 0, \"y_pivot\": 0 }, \"item_properties\": [] }";

        /// <summary>
        /// A 2×2 texture of one colour, encoded as PNG, so any pixel a test reads identifies which
        /// picture a layer shows.
        /// </summary>
        static byte[] Png(Color32 c)
        {
            var t = new Texture2D(2, 2);
            t.SetPixels32(Enumerable.Repeat(c, 4).ToArray());
            return t.EncodeToPNG();
        }

        const string Categories = "[" +
            "{ \"label\": \"Tops\", \"type\": \"SHIRT\", \"image\": { \"sdpi\": \"/t.png\", \"hdpi\": \"t.png\" }, \"audio\": \"t\", \"analytics\": \"tops\", \"api_argument\": \"tops\", \"navigation\": [\"tops\"] }," +
            "{ \"label\": \"Hair\", \"type\": \"HAIR\", \"image\": { \"sdpi\": \"/h.png\", \"hdpi\": \"h.png\" }, \"audio\": \"h\", \"analytics\": \"hair\", \"api_argument\": \"hair\", \"navigation\": [\"hair\"] } ]";

        /// <summary>
        /// Sets up the store_get answer, keyed by the store name, with skin (1), pants (3) and a
        /// blue shirt (2) as the default avatar. It also sets up one Red Shirt at 20 tickets (sku
        /// 700), whose ownership is controlled by owned. The avatar argument is the user's saved
        /// items; the default "[]" means none, so only the defaults are drawn.
        /// </summary>
        static ServerStandIn OpenClothing(int points, string scene = "BoysClothingShop", string avatar = "[]", string store = "STORE_BOYS_CLOTHING", bool owned = false, bool boy = true)
        {
            string storeGet = "{ \"success\": true, \"payload\": { \"" + store + "\": { \"need_more_tickets\": \"\", \"purchase_complete\": \"\", \"categories\": " + Categories +
                ", \"avatar_default\": { \"avatar_items\": { \"skin\": " + Item("skin", 1, "/av/skin.png") + ", \"pants\": " + Item("pants", 3, "/av/pants.png") + ", \"shirt\": " + Item("shirt", 2, "/av/shirt.png") + " } } } } }";
            string items = "{ \"success\": true, \"payload\": { \"store_items\": [ { \"item_id\": 7, \"name\": \"Red Shirt\", \"tickets\": \"20\", \"is_new\": true, \"item_properties\": [], \"skus\": { \"700\": " +
                "{ \"is_owned\": " + (owned ? "true" : "false") + ", \"swatch_image_path\": \"/s.png\", \"store_image_path\": \"/i.png\", \"image\": { \"path\": \"/av/red.png\", \"x_offset\": 0, \"y_offset\": 0 }, \"audio_path\": \"a.mp3\" } } } ] } }";
            ServerStandIn server = Stores.Open(scene, points, storeGet, items, s =>
            {
                // Only a boy gets the member_login answer rewritten with the ticket balance and
                // boy_features. This needs the file to contain exactly "\"points\": 0"; otherwise
                // Replace changes nothing.
                if (boy)
                    s.SetAnswer("api/member_login", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json"))
                        .Replace("\"points\": 0", "\"points\": " + points + ", \"boy_features\": true"));
                s.SetAnswer("api/shopping_get_avatar_items", "{ \"success\": true, \"payload\": { \"avatar_items\": " + avatar + " } }");
                // Skin, green pants, blue shirt and red shirt: the colours the layer assertions
                // compare against.
                s.SetAnswer("av/skin.png", Png(new Color32(200, 150, 100, 255)));
                s.SetAnswer("av/pants.png", Png(new Color32(0, 255, 0, 255)));
                s.SetAnswer("av/shirt.png", Png(new Color32(0, 0, 255, 255)));
                s.SetAnswer("av/red.png", Png(new Color32(255, 0, 0, 255)));
            });
            return server;
        }

        static Color32[] LayerColours() =>
            App.Find("Layers").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Image>().sprite.texture.GetPixels32()[0]).ToArray();

        /// <summary>Opens the store and taps the red shirt's card, which puts it in the cart and on the avatar.</summary>
        static ServerStandIn TryOnTheRedShirt(int points = 100)
        {
            ServerStandIn server = OpenClothing(points);
            // Waits for all three default layers and the Red Shirt card before asserting, because
            // both arrive asynchronously.
            App.Run(() => App.Find("Layers").childCount == 3 && UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Red Shirt"), "the avatar and the tops");
            Assert.Contains(server.Requests, r => r.Path == "api/shopping_get_avatar_items");
            Assert.Equal(new[] { new Color32(200, 150, 100, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255) }, LayerColours());
            App.Tap(App.Child(App.Find("Red Shirt"), "Item Image"));
            // The default shirt is blue (r = 0), so a red channel of 255 in the top layer means
            // the red shirt replaced it.
            App.Run(() => LayerColours().Last().r == 255, "the red shirt on the avatar");
            return server;
        }

        /// <summary>Taps the hair category and its Cool Hair (30), which joins the red shirt in the cart (50).</summary>
        static void TryOnTheHair(ServerStandIn server)
        {
            // The answer is set before the category tap so that the category request gets the Cool
            // Hair list.
            server.SetAnswer("api/shopping_get_category_items", "{ \"success\": true, \"payload\": { \"store_items\": [ { \"item_id\": 8, \"name\": \"Cool Hair\", \"tickets\": \"30\", \"is_new\": false, " +
                "\"item_properties\": [], \"skus\": { \"800\": { \"is_owned\": false, \"swatch_image_path\": \"/s.png\", \"store_image_path\": \"/i.png\", \"image\": { \"path\": \"/av/hair.png\", " +
                "\"x_offset\": 0, \"y_offset\": 0 }, \"audio_path\": \"a.mp3\" } } } ] } }");
            server.SetAnswer("av/hair.png", Png(new Color32(255, 255, 0, 255)));
            // "Category - 1" is the Hair entry, the second in Categories; the wait below confirms
            // it by finding Cool Hair.
            App.Tap(App.Child(App.Find("Category - 1"), "Category Normal"));
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Cool Hair"), "the hair");
            App.Tap(App.Child(App.Find("Cool Hair"), "Item Image"));
            App.Run(() => LayerColours().Contains(new Color32(255, 255, 0, 255)), "the hair on the avatar");
            // 20 for the red shirt plus 30 for the hair gives 50.
            Assert.Equal("50", App.Child(App.Find("TotalPrice"), "Base/ItemPrice").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void TryingAShirtOnRedrawsTheAvatarAndPricesTheTopsTicket()
        {
            TryOnTheRedShirt();
            // The Tops line of the cart and the cart total both show the shirt's 20 tickets.
            Assert.Equal("20", App.Child(App.Find("Tops"), "Base/ItemPrice").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("20", App.Child(App.Find("TotalPrice"), "Base/ItemPrice").GetComponent<TextMeshProUGUI>().text);
        }

        /// <summary>Refresh empties the cart and puts the saved avatar back.</summary>
        [Fact]
        public void RefreshPutsTheSavedAvatarBack()
        {
            TryOnTheRedShirt();
            App.Tap(App.Find("Refresh").gameObject);
            // After Refresh the top layer is the saved blue shirt again.
            App.Run(() => LayerColours().Last().Equals(new Color32(0, 0, 255, 255)), "the saved shirt on the avatar");
            // A hidden total means the cart is empty.
            Assert.False(App.Child(App.Find("TotalPrice"), "Base").activeSelf);
        }

        [Fact]
        public void BuyNowBuysWhatIsTriedOnAndGoesToMyAvatar()
        {
            ServerStandIn server = TryOnTheRedShirt();
            server.SetAnswer("api/shopping_buy", "{ \"success\": true, \"payload\": {} }");
            App.Tap(App.Find("Buy Now").gameObject);
            // Confirms the purchase in the single-item modal's price group.
            App.Tap(App.Child(App.Find("PurchaseItemwSwatchesModal(Clone)"), "ScaleAnchor/Modal UI/GroupPriceTotal/Right Button"));

            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "PurchaseInfoModal(Clone)"), "the purchase-complete modal");
            // Spaces and quotes are stripped so only the nesting and sku list matter: one sku,
            // 700.
            Assert.Equal("[[700]]", server.Requests.Last(r => r.Path == "api/shopping_buy").Form["arguments"].Replace(" ", "").Replace("\"", ""));
            // 100 tickets minus 20 leaves 80.
            Assert.Equal("80", App.Find<TextMeshProUGUI>("My tickets text").text);
            NavigationEventRequestedSC sent = null;
            // The listener is added before the tap so the navigation command is captured; sent?.
            // makes a missing command fail the assertion instead of throwing.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            App.Tap(App.Child(App.Find("PurchaseInfoModal(Clone)"), "ScaleAnchor/Modal UI/Left Button"));
            Assert.Equal("MyAvatar", sent?.m_scene);
        }
    
        /// <summary>Too few tickets: the earn-tickets modal for the shirt; closed, and the hair tried on too, the outfit's lists both with their total; closed, the store's back leaves the store. Nothing is bought.</summary>
        [Fact]
        public void BuyNowWithTooFewTicketsShowsTheEarnTicketsModal()
        {
            // With 15 tickets against a 20-ticket shirt the user is 5 short, the number the
            // message shows.
            ServerStandIn server = TryOnTheRedShirt(15);
            App.Tap(App.Find("Buy Now").gameObject);
            Transform modal = App.Find("PurchaseInfoModal(Clone)");
            Assert.Contains(">5</color>", App.Child(modal, "ScaleAnchor/Modal UI/ModalMessage").GetComponent<TextMeshProUGUI>().text);
            App.Tap(App.Child(modal, "ScaleAnchor/Modal UI/CloseTab"));

            TryOnTheHair(server);
            App.Tap(App.Find("Buy Now").gameObject);
            // With two items and too few tickets (15 against 50), the outfit variant of the info
            // modal opens.
            modal = App.Find("PurchaseOutfitInfoModal(Clone)");
            Assert.Equal(new[] { "Red Shirt", "Cool Hair" }, App.Child(modal, "ScaleAnchor/Modal UI/MultiItemGroup/Content").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal("50", App.Child(modal, "ScaleAnchor/Modal UI/GroupPriceTotal/ItemTicket/ItemPrice").GetComponent<TextMeshProUGUI>().text);
            App.Tap(App.Child(modal, "ScaleAnchor/Modal UI/CloseTab"));
            // Unity's overloaded equality reports a destroyed Transform as null, so this waits for
            // the modal to be torn down.
            App.Run(() => modal == null, "the outfit's modal closed");
            App.Tap(App.Child(App.Find("_shoppingCenterGameObject"), "Content/ButtonWithParameters/BackButton"));
            // The store's back button leads to the BoysClothing landing scene.
            App.RunTo("BoysClothing");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/shopping_buy");
        }

        /// <summary>Items tried on in two categories are bought together: the outfit modal lists both with their total, and shopping_buy gets both skus.</summary>
        [Fact]
        public void AnOutfitFromTwoCategoriesIsBoughtTogether()
        {
            ServerStandIn server = TryOnTheRedShirt();
            server.SetAnswer("api/shopping_buy", "{ \"success\": true, \"payload\": {} }");
            TryOnTheHair(server);

            App.Tap(App.Find("Buy Now").gameObject);
            // With 100 tickets covering 50, the purchase modal opens instead of the info modal.
            Transform modal = App.Find("PurchaseOutfitModal(Clone)");
            Assert.Equal(new[] { "Red Shirt", "Cool Hair" }, App.Child(modal, "ScaleAnchor/Modal UI/MultiItemGroup/Content").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal("50", App.Child(modal, "ScaleAnchor/Modal UI/GroupPriceTotal/ItemTicket/ItemPrice").GetComponent<TextMeshProUGUI>().text);
            App.Tap(App.Child(modal, "ScaleAnchor/Modal UI/Right Button"));

            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "PurchaseOutfitCompleteModal(Clone)"), "the outfit purchase-complete modal");
            // Both skus go in one buy request, in the order they were tried on.
            Assert.Equal("[[700,800]]", server.Requests.Last(r => r.Path == "api/shopping_buy").Form["arguments"].Replace(" ", "").Replace("\"", ""));
            // 100 minus 50 leaves 50.
            Assert.Equal("50", App.Find<TextMeshProUGUI>("My tickets text").text);
        }

        [Fact]
        public void AnOwnedItemsTicketShowsTheItemOwnedModalWhichGoesToMyAvatar()
        {
            ServerStandIn server = OpenClothing(100, owned: true);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Red Shirt"), "the tops");
            // On an owned item's card, the corner ticket button opens the already-owned modal
            // instead of adding the item to the cart.
            App.Tap(App.Child(App.Find("Red Shirt"), "CornerButton"));
            Transform modal = App.Find("AlreadyOwnedModal(Clone)");
            Assert.Equal("Red Shirt", App.Child(modal, "ScaleAnchor/Modal UI/Top/ItemGroup/ItemName").GetComponent<TextMeshProUGUI>().text);
            NavigationEventRequestedSC sent = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            App.Tap(App.Child(modal, "ScaleAnchor/Modal UI/Buttons/Right Button"));
            Assert.Equal("MyAvatar", sent?.m_scene);
            // Following the owned modal to MyAvatar never sends a buy request.
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/shopping_buy");
        }

        /// <summary>A clothing landing page, opened from the shopping plaza, flattens the user's avatar (shopping_get_avatar_items over the store's defaults); the plaza shows the store the user's features choose (a boy: the boys' store, whose button opens the store); the toggle to the other store shows only for a user with both features.</summary>
        [Theory]
        [InlineData("BoysClothing", "STORE_BOYS_CLOTHING", "Shop", "BoysClothingShop")]
        [InlineData("GirlsClothing", "STORE_GIRLS_CLOTHING", null, null)]
        public void TheLandingPageShowsTheFlattenedAvatarAndItsButtonsNavigate(string scene, string store, string button, string next)
        {
            // The user's saved avatar has skin and the red shirt (700) but no pants, so the pants
            // come from the store's defaults. The login is rewritten as a boy only for the boys'
            // case.
            ServerStandIn server = OpenClothing(100, "ShoppingPlaza", "{ \"skin\": " + Item("skin", 1, "/av/skin.png") + ", \"shirt\": " + Item("shirt", 700, "/av/red.png") + " }", store, boy: scene == "BoysClothing");
            // The plaza's button for this store.
            Stores.Through(scene, scene);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Avatar_Platform"), "the landing page");
            Image avatar = App.Find<Image>("Avatar_Platform");
            App.Run(() => avatar.sprite != null, "the avatar");
            // Exact comparison: store_get is asked for the platform and this one store.
            Assert.Equal("[\"android\",[\"" + store + "\"]]", server.Requests.First(r => r.Path == "api/store_get").Form["arguments"]);
            Assert.Equal("AVATAR", avatar.sprite.texture.name);
            // Pixel [0] is red: the user's shirt is drawn over the default green pants.
            Assert.Equal(new Color32(255, 0, 0, 255), avatar.sprite.texture.GetPixels32()[0]);

            // Neither case gives the user both features, so the toggle stays hidden.
            Assert.False(avatar.transform.parent.Find("FromPSD/Buttons/GlowButtonWithParameters/toggleglow").gameObject.activeSelf);
            // The girls' case has no button to follow, so the test ends here.
            if (button == null) return;
            Stores.Through(button, next);
        }

        /// <summary>A layer whose picture is missing on the CDN is left out: the landing page still shows the avatar.</summary>
        [Fact]
        public void TheLandingPageShowsTheAvatarWithoutALayerWhosePictureIsMissing()
        {
            // No answer is set for /av/none.png, so the shirt's picture cannot be fetched.
            OpenClothing(100, "ShoppingPlaza", "{ \"skin\": " + Item("skin", 1, "/av/skin.png") + ", \"shirt\": " + Item("shirt", 700, "/av/none.png") + " }");
            Stores.Through("BoysClothing", "BoysClothing");
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Avatar_Platform"), "the landing page");
            Image avatar = App.Find<Image>("Avatar_Platform");
            App.Run(() => avatar.sprite != null, "the avatar");
            // No shirt over the store's default pants.
            Assert.Equal(new Color32(0, 255, 0, 255), avatar.sprite.texture.GetPixels32()[0]);
        }
    }
}
