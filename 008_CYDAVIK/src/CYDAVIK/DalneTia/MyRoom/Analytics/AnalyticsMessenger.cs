/*
 * Builds analytics events for the room screen and hands each one to
 * AnalyticsReceiver.instance.LogEvent, keeping no state between calls. Click events are
 * CustomAnalyticsEvent objects made from a small key-value dictionary and an event url, and view
 * events are ViewAnalyticsEvent objects. Clicks that only carry a "linkName" go through
 * SendMyRoomEventClick to the "linkClick" url. Item, background and location actions send ids
 * under their own "myRoom:" urls. Where a "sku" is sent, it is the room or location id with the
 * text "00" appended.
 */
using CYDAVIK.Analytics.V1;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Analytics
{
    public class AnalyticsMessenger
    {
        private const string MY_ROOM_AREA = "native my room";

        /// <summary>
        /// Every click helper ends here. The dictionary and url go into one CustomAnalyticsEvent,
        /// and forceSend is passed by name, so the flag only changes when a caller passes it.
        /// </summary>
        private static void SendClick(Dictionary<string, string> kvp, string url, bool forceSend = false)
        {
            CustomAnalyticsEvent analyticsEvent = new CustomAnalyticsEvent(url, kvp, forceSend: forceSend);
            AnalyticsReceiver.instance.LogEvent(analyticsEvent);
        }

        /// <summary>
        /// The area argument is always MY_ROOM_AREA in this class, because SendConfirmationView is
        /// its only caller.
        /// </summary>
        private static void SendView(string url, string area, string pageDetail)
        {
            ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent(url, area, pageDetail, true);
            AnalyticsReceiver.instance.LogEvent(analyticsEvent);
        }

        /// <summary>
        /// The category text is appended as it is, so "hats" gives the link name "my room:drawer
        /// category:hats".
        /// </summary>
        public static void SendCategoryClick(string categoryType)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:drawer category:" + categoryType }
            };
            SendMyRoomEventClick(kvps);
        }

        public static void SendShoppingClick()
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:drawer link=go shopping" }
            };
            SendMyRoomEventClick(kvps);
        }

        public static void SendEarnMoreTicketsClick()
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:need tickets pop:earn tickets" }
            };
            // This is the only event in the class that is sent with forceSend set to true.
            SendMyRoomEventClick(kvps, true);
        }

        public static void SendItemRemoveFromRoom(long memberItemId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "memberItemId", memberItemId.ToString() },
            };
            // Only the item id is sent here. Adding an item to a room also sends the room id.
            SendClick(kvps, "myRoom:putItemInDrawer");
        }

        public static void SendItemAddToRoom(long memberItemId, long roomId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "memberItemId", memberItemId.ToString() },
                { "roomId", roomId.ToString() }
            };
            SendClick(kvps, "myRoom:putItemInRoom");
        }

        /// <summary>
        /// The background, floor and wallpaper senders build the same two keys and differ only in
        /// their event url.
        /// </summary>
        public static void SendChangeRoomBackground(long memberItemId, long roomId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "memberItemId", memberItemId.ToString() },
                { "roomId", roomId.ToString() },
            };
            SendClick(kvps, "myRoom:changeBackground");
        }

        public static void SendChangeRoomFloor(long memberItemId, long roomId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "memberItemId", memberItemId.ToString() },
                { "roomId", roomId.ToString() },
            };
            SendClick(kvps, "myRoom:changeFloor");
        }

        public static void SendChangeRoomWallpaper(long memberItemId, long roomId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "memberItemId", memberItemId.ToString() },
                { "roomId", roomId.ToString() },
            };
            SendClick(kvps, "myRoom:changeWallpaper");
        }

        // Purchase Confirmation
        public static void SendConfirmationView()
        {
            // Both page strings are fixed. The only view event this class sends is the location
            // purchase pop.
            SendView("native member::popups::my room::purchase location", MY_ROOM_AREA, "native member::my room::my room::my room purchase location pop");
        }

        public static void SendPurchaseModalClick(string popValue)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:purchase location pop:" + popValue }
            };
            // This goes to "@linkClick" directly rather than through SendMyRoomEventClick, so it
            // uses the "@" url and never forces sending.
            SendClick(kvps, "@linkClick");
        }

        /// <summary>
        /// The sku is built by string concatenation, not arithmetic. For example, room 7 gives
        /// "700", and 25 tickets gives "25".
        /// </summary>
        public static void SendLocationPurchaseSuccess(int ticketAmount, long roomId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "sku", roomId + "00" },
                { "ticketsSpent", ticketAmount.ToString() }
            };
            SendClick(kvps, "@itemPurchase:success");
        }

        /// <summary>
        /// This routes link-name clicks to the "linkClick" url and passes the force flag through,
        /// which defaults to false.
        /// </summary>
        private static void SendMyRoomEventClick(Dictionary<string, string> kvp, bool forceSend = false)
        {
            SendClick(kvp, "linkClick", forceSend);
        }

        /// <summary>
        /// This uses the same sku format as SendLocationPurchaseSuccess, so location 7 becomes
        /// "700".
        /// </summary>
        public static void SendLocationChange(long locationId)
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "sku", locationId.ToString() + "00" }
            };
            SendClick(kvps, "myRoom:setActiveLocation");
        }

        public static void SendPrevRoomClick()
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:prev room arrow" }
            };
            SendMyRoomEventClick(kvps);
        }

        public static void SendNextRoomClick()
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:next room arrow" }
            };
            SendMyRoomEventClick(kvps);
        }

        public static void SendLocationSelectorClick()
        {
            Dictionary<string, string> kvps = new Dictionary<string, string>(1)
            {
                { "linkName", "my room:location selector icon" }
            };
            SendMyRoomEventClick(kvps);
        }
    }
}
