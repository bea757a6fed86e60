/*
 * Pet-shop variant of the store analytics service: it supplies the area label and builds click
 * events as colon-separated link names prefixed by that label, sending each through
 * AnalyticsWrapper.SendEventClick.
 */
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreAnalyticsService : StoreAnalyticsService
    {
        public PetStoreAnalyticsService() : base()
        {
        }

        /// <summary>
        /// Every event string here starts with this value, e.g. "pet item shop:item owned pop:go to
        /// pet park".
        /// </summary>
        public override string LINK_NAME_AREA
        {
            get
            {
                return "pet item shop";
            }
        }

        public override void SendClickModalPurchaseCompleteGoTo()
        {
            string eventString = LINK_NAME_AREA + ":purchase complete pop:go to pet park";

            // Each event carries a single pair keyed by LINK_NAME, and SendEventClick is called
            // without forceSend, so it defaults to false.
            Dictionary<string, string> kvp = new Dictionary<string, string> { { LINK_NAME, eventString } };
            AnalyticsWrapper.SendEventClick(kvp);
        }

        public override void SendClickModalPurchaseCompleteSingleGoTo()
        {
            string eventString = LINK_NAME_AREA + ":purchase complete pop:go to pet park";

            Dictionary<string, string> kvp = new Dictionary<string, string> { { LINK_NAME, eventString } }; 
            AnalyticsWrapper.SendEventClick(kvp);
        }

        public override void SendClickModalItemOwnedGoTo()
        {
            string eventString = LINK_NAME_AREA + ":item owned pop:go to pet park";

            Dictionary<string, string> kvp = new Dictionary<string, string> { { LINK_NAME, eventString } };
            AnalyticsWrapper.SendEventClick(kvp);
        }
    }
}
