/*
 * Reports clothing-store interactions through AnalyticsWrapper. Click methods each build a
 * one-entry dictionary keyed by LINK_NAME, whose value is LINK_NAME_AREA followed by a fixed
 * colon-separated path. The purchase method instead sends a custom event carrying the bought SKUs.
 * The two modal overrides replace base-class click labels with avatar-specific wording.
 */
using CYDAVIK.Analytics;
using CYDAVIK.Shopping.V1.Interface;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.Store.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.Shopping.V1
{
	public class ClothingAnalyticsService : StoreAnalyticsService, IClothingAnalyticsService
	{
		public ClothingAnalyticsService() : base()
		{
		}

		public virtual void SendClickCartRefresh()
		{
			Dictionary<string, string> customData = new Dictionary<string, string>()
			{
				{ LINK_NAME, LINK_NAME_AREA + ":reset avatar" }
			};

			AnalyticsWrapper.SendEventClick(customData);
		}

		public virtual void SendClickOutfitTicket()
		{
			Dictionary<string, string> customData = new Dictionary<string, string>()
			{
				{ LINK_NAME, LINK_NAME_AREA + ":avatar preview:ticket" }
			};

			AnalyticsWrapper.SendEventClick(customData);
		}

		/// <summary>
		/// The SKUs are joined with colons, so SKUs 12, 34 and 56 give 12:34:56. One SKU gives 12
		/// with no separator, and an empty list sends an empty string.
		/// </summary>
		public virtual void SendPurchaseOutfit(List<IItemSku> itemSkus)
		{
			string skus = string.Empty;
			for (int i = 0; i < itemSkus.Count; i++)
			{
				skus += itemSkus[i].sku.ToString();

				// The separator is added only before the last index, which keeps a trailing colon
				// off the joined text.
				if (i < itemSkus.Count - 1)
				{
					skus += ":";
				}
			}

			var customData = new Dictionary<string, string>()
			{
				{ "skus", skus }
			};

			// The event type text is passed unchanged to SendCustom.
			string type = "@multiItemPurchase:success";

			AnalyticsWrapper.SendCustom(customData, type);
		}
		
		///////////////////////
		// Modal Analytics
		
		public override void SendClickModalPurchaseCompleteGoTo()
		{
			string linkString = LINK_NAME_AREA + ":purchase complete pop:go to my avatar";

			Dictionary<string, string> customData = new Dictionary<string, string>
			{
				{ LINK_NAME, linkString }
			};

			AnalyticsWrapper.SendEventClick(customData);
		}

		public override void SendClickModalPurchaseCompleteSingleGoTo()
		{
			string linkString = LINK_NAME_AREA + ":purchase single complete pop:go to my avatar";

			Dictionary<string, string> customData = new Dictionary<string, string>
			{
				{ LINK_NAME, linkString }
			};

			AnalyticsWrapper.SendEventClick(customData);
		}
	}
}
