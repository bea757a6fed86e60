/*
 * Sends the aquarium store's click analytics. Each override builds a colon-separated link name
 * from the area prefix, a popup label and a button label, puts it in a one-entry dictionary under
 * LINK_NAME, and sends it as a click event. The two purchase-complete overrides send the same
 * string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreAnalyticsService : StoreAnalyticsService
    {
        /// <summary>
        /// Prefix for every link name below, for example "fish item shop:item owned pop:go to my
        /// aquarium".
        /// </summary>
        public override string LINK_NAME_AREA { get { return "fish item shop"; } }

        public override void SendClickModalPurchaseCompleteGoTo()
        {
            string linkName = LINK_NAME_AREA + ":purchase complete pop:go to my aquarium";
            Dictionary<string, string> data = new Dictionary<string, string>{ { LINK_NAME, linkName } };
            AnalyticsWrapper.SendEventClick( data );
        }

        public override void SendClickModalPurchaseCompleteSingleGoTo()
        {
            string linkName = LINK_NAME_AREA + ":purchase complete pop:go to my aquarium";
            Dictionary<string, string> data = new Dictionary<string, string>{ { LINK_NAME, linkName } };
            AnalyticsWrapper.SendEventClick( data );
        }

        public override void SendClickModalItemOwnedGoTo()
        {
            string linkName = LINK_NAME_AREA + ":item owned pop:go to my aquarium";
            Dictionary<string, string> data = new Dictionary<string, string>{ { LINK_NAME, linkName } };
            AnalyticsWrapper.SendEventClick( data );
        }
    }
}
