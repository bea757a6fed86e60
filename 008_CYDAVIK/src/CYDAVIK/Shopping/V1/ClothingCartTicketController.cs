/*
 * Keeps a list of the SKUs in the clothing cart and a ticket price on the view in step with it.
 * The ticket shows the summed ticket cost while the cart has items and is removed when the cart is
 * empty. Adding or removing a SKU only raises a dirty flag. TicketUpdate reads that flag and
 * redraws, so callers change the cart first and then call it. Purchase hands the SKUs to callbacks
 * that the ticket factory copies from the cart controller. The list is created when the view is
 * set up and dropped when the view is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using UnityEngine;


namespace CYDAVIK.Shopping.V1
{
    // The ticket shows the sum of the tickets of the items in the cart.
    // Only one item per category is shown at a time.
    public class ClothingCartTicketController : ViewController<IClothingCartTicketView>, IClothingCartTicketController
    {
        /// <summary>
        /// Whether the price is currently displayed, which picks the show or change path in
        /// TicketUpdate. It is set before the view's ticket is checked, so it follows the cart even
        /// when the ticket reference is missing.
        /// </summary>
        protected bool isShowing;
        protected List<IItemSku> itemSkus; // The SKUS stored are purchasable

        /// <summary>
        /// Dirty flag raised only when an add or remove actually changes the list, so repeated
        /// TicketUpdate calls redraw nothing until the cart changes again.
        /// </summary>
        protected bool updated;

        public ClothingCartTicketController() : base()
        {
            updated = false;
        }

        public Action<IItemSku> SingleItemPurchase { get; set; }
        public Action<List<IItemSku>> PurchasesItems { get; set; }

        #region lifecycle logic
        ~ClothingCartTicketController()
        {
        }

        public void Dispose()
        {
        }
        public override void OnViewDestroy()
        {
            CleanUp();
        }
        protected virtual void Initialize()
        {
            Setup();
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            Initialize();
        }
        /// <summary>
        /// Creates the SKU list that ItemSkuAdd, ItemSkuRemove and TicketUpdate all read, so the
        /// view has to be set up before the cart is touched.
        /// </summary>
        protected virtual void Setup()
        {
            itemSkus = new List<IItemSku>();
            isShowing = false;
        }

        protected void CleanUp()
        {
            SingleItemPurchase = null;
            PurchasesItems = null;
            itemSkus.Clear();
            itemSkus = null;
        }
        #endregion

        /// <summary>
        /// A SKU already in the list is ignored, so adding it twice changes neither the list nor
        /// the dirty flag.
        /// </summary>
        public void ItemSkuAdd(IItemSku itemSku)
        {
            if (!itemSkus.Contains(itemSku))
            {
                itemSkus.Add(itemSku);
                updated = true;
            }
        }

        public void ItemSkuRemove(IItemSku itemSku)
        {
            if (itemSkus.Contains(itemSku))
            {
                itemSkus.Remove(itemSku);
                updated = true;
            }
        }
        // When the cart has changed, the ticket is shown, updated or hidden.
        // If two items share a category, the ticket is left as it is.
        public void TicketUpdate()
        {
            if (!updated)
            {
                return;
            }
            // The flag is cleared before the category check, so a cart with a repeated category is
            // not looked at again until another add or remove.
            updated = false;
            // Check to see if the types match
            List<string> types = new List<string>();
            // this is to make sure that no category is shown more than once
            bool multipleItemTypes = false;
            // For example, SKUs in hair and tops pass. Hair, tops, hair stops at the third SKU,
            // and nothing on the view changes.
            for (int i = 0, len = itemSkus.Count; i < len; i++)
            {
                string type = itemSkus[i].item.category.Type;
                if (types.Contains(type))
                {
                    multipleItemTypes = true;
                    break;
                }
                types.Add(type);
            }
            if (!multipleItemTypes)
            {
                // Get the tickets and display them as a sum
                if (itemSkus.Count > 0)
                {
                    if (isShowing)
                    {
                        TicketUpdateChange();
                    }
                    else
                    {
                        TicketUpdateShow();
                    }
                }
                else
                {
                    TicketUpdateHide();
                }
            }
        }

        protected void TicketUpdateShow()
        {
            isShowing = true;
            if (View.CartTicket == null)
            {
                Debug.LogError(View.gameObject.name + " CartTicket is null ");
                return;
            }
            string price = GetTickets().ToString();
            View.CartTicket.TicketPrice(price);
        }

        protected void TicketUpdateChange()
        {
            isShowing = true;
            if (View.CartTicket == null)
            {
                Debug.LogError(View.gameObject.name + " CartTicket is null ");
                return;
            }
            string price = GetTickets().ToString();
            View.CartTicket.TicketPrice(price);
        }

        protected void TicketUpdateHide()
        {
            isShowing = false;
            if (View.CartTicket == null)
            {
                Debug.LogError(View.gameObject.name + " CartTicket is null ");
                return;
            }
            View.CartTicket.RemovePrice();
        }
        // returns the tickets counted up by items.
        protected int GetTickets()
        {
            // For example, two SKUs whose items cost 30 and 45 tickets sum to 75, which is shown
            // as the text 75.
            int tickets = 0;
            for (int i = 0, len = itemSkus.Count; i < len; i++)
            {
                tickets += itemSkus[i].item.tickets;
            }
            return tickets;
        }

        public void Purchase()
        {
            // Two or more SKUs go to the multi-item callback as this controller's own list.
            // Otherwise the first SKU goes to the single-item callback. An unset callback is
            // skipped without notice.
            if (itemSkus.Count > 1)
            {
                if (PurchasesItems != null)
                {
                    PurchasesItems(itemSkus);
                }
                return;
            }
            if (SingleItemPurchase != null)
            {
                SingleItemPurchase(itemSkus[0]);
            }
        }
    }
}
