using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Shopping.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CYDAVIK.Tests.Store
{
    /// <summary>
    /// A store as the app opens it: the store scene's UI under the shopping-centre object, the item-row and modal prefabs
    /// (art, with the children the views find by path and the cell references a row holds), and the server's answers.
    /// </summary>
    public static class StoreArt
    {
        static string s_scene;

        /// <summary>The store_get answer for <paramref name="store"/>: two categories, "Fish" (the default) and "Plants".</summary>
        public static string StoreGet(string store) =>
            "{ \"success\": true, \"payload\": { \"" + store + "\": { \"need_more_tickets\": \"vo/need_{0}.mp3\", \"purchase_complete\": \"vo/done_{0}.mp3\", \"categories\": [" +
            "{ \"label\": \"Fish\", \"type\": \"fish\", \"image\": { \"sdpi\": \"fish.png\", \"hdpi\": \"fish.png\" }, \"audio\": \"fish\", \"analytics\": \"fish\", \"api_argument\": \"fish\", \"navigation\": [\"fish\"] }," +
            "{ \"label\": \"Plants\", \"type\": \"plants\", \"image\": { \"sdpi\": \"plants.png\", \"hdpi\": \"plants.png\" }, \"audio\": \"plants\", \"analytics\": \"plants\", \"api_argument\": \"plants\", \"navigation\": [\"plants\"] } ] } } }";

        /// <summary>Items "name:tickets[:owned|:xN]": one sku each (sku 100 + index), or N skus (sku 100·k + index).</summary>
        public static string Items(params string[] items) =>
            "{ \"success\": true, \"payload\": { \"store_items\": [" + string.Join(",", items.Select((s, i) =>
            {
                string[] p = s.Split(':');
                int skus = p.Length > 2 && p[2].StartsWith("x") ? int.Parse(p[2].Substring(1)) : 1;
                return "{ \"item_id\": " + (i + 1) + ", \"name\": \"" + p[0] + "\", \"tickets\": \"" + p[1] + "\", \"is_new\": false, \"item_properties\": [], \"skus\": { " +
                    string.Join(",", Enumerable.Range(0, skus).Select(k => "\"" + (100 * (k + 1) + i) + "\": { \"is_owned\": " + (p.Length > 2 && p[2] == "owned" ? "true" : "false") +
                    ", \"swatch_image_path\": \"s.png\", \"store_image_path\": \"i.png\", \"image\": { \"path\": \"i.png\", \"x_offset\": 0, \"y_offset\": 0 }, \"audio_path\": \"a.mp3\" }")) + " } }";
            })) + "] } }";

        /// <summary>Boots, logs in with <paramref name="points"/> tickets and goes to <paramref name="scene"/> by the navigation the app uses.</summary>
        public static ServerStandIn Open(string scene, int points, string storeGet, string items, Action<ServerStandIn> answers = null, System.Collections.Generic.Dictionary<string, string> parameters = null)
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/member_login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")).Replace("\"points\": 0", "\"points\": " + points));
            answers?.Invoke(server);
            server.SetAnswer("api/store_get", storeGet);
            server.SetAnswer("api/shopping_get_category_items", items);
            s_scene = scene;
            SceneManager.sceneLoaded -= BuildStore;
            SceneManager.sceneLoaded += BuildStore;
            RegisterPrefabs();
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            Transmitter.instance.Send(new NavigationEventRequestedSC(scene, parameters, false));
            App.RunTo(scene);
            return server;
        }

        public static void Close() { SceneManager.sceneLoaded -= BuildStore; }

        /// <summary>A tap on a pointer-driven control (press and release at once).</summary>
        public static void Tap(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current);
            foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }

        static GameObject Ui(Transform parent, string path, params Type[] components)
        {
            GameObject go = path.Length == 0 ? parent.gameObject : App.Child(parent, path);
            foreach (Type t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
            return go;
        }

        /// <summary>The store UI the scene file holds under the shopping-centre object.</summary>
        static void BuildStore(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != s_scene) return;
            var context = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name.EndsWith("StoreContext"));
            if (context == null) return;
            FieldInfo field = null;
            for (Type t = context.GetType(); field == null && t != null; t = t.BaseType)
                field = t.GetField("_shoppingCenterGameObject", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            Transform centre = ((GameObject)field.GetValue(context)).transform;
            Ui(centre, "Content/ButtonWithParameters/BackButton", typeof(Button));
            Ui(centre, "Content/Shop UI Content/Overhead UI/My tickets text", typeof(TextMeshProUGUI));
            Ui(centre, "Content/Items Shop Scroll", typeof(ScrollRect));
            var items = Ui(centre, "Content/Shop Items Content/Items Shop Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
            ((RectTransform)items.transform).sizeDelta = new Vector2(700, 600);
            items.content = (RectTransform)App.Child(items.transform, "Container").transform;
            items.verticalScrollbar = Ui(items.transform, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
            Transform basket = App.Child(centre, "Content/Shop Basket Content").transform;
            if (context is BoysClothingStoreContext) ClothingBasket(basket);
            var categories = Ui(centre, "Content/Shop Category Content/Item Categories", typeof(ScrollRect)).GetComponent<ScrollRect>();
            categories.content = (RectTransform)App.Child(categories.transform, "Item Scroll Area").transform;
            Transform category = App.Child(categories.content, "Category - Base").transform;
            foreach (string state in new[] { "Category Normal", "Category Press" })
            {
                Ui(category, state, typeof(Button));
                Ui(category, state + "/Category Image", typeof(Image));
                Ui(category, state + "/Category text", typeof(TextMeshProUGUI));
            }
        }

        /// <summary>An Animation holding the named clips (the art's animations), so the code can play them.</summary>
        static void Clips(GameObject go, params string[] names)
        {
            var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
            foreach (string n in names)
            {
                // "Clip>Method": the clip calls the method (an animation event) as it plays.
                var clip = new AnimationClip { name = n.Split('>')[0] };
                if (n.Contains('>')) clip.AddEvent(new AnimationEvent { functionName = n.Split('>')[1] });
                anim.AddClip(clip, clip.name);
            }
        }

        /// <summary>The clothing cart: the avatar viewer with its layers, Buy Now and Refresh, and a price ticket per category.</summary>
        static void ClothingBasket(Transform basket)
        {
            Ui(basket, "Avatar Viewer/Avatar BG/Avatar/Layers", None);
            Ui(basket, "Avatar Viewer/Avatar BG", Img);
            Ui(basket, "Avatar Viewer/Avatar BG/Avatar", Img);
            Ui(basket, "Avatar Viewer/Refresh", typeof(Image), typeof(Button));
            GameObject buy = Ui(basket, "Avatar Viewer/Buy Now", typeof(Image), typeof(Button));
            buy.SetActive(false);
            Clips(buy, "BuyNowOpen", "BuyNowJiggle", "BuyNowCloseSimple");
            buy.AddComponent<CartAnimationController>();
            Transform prices = App.Child(basket, "Avatar Viewer/Avatar BG/Avatar/ItemPrices").transform;
            foreach (string t in new[] { "TotalPrice", "Hair", "Glasses", "Skintones", "Tops", "Jacket", "Bottoms", "Leggings", "Socks", "Shoes" })
            {
                GameObject ticket = App.Child(prices, t);
                Clips(ticket, "TicketOpen", "TicketSwitch>PriceSwitch", "TotalTicketOpen", "TotalTicketSwitch>PriceSwitch");
                Clips(Ui(ticket.transform, "Base/ItemPrice", Txt).transform.parent.gameObject, "TicketOpen");
                ticket.transform.Find("Base").gameObject.SetActive(false);
                if (t == "TotalPrice") ticket.AddComponent<CartTotal>(); else ticket.AddComponent<CartTicket>();
            }
        }

        static void Prefab(string path, Func<GameObject> make) => Resources.RegisterPrefab(path, make);

        /// <summary>A prefab root holding UI children "path:Component,Component" (components by type).</summary>
        static GameObject Tree(string name, params (string path, Type[] comps)[] children)
        {
            var root = new GameObject(name, typeof(RectTransform));
            foreach (var (path, comps) in children) Ui(root.transform, path, comps);
            return root;
        }

        static readonly Type[] Img = { typeof(Image) }, Txt = { typeof(TextMeshProUGUI) }, TmpButton = { typeof(Image), typeof(TextMeshProButton) }, None = new Type[0];

        static void RegisterPrefabs()
        {
            foreach (string row in new[] { "Aquarium", "Furniture", "Pet", "Toys", "Hamster" })
                Prefab("!PrefabsForBuildOnly/" + row + " Shopping Item Row", () => Row(3, typeof(GenericItemCellView)));
            Prefab("!PrefabsForBuildOnly/Shopping/Boys Shopping Item Row", () => Row(3, typeof(ClothingItemCellView)));
            Prefab("!PrefabsForBuildOnly/Shopping/SwatchCell", () => Tree("SwatchCell", ("Swatch", Img), ("Selected", Img), ("Unselected", Img)));
            // The single-item confirmation with its swatches, and the item display it holds.
            Prefab("!PrefabsForBuildOnly/PurchaseItemwSwatchesModal", () => Tree("PurchaseItemwSwatchesModal", ("BG_Overlay", Img),
                ("ScaleAnchor/Modal UI", new[] { typeof(CanvasGroup) }), ("ScaleAnchor/Modal UI/TopSection/CloseTab", new[] { typeof(Image), typeof(Button) }),
                ("ScaleAnchor/Modal UI/GroupPriceTotal/Right Button", TmpButton), ("ScaleAnchor/Modal UI/GroupPriceTotal/Left Button", TmpButton),
                ("ScaleAnchor/Modal UI/GroupPriceTotal/Right Button/Text", Txt), ("ScaleAnchor/Modal UI/GroupPriceTotal/Left Button/Text", Txt),
                ("ScaleAnchor/Modal UI/TopSection/ModalMessage", Txt), ("ScaleAnchor/Modal UI/TopSection/AlreadyOwnMessage", Txt), ("ScaleAnchor/Modal UI/TopSection/ModalTitle", Txt),
                ("ScaleAnchor/Modal UI/ItemGroup", None),
                ("ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/MyTicketsCount", Txt), ("ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/ItemForPurchase", Txt),
                ("ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/ItemForPurchaseCount", Txt), ("ScaleAnchor/Modal UI/GroupPriceTotal/ConfirmMath/TicketsLeftCount", Txt)));
            // The one-item info modal (insufficient tickets, purchase complete), the outfit (several items) modals, and their item rows.
            Prefab("!PrefabsForBuildOnly/PurchaseInfoModal", () => Modal("PurchaseInfoModal"));
            Prefab("!PrefabsForBuildOnly/PurchaseOutfitModal", () => Modal("PurchaseOutfitModal", "ConfirmMath/MyTicketsCount", "ConfirmMath/ItemForPurchase",
                "ConfirmMath/ItemForPurchaseCount", "ConfirmMath/TicketsLeftCount", "GroupPriceTotal/ItemTicket/ItemPrice"));
            Prefab("!PrefabsForBuildOnly/PurchaseOutfitCompleteModal", () => Modal("PurchaseOutfitCompleteModal", "GroupPriceTotal/TotalPrice", "GroupPriceTotal/ItemTicket/ItemPrice"));
            foreach (string line in new[] { "ItemLine", "ItemLineComplete" })
                Prefab("!PrefabsForBuildOnly/" + line, () => Tree(line, ("", Img), ("ItemImage", Img), ("ItemName", Txt), ("ItemTicket/ItemPrice", Txt),
                    ("Trash", new[] { typeof(Image), typeof(Button) }), ("ItemOwned", None)));
            Prefab("!PrefabsForBuildOnly/ItemForSale", () => Tree("ItemForSale", ("ItemImage", Img), ("ItemName", Txt), ("ItemName/PurchaseComplete", Img),
                ("ItemName/ItemTicket", Img), ("ItemName/ItemTicket/ItemPrice", Txt)));
            Prefab("!PrefabsForBuildOnly/AlreadyOwnedModal", () => Tree("AlreadyOwnedModal", ("BG_Overlay", Img), ("ScaleAnchor/Modal UI", new[] { typeof(CanvasGroup) }),
                ("ScaleAnchor/Modal UI/Buttons/Right Button", TmpButton), ("ScaleAnchor/Modal UI/Buttons/Left Button", TmpButton), ("ScaleAnchor/Modal UI/Buttons/Right Button/Text", Txt),
                ("ScaleAnchor/Modal UI/Buttons/Left Button/Text", Txt), ("ScaleAnchor/Modal UI/Header/CloseTab", new[] { typeof(Image), typeof(Button) }), ("ScaleAnchor/Modal UI/Header/ModalTitle", Txt),
                ("ScaleAnchor/Modal UI/Top/ItemGroup/ItemImage", Img), ("ScaleAnchor/Modal UI/Top/ItemGroup/ItemName", Txt), ("ScaleAnchor/Modal UI/Top/ModalMessage", Txt),
                ("ScaleAnchor/Modal UI/ModalQuestion", Txt)));
            Prefab("!PrefabsForBuildOnly/ItemDisplayWSwatches", () =>
            {
                GameObject d = Tree("ItemDisplayWSwatches", ("ItemInfo/ItemImage", Img), ("ItemInfo/ItemName", Txt), ("ItemInfo/ItemName/ItemTicket/ItemPrice", Txt), ("SwatchBox/Viewport", None));
                var scroll = d.transform.Find("SwatchBox").gameObject.AddComponent<ScrollRect>();
                scroll.viewport = (RectTransform)d.transform.Find("SwatchBox/Viewport");
                scroll.content = (RectTransform)App.Child(d.transform, "SwatchBox/content").transform;
                return d;
            });
        }

        /// <summary>A modal: its overlay, window (canvas group), title, message, close tab, two text buttons, item area and item list, and <paramref name="texts"/> under the window.</summary>
        static GameObject Modal(string name, params string[] texts)
        {
            GameObject m = Tree(name, ("BG_Overlay", Img), ("ScaleAnchor/Modal UI", new[] { typeof(CanvasGroup) }),
                ("ScaleAnchor/Modal UI/CloseTab", new[] { typeof(Image), typeof(Button) }), ("ScaleAnchor/Modal UI/ModalTitle", Txt), ("ScaleAnchor/Modal UI/ModalMessage", Txt),
                ("ScaleAnchor/Modal UI/Right Button", TmpButton), ("ScaleAnchor/Modal UI/Left Button", TmpButton),
                ("ScaleAnchor/Modal UI/Right Button/Text", Txt), ("ScaleAnchor/Modal UI/Left Button/Text", Txt), ("ScaleAnchor/Modal UI/ItemGroup", None));
            foreach (string t in texts) Ui(m.transform, "ScaleAnchor/Modal UI/" + t, Txt);
            var list = Ui(m.transform, "ScaleAnchor/Modal UI/MultiItemGroup", typeof(ScrollRect)).GetComponent<ScrollRect>();
            list.content = (RectTransform)App.Child(list.transform, "Content").transform;
            return m;
        }

        /// <summary>An item row: <paramref name="cells"/> item cards, each with the children GenericItemCellView and its swatch selector find.</summary>
        static GameObject Row(int cells, Type cellType)
        {
            var row = new GameObject("Row", typeof(RectTransform));
            var view = row.AddComponent<GenericRowCellView>();
            view.cellIdentifier = "Row";
            view.itemCells = Enumerable.Range(0, cells).Select(i =>
            {
                GameObject cell = App.Child(row.transform, "Item " + i);
                foreach (var (path, comps) in new[] { ("Item Image", new[] { typeof(Image), typeof(Button) }), ("New image", Img), ("Swatches/DefaultSwatch/Item Name", Txt),
                    ("CornerButton", new[] { typeof(Image), typeof(Button) }), ("CornerButton/Ticket Image", Img), ("CornerButton/Ticket Image/TicketPrice", Txt),
                    ("BGs/Default", Img), ("LoadingShadow", Img), ("Swatches/DefaultSwatch/Color Wheel", new[] { typeof(Image), typeof(Button) }),
                    ("Swatches/DefaultSwatch/Highlight", Img), ("CornerButton/Owned Image", Img), ("CornerButton/Selected Image", Img), ("Starburst", Img), ("BGs/Selected", Img), ("Swatches/SelectedSwatch/Swatchscroller", new[] { typeof(ScrollRect) }) })
                    Ui(cell.transform, path, comps);
                cell.transform.Find("Swatches/SelectedSwatch/Swatchscroller").GetComponent<ScrollRect>().content = (RectTransform)App.Child(cell.transform, "Swatches/SelectedSwatch/Swatchscroller/Content").transform;
                return (GenericItemCellView)cell.AddComponent(cellType);
            }).ToArray();
            return row;
        }
    }
}
