/*
 * Reports furniture-shop click events: each override formats a colon-separated link value from the
 * area, a modal name and the button, puts it in a one-entry dictionary under the inherited
 * LINK_NAME key, and passes that to AnalyticsWrapper.SendEventClick.
 */
using CYDAVIK.IOC.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Store.Interface;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreAnalyticsService : StoreAnalyticsService
    {
		/// <summary>
		/// Area prefix for every link value in this class, so changing it renames all three events.
		/// </summary>
		public override string LINK_NAME_AREA { get => "furniture item shop"; }

        public override void SendClickModalPurchaseCompleteGoTo()
        {
            // Example result: "furniture item shop:purchase complete pop:go to my room".
            string LINK_NAME_VALUE = string.Format("{0}:{1}:{2}", LINK_NAME_AREA, "purchase complete pop", "go to my room");
            Dictionary<string, string> dictionary = new Dictionary<string, string>() { { LINK_NAME, LINK_NAME_VALUE } };
            AnalyticsWrapper.SendEventClick(dictionary);
        }

        public override void SendClickModalPurchaseCompleteSingleGoTo()
        {
            // Builds exactly the same value as the multi-item variant above.
            string LINK_NAME_VALUE = string.Format("{0}:{1}:{2}", LINK_NAME_AREA, "purchase complete pop", "go to my room");
            Dictionary<string, string> dictionary = new Dictionary<string, string>() { { LINK_NAME, LINK_NAME_VALUE } };
            AnalyticsWrapper.SendEventClick(dictionary);
        }

        public override void SendClickModalItemOwnedGoTo()
        {
            // Example result: "furniture item shop:item owned pop:go to my room".
            string LINK_NAME_VALUE = string.Format("{0}:{1}:{2}", LINK_NAME_AREA, "item owned pop", "go to my room");
            Dictionary<string, string> dictionary = new Dictionary<string, string>() { { LINK_NAME, LINK_NAME_VALUE } };
            AnalyticsWrapper.SendEventClick(dictionary);
        }
    }
}
