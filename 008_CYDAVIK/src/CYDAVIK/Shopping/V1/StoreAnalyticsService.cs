/*
 * Turns item-shop interface actions into analytics calls handed to the inherited SendEventClick,
 * SendCustom and SendView methods. Click methods build a one-entry dictionary keyed by LINK_NAME
 * whose value is LINK_NAME_AREA, a colon, then a fixed or passed-in label. Item and swatch
 * selections instead send only the sku under a named custom event, and page views pass three
 * strings joined with double colons. The class holds no fields of its own, so each call builds its
 * data from scratch. Every link name and page string is derived from the virtual LINK_NAME_AREA,
 * so overriding it renames the area in all of them at once.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class StoreAnalyticsService : AnalyticsWrapper, IStoreAnalyticsService
	{
		// Public

		public StoreAnalyticsService() : base()
		{
		}

		/// <summary>
		/// Area label prefixed to every link name and embedded in every page name and path; for
		/// example, it yields "item shop:swatch selector" for a variant-selector click.
		/// </summary>
		public virtual string LINK_NAME_AREA
		{ 
			get { return "item shop"; }
		}

		// category click
		public virtual void SendClickCategory(string categoryType)
		{
			// For SendClickCategory("hats") the single entry is LINK_NAME -> "item shop:hats";
			// categoryType is appended as given, so a null and an empty string both give "item
			// shop:".
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, LINK_NAME_AREA + ":" + categoryType}
			};
			SendEventClick(customData);
		}	

		// item click
		public virtual void SendClickItem(long sku)
		{
			// Item selection is sent as a custom event rather than a click and carries only the
			// sku; for example, sku 1042 becomes "1042" under the key "sku".
			var customData = new Dictionary<string, string>
			{
				{"sku", sku.ToString()},
			};
			var customEvent = "@shoppingPlaza:selectItem";
			SendCustom(customData, customEvent);
		}	

		// item ticket click
		public virtual void SendClickItemTicket(string item)
		{
			// Uses the same one-entry shape as a category click, so a ticket click and a category
			// click with the same label produce identical data.
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, LINK_NAME_AREA + ":" + item}
			};
			SendEventClick(customData);
		}	

		public virtual void SendPageViewStore()
		{
			// pathArea and pathPage are the same string here, "member::item shop", while pageName
			// comes out as "member::shopping plaza::item shop::item shop main".
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA;
			var pageName = "member::shopping plaza::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + " main";
			SendView(pageName, pathArea, pathPage);
		}

		public virtual void SendPageViewModalCancel()
		{
			// A cancelled modal reports the main store page view again, with identical arguments.
			SendPageViewStore();
		}

		// item successfully purchased

		public virtual void SendPurchaseSingleItem(IItemSku itemSku)
		{
			// itemSku and its item must be non-null, or building the dictionary throws before
			// anything is sent; ticketsSpent is the tickets value of this one item as text.
			var customData = new Dictionary<string, string>
			{
				{"sku", itemSku.sku.ToString()},
				{"ticketsSpent", itemSku.item.tickets.ToString()}
			};
			var customEvent = "@itemPurchase:success";
			SendCustom(customData, customEvent);
		}

		// item variant click
		public virtual void SendClickVariantSelector()
		{
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, LINK_NAME_AREA + ":swatch selector"}
			};
			SendEventClick(customData);
		}	

		// item variant
		public virtual void SendClickItemVariant(long sku)
		{
			// Swatch choice mirrors SendClickItem: the same sku entry under a different custom
			// event name.
			var customData = new Dictionary<string, string>
			{
				{"sku", sku.ToString()},
			};
			var customEvent = "@shoppingPlaza:selectSwatch";
			SendCustom(customData, customEvent);
		}

		// cart buy now
		public virtual void SendClickCartBuyNow()
		{
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, LINK_NAME_AREA + ":buy now pop"}
			};
			SendEventClick(customData);
		}	

		// modal purchase complete
		public virtual void SendClickModalPurchaseCompleteContinueShopping()
		{
			// Modal link names add a second colon-separated level, popup then button, for example
			// "item shop:purchase complete pop:continue shopping".
			var customLinkName = LINK_NAME_AREA + ":purchase complete pop:continue shopping";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
		public virtual void SendClickModalPurchaseCompleteGoTo()
		{
			var customLinkName = LINK_NAME_AREA + ":purchase complete pop:go to";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal purchase complete
		public virtual void SendClickModalPurchaseCompleteSingleGoTo()
		{
			// The single-item popups differ from the cart ones only by the word "single" inside
			// the popup label, so each button has a separate pair of methods.
			var customLinkName = LINK_NAME_AREA + ":purchase single complete pop:go to";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// item owned click
		public virtual void SendClickModalItemOwnedGoTo()
		{
			var customLinkName = LINK_NAME_AREA + ":item owned pop:go to";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
		public virtual void SendClickModalItemOwnedContinueShopping()
		{
			var customLinkName = LINK_NAME_AREA + ":item owned pop:continue shopping";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal cart purchase view
		public virtual void SendPageViewModalCartPurchase()
		{
			// Page views pass pageName first and then the paths, the same argument order as
			// SendPageViewStore.
			var pageName = "member::popups::" + LINK_NAME_AREA + "::confirm purchase";
			var pathArea = "member::" + LINK_NAME_AREA;
			// With the default area this path is "member::item shop::item shop::confirm purchase
			// pop", with the area appearing twice.
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::confirm purchase pop";
			SendView(pageName, pathArea, pathPage);
		}

		// modal cart purchase view
		public virtual void SendPageViewModalCartPurchaseSingle()
		{
			var pageName = "member::popups::" + LINK_NAME_AREA + "::confirm single purchase";
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::confirm single purchase pop";
			SendView(pageName, pathArea, pathPage);
		}

		// modal cart purchase
		public virtual void SendClickModalCartPurchaseAccept()
		{
			var customLinkName = LINK_NAME_AREA + ":confirm purchase pop:yes";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
		public virtual void SendClickModalCartPurchaseCancel()
		{
			var customLinkName = LINK_NAME_AREA + ":confirm purchase pop:no";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal cart purchase single
		public virtual void SendClickModalCartPurchaseSingleAccept()
		{
			var customLinkName = LINK_NAME_AREA + ":confirm single purchase pop:yes";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
		public virtual void SendClickModalCartPurchaseSingleCancel()
		{
			var customLinkName = LINK_NAME_AREA + ":confirm single purchase pop:no";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal cart purchase 
		public virtual void SendClickModalCartPurchaseClose()
		{
			var customLinkName = LINK_NAME_AREA + ":confirm purchase pop:close";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}	

		/// <summary>
		/// Unlike the other cart-modal clicks, this link name has no popup level, only the area and
		/// the action.
		/// </summary>
		public virtual void SendClickModalCartPurchaseRemoveItem()
		{
			var customLinkName = LINK_NAME_AREA + ":remove item";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal insufficient tickets  -  [single item]

		public virtual void SendPageViewModalInsufficientTicketsSingleItem()
		{
			// pageName is the same "need tickets" string as in
			// SendPageViewModalInsufficientTickets; only pathPage, ending in "need tickets single
			// pop", tells the single-item view apart.
			var pageName = "member::popups::" + LINK_NAME_AREA + "::need tickets";
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::need tickets single pop";
			SendView(pageName, pathArea, pathPage);
		}
	
		public virtual void SendClickModalInsufficientTicketsEarnMoreTickets()
		{
			var customLinkName = LINK_NAME_AREA + ":need tickets pop:earn more tickets";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal insufficient tickets - [single item]
	
		public virtual void SendClickModalInsufficientTicketsEarnMoreTicketsSingleItem()
		{
			var customLinkName = LINK_NAME_AREA + ":need tickets single pop:earn more tickets";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal insufficient tickets
		public virtual void SendClickModalInsufficientTicketsClose()
		{
			var customLinkName = LINK_NAME_AREA + ":need tickets pop:close";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal insufficient tickets - [single item]
		public virtual void SendClickModalInsufficientTicketsCloseSingleItem()
		{
			var customLinkName = LINK_NAME_AREA + ":need tickets single pop:close";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal insufficient tickets
		public virtual void SendPageViewModalInsufficientTickets()
		{
			var pageName = "member::popups::" + LINK_NAME_AREA + "::need tickets";
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::need tickets pop";
			SendView(pageName, pathArea, pathPage);
		}

		// modal purchase complete
		public virtual void SendPageViewModalPurchaseComplete()
		{
			var pageName = "member::popups::" + LINK_NAME_AREA + "::purchase complete";
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::purchase complete pop";
			SendView(pageName, pathArea, pathPage);
		}

		// modal purchase single complete
		public virtual void SendPageViewModalPurchaseCompleteSingle()
		{
			// Page names use "::" while click link names use ":", so the two kinds of string are
			// built separately even when they describe the same popup.
			var pageName = "member::popups::" + LINK_NAME_AREA + "::purchase single complete";
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::purchase single complete pop";
			SendView(pageName, pathArea, pathPage);
		}

		// modal purchase complete single
		public virtual void SendClickModalPurchaseCompleteSingleContinueShopping()
		{
			var customLinkName = LINK_NAME_AREA + ":purchase single complete pop:continue shopping";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}

		// modal item owned view
		public virtual void SendPageViewModalItemOwned()
		{
			// These owned-item strings use "owned item pop", while SendClickModalItemOwnedGoTo and
			// SendClickModalItemOwnedContinueShopping use "item owned pop", so the two groups
			// produce distinct link names.
			var pageName = "member::popups::" + LINK_NAME_AREA + "::owned item";
			var pathArea = "member::" + LINK_NAME_AREA;
			var pathPage = "member::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + "::owned item pop";
			SendView(pageName, pathArea, pathPage);
		}

		// modal item owned
		public virtual void SendClickModalItemOwnedAccept()
		{
			var customLinkName = LINK_NAME_AREA + ":owned item pop:yes";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
		public virtual void SendClickModalItemOwnedCancel()
		{
			var customLinkName = LINK_NAME_AREA + ":owned item pop:no";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
		/// <summary>
		/// Close is recorded as a third button beside yes and no, giving "item shop:owned item
		/// pop:close".
		/// </summary>
		public virtual void SendClickModalItemOwnedClose()
		{
			var customLinkName = LINK_NAME_AREA + ":owned item pop:close";
			var customData = new Dictionary<string, string>
			{
				{LINK_NAME, customLinkName}
			};
			SendEventClick(customData);
		}
	
		// cleanup - should be called when service is no longer needed
		public virtual void CleanUp()
		{
		}
	}
}
