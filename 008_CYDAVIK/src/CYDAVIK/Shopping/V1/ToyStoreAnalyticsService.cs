/*
 * Toy-store analytics. Sets the area prefix used in link names and overrides three go-to click
 * events so they report "go to my room".
 */
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreAnalyticsService : StoreAnalyticsService
    {
        /// <summary>
        /// Prefix for every link name here, for example "toy item shop:item owned pop:go to my
        /// room".
        /// </summary>
        public override string LINK_NAME_AREA { get { return "toy item shop"; } }

        public override void SendClickModalPurchaseCompleteGoTo()
        {
            string linkName = LINK_NAME_AREA + ":purchase complete pop:go to my room";

            Dictionary<string, string> trackData = new Dictionary<string, string>
            {
                { LINK_NAME, linkName }
            };

            AnalyticsWrapper.SendEventClick(trackData);
        }

        /// <summary>
        /// Sends the same link name as the multi-item purchase-complete go-to, so both clicks
        /// report as one.
        /// </summary>
        public override void SendClickModalPurchaseCompleteSingleGoTo()
        {
            string linkName = LINK_NAME_AREA + ":purchase complete pop:go to my room";

            Dictionary<string, string> trackData = new Dictionary<string, string>
            {
                { LINK_NAME, linkName }
            };

            AnalyticsWrapper.SendEventClick(trackData);
        }

        public override void SendClickModalItemOwnedGoTo()
        {
            string linkName = LINK_NAME_AREA + ":item owned pop:go to my room";

            Dictionary<string, string> trackData = new Dictionary<string, string>
            {
                { LINK_NAME, linkName }
            };

            AnalyticsWrapper.SendEventClick(trackData);
        }
    }
}
