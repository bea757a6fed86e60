using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.MyRoom;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>My room from the furniture shop's landing page: the rooms' info and the model built from it (the room's drawer, items and
    /// location selector are prefab art that holds the app's own components, not built here).</summary>
    public class MyRoomTests : IDisposable
    {
        public MyRoomTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void TheFurnitureShopsBedroomOpensMyRoomWithTheRoomsInfo()
        {
            ServerStandIn server = App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("FurnitureShopLanding"));
            App.Run(() => UnityEngine.Object.FindObjectOfType<FurnitureShopLandingPage>()?.transform.Find("Buttons/GlowButtonWithParameters/Bedroom").GetComponent<PointerEventHandler>() != null, "the furniture shop");
            EngineLoop.RunFrames(3);
            UnityEngine.Object.FindObjectOfType<FurnitureShopLandingPage>().transform.Find("Buttons/GlowButtonWithParameters/Bedroom").GetComponent<PointerEventHandler>().OnTapAction();
            App.RunTo("MyRoom");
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
        }
    }
}
