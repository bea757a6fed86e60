/*
 * Sends click analytics for the hamster item shop. Each method builds a one-entry dictionary keyed
 * by LINK_NAME, whose value is the area prefix joined with a popup and button label, and passes it
 * to AnalyticsWrapper.SendEventClick. The two purchase-complete methods send the same link name,
 * so their events cannot be told apart.
 */
using System.Collections.Generic;


namespace CYDAVIK.Shopping.V1
{
	public class HamsterStoreAnalyticsService : StoreAnalyticsService
	{
		/// <summary>
		/// Prefix for every link name below, e.g. "hamster item shop" + ":item owned pop:go to my
		/// hamster" gives "hamster item shop:item owned pop:go to my hamster".
		/// </summary>
		public override string LINK_NAME_AREA { get { return "hamster item shop"; } }

        public override void SendClickModalPurchaseCompleteGoTo()
        {
            string linkName = LINK_NAME_AREA + ":purchase complete pop:go to my hamster";
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                { LINK_NAME, linkName }
            };
            AnalyticsWrapper.SendEventClick(data);
        }

        public override void SendClickModalPurchaseCompleteSingleGoTo()
        {
            string linkName = LINK_NAME_AREA + ":purchase complete pop:go to my hamster";
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                { LINK_NAME, linkName }
            };
            AnalyticsWrapper.SendEventClick(data);
        }

        public override void SendClickModalItemOwnedGoTo()
        {
            string linkName = LINK_NAME_AREA + ":item owned pop:go to my hamster";
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                { LINK_NAME, linkName }
            };
            AnalyticsWrapper.SendEventClick(data);
        }
	}
}
