using System;
using System.Linq;
using CYDAVIK.DalneTia.MyRoom;
using CYDAVIK.DalneTia.MyRoom.UI;
using CYDAVIK.DalneTia.UserData;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>My room from the furniture shop's landing page: the rooms' info, the bedroom with its bed and the avatar, moving them,
    /// the location selector and buying the kitchen with tickets.</summary>
    public class MyRoomTests : IDisposable
    {
        public MyRoomTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Logs in with <paramref name="tickets"/> tickets, opens my room from the homepage by the art's buttons (Map, Shopping Plaza,
        /// Furniture, Bedroom; the stand-in's room: the bedroom with the bed, the kitchen for 500 tickets, each room's art a bundle) and
        /// waits for the bedroom with its avatar.</summary>
        static ServerStandIn EnterMyRoom(int tickets = 0)
        {
            ServerStandIn server = Store.Stores.Open("MyRoom", tickets);
            App.Run(() => LocationSelector.Instance != null && LocationSelector.Instance.LocationCurrentGet()?.roomAvatar != null, "the bedroom with the avatar");
            // The selector's and the purchase's sounds in (a tap before they have loaded logs an empty path, as the code has it).
            App.Run(() => new[] { "my_room_sfx_location_grow", "my_room_location_navigate", "my_room_vo_do_you_want_to_buy_this", "my_room_sfx_yes",
                "my_room_sfx_room_purchase", "my_room_vo_earn_tickets" }
                .All(s => Audio.GetConfig(s) != null), "the page's sounds");
            EngineLoop.RunFrames(30);
            return server;
        }

        /// <summary>A finger's drag of a room object from where it stands to <paramref name="to"/>.</summary>
        static void Drag(Component thing, Vector2 to) => App.Drag(thing.gameObject, App.ScreenPoint(thing.gameObject), to);

        static CYDAVIK.UnityAudio.V1.UnityAudioPlayerController Audio => CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance;

        static bool Playing(string sound) => Audio.IsSoundPlayingDownloadingOrDelaying(sound);

        /// <summary>The selector's down arrow opens it (its grow sound) and turns to the kitchen (its navigate sound), its middle slot
        /// selects it; returns the kitchen.</summary>
        static Location ScrollToTheKitchen()
        {
            Transform selector = LocationSelector.Instance.transform;
            App.Tap(App.Child(selector, "VerticalBars/Go UP"));
            Assert.True(Playing("my_room_sfx_location_grow"));
            bool navigating = false;
            App.Run(() => (navigating |= Playing("my_room_location_navigate")) && LocationSelector.Instance.LocationCurrentGet().name == "Location - Kitchen"
                && InputManager.Instance.CanButtonBeClicked(), "the kitchen in the middle");
            App.Tap(App.Child(selector, "Locations/Location_0"));
            App.Run(() => !LocationSelector.Instance.IsOpen(), "the selector closed");
            return LocationSelector.Instance.LocationCurrentGet();
        }

        /// <summary>The bedroom opens my room, which greets with its welcome.</summary>
        [Fact]
        public void TheFurnitureShopsBedroomOpensMyRoomWithTheRoomsInfo()
        {
            ServerStandIn server = Store.Stores.Open("MyRoom", 0);
            App.Run(() => server.Requests.Any(r => r.Path == "api/my_room_get_info"), "the room's info");
            Assert.Equal("[\"android\"]", server.Requests.First(r => r.Path == "api/my_room_get_info").Form["arguments"]);
            App.Run(() => MyRoomManager.Instance != null && MyRoomManager.Instance.model != null, "the room's model");
            // The acquired bedroom is the active room; the kitchen waits to be bought with tickets.
            var model = MyRoomManager.Instance.model;
            Assert.Equal(1, model.roomIdActive);
            var rooms = Enumerable.Range(0, model.LocationCount()).Select(model.LocationGetFromIndex).ToList();
            Assert.True(rooms.Single(r => r.name == "Bedroom").acquired);
            Assert.False(rooms.Single(r => r.name == "Kitchen").acquired);
            Assert.Equal(500, rooms.Single(r => r.name == "Kitchen").tickets);
            App.Run(() => Playing("my_rooom_vo_welcome"), "the welcome");
        }

        /// <summary>A room's bundle that does not load (the kitchen's art, not a bundle) holds up no other: my room still opens on the
        /// bedroom with its avatar.</summary>
        [Fact]
        public void ARoomBundleThatFailsStillOpensMyRoom()
        {
            ServerStandIn server = Store.Stores.Open("MyRoom", 0, answers: s => s.SetAnswer("rooms/kitchen", new byte[] { 1, 2, 3 }));
            App.Run(() => LocationSelector.Instance != null && LocationSelector.Instance.LocationCurrentGet()?.roomAvatar != null, "the bedroom with the avatar");
            Assert.Contains(server.Requests, r => r.Path == "rooms/kitchen");
        }

        static RoomItem Bed => UnityEngine.Object.FindObjectsOfType<RoomItem>().Single(i => i.itemId == 9001);

        /// <summary>The item's place that <paramref name="finger"/> makes the room save.</summary>
        static string Saved(ServerStandIn server, Action finger)
        {
            int before = server.Requests.Count(r => r.Path == "api/my_room_save_item_state");
            finger();
            App.Run(() => server.Requests.Count(r => r.Path == "api/my_room_save_item_state") > before, "the item's place saved");
            return server.Requests.Last(r => r.Path == "api/my_room_save_item_state").Form["arguments"];
        }

        /// <summary>The bed follows the finger and stays where it is dropped (the room's layers a pixel to a unit from (62, 709), the
        /// screen's top left), its place saved in the room's units.</summary>
        [Fact]
        public void MovingTheBedAndTheAvatarSavesTheirPlaces()
        {
            ServerStandIn server = EnterMyRoom();
            Assert.Equal("[{\"member_item_id\":9001,\"room_id\":1,\"x_coordinate\":238,\"y_coordinate\":509,\"z_coordinate\":1}]",
                Saved(server, () => Drag(Bed, new Vector2(300, 200))));
            Assert.Equal(new Vector2(300, 200), App.ScreenPoint(Bed.gameObject));
            Drag(LocationSelector.Instance.LocationCurrentGet().roomAvatar, new Vector2(400, 200));
            App.Run(() => server.Requests.Any(r => r.Path == "api/my_room_save_avatar_state"), "the avatar's place saved");
            Assert.StartsWith("[1, {\"x_coordinate\":", server.Requests.Last(r => r.Path == "api/my_room_save_avatar_state").Form["arguments"]);
        }

        /// <summary>The drawer's handle opens the drawer and closes it, each with its sound; the clip's end event gives the room back its
        /// taps, so the handle opens it again and the selector's Go UP then opens the selector.</summary>
        [Fact]
        public void TheDrawersHandleOpensAndClosesTheDrawer()
        {
            EnterMyRoom();
            var errors = App.Logged();
            GameObject handle = App.Child(Drawer.Instance.transform, "Handle");
            foreach (bool open in new[] { true, false, true })
            {
                App.Tap(handle);
                Assert.Equal(open, Drawer.Instance.GetIsOpen());
                Assert.True(Playing(open ? "my_room_sfx_drawer_open" : "my_room_sfx_drawer_close"));
                App.Run(() => InputManager.Instance.CanButtonBeClicked(), "the drawer's clip at its end");
            }
            App.Tap(App.Child(LocationSelector.Instance.transform, "VerticalBars/Go UP"));
            Assert.True(Playing("my_room_sfx_location_grow"));
            Assert.Empty(errors);
        }

        /// <summary>The bed dropped on the open drawer goes into it; the Furniture tab says its name and lists the bed, whose cell dragged
        /// sideways hands the finger to the bed, placed again where it is dropped.</summary>
        [Fact]
        public void TheOpenDrawerTakesTheBedAndGivesItBackToTheRoom()
        {
            ServerStandIn server = EnterMyRoom();
            App.Run(() => Audio.GetConfig("my_room_vo_furniture") != null, "the tabs' sounds");
            var errors = App.Logged();
            App.Tap(App.Child(Drawer.Instance.transform, "Handle"));
            App.Run(() => InputManager.Instance.CanButtonBeClicked(), "the drawer open");
            Assert.Equal("[{\"member_item_id\":9001,\"room_id\":0,\"x_coordinate\":0,\"y_coordinate\":0,\"z_coordinate\":0}]",
                Saved(server, () => Drag(Bed, new Vector2(700, 300))));
            Assert.True(Playing("my_room_sfx_item_removal"));
            App.Tap(App.Child(Drawer.Instance.transform, "RightPanel/Furniture"));
            Assert.True(Playing("my_room_vo_furniture"));
            Assert.Equal(new[] { "Beds", "Item - Bed" }, Cells());
            TapSubcategory("Beds");
            Assert.Equal(new[] { "Beds" }, Cells());
            App.Tap(App.Child(Drawer.Instance.transform, "RightPanel/Toys"));
            TapSubcategory("Dolls");
            Assert.True(Playing("my_room_vo_dolls"));
            Assert.Equal("You do not have any items in this category.", string.Join(" ", UnityEngine.Object.FindObjectOfType<DrawerItemEmpty>()
                .GetComponentInChildren<TMPro.TextMeshProUGUI>().text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
            App.Tap(App.Child(Drawer.Instance.transform, "RightPanel/Furniture"));
            TapSubcategory("Beds");
            Assert.Equal(new[] { "Beds", "Item - Bed" }, Cells());
            GameObject cell = UnityEngine.Object.FindObjectsOfType<DrawerItem>().Single(i => i.memberItemId == 9001).gameObject;
            Assert.Equal("[{\"member_item_id\":9001,\"room_id\":1,\"x_coordinate\":136,\"y_coordinate\":405,\"z_coordinate\":0}]",
                Saved(server, () => App.Drag(cell, App.ScreenPoint(cell), new Vector2(200, 300))));
            Assert.True(Playing("my_room_sfx_item_placement"));
            Assert.True(Bed.gameObject.activeInHierarchy);
            Assert.Empty(errors);
        }

        /// <summary>The open drawer's list: the names of the cells it shows (a closed subcategory's items take no room), top down.</summary>
        static string[] Cells() => App.Child(Drawer.Instance.transform, "Inventory/Container").transform.Cast<Transform>()
            .Where(c => c.gameObject.activeSelf && ((RectTransform)c).rect.height > 0).Select(c => c.name).ToArray();

        /// <summary>A tap on a subcategory's shelf in the drawer's list opens or closes it (the list counts a finger down for a moment).</summary>
        static void TapSubcategory(string name) => App.Tap(App.Child(Drawer.Instance.transform, "Inventory/Container/" + name + "/MyRoomEmptyDrawer/ShelfImage"), 1);

        /// <summary>The kitchen's purchase: the confirmation speaks (its voice among the page's sounds), Yes buys it with its purchase sound.</summary>
        [Fact]
        public void TheKitchenIsBoughtWithTicketsAndBecomesTheLastLocation()
        {
            ServerStandIn server = EnterMyRoom(600);
            Location kitchen = ScrollToTheKitchen();
            // Choosing a room not yet bought saves no last location.
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/my_room_save_last_location");
            var errors = App.Logged();
            App.Tap(kitchen.GetComponentInChildren<ButtonBuyNow>().gameObject);
            App.Run(() => UnityEngine.Object.FindObjectOfType<SpendTicketsModal>() != null, "the purchase's confirmation");
            Assert.True(Playing("my_room_vo_do_you_want_to_buy_this"));
            App.Tap(App.Child(UnityEngine.Object.FindObjectOfType<SpendTicketsModal>().transform, "m_acceptButton"));
            bool purchaseSound = false;
            App.Run(() => (purchaseSound |= Playing("my_room_sfx_room_purchase")) && server.Requests.Any(r => r.Path == "api/my_room_save_last_location"), "the purchase's sound");
            Assert.Equal("[\"android\",\"2\"]", server.Requests.Last(r => r.Path == "api/my_room_buy_room").Form["arguments"]);
            Assert.Equal("[\"2\"]", server.Requests.Last(r => r.Path == "api/my_room_save_last_location").Form["arguments"]);
            Assert.True(MyRoomManager.Instance.model.LocationGet(2).acquired);
            Assert.Equal(100, (int)UserDataManager.instance.GetCurrentUser().m_points);
            Assert.Empty(errors);
        }

        /// <summary>Short of tickets, the modal tells how many more it takes and says so (the ticket voice: the room info's base and the
        /// count); its accept leads to earning tickets, not to the purchase.</summary>
        [Fact]
        public void AKitchenDearerThanTheTicketsIsNotBought()
        {
            ServerStandIn server = EnterMyRoom();
            var errors = App.Logged();
            App.Tap(ScrollToTheKitchen().GetComponentInChildren<ButtonBuyNow>().gameObject);
            App.Run(() => UnityEngine.Object.FindObjectOfType<SpendTicketsModal>() != null, "the tickets-short modal");
            var modal = UnityEngine.Object.FindObjectOfType<SpendTicketsModal>();
            Assert.Contains(modal.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text.Contains("You need <color=red>500</color> more tickets"));
            App.Run(() => server.Requests.Any(r => r.Path == "vo/my_room/tickets_500.mp3"), "the ticket voice");
            App.Tap(App.Child(modal.transform, "m_acceptButton"));
            App.RunTo("LearningPath");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/my_room_buy_room");
            Assert.Empty(errors);
        }
    }
}
