/*
 * Handles single-item purchases in the furniture store. The user's ticket balance is compared with
 * the item's price to choose between the insufficient-tickets modal and the purchase confirmation.
 * Every outcome of the confirmation modal (accept, cancel, close) refreshes the cart contents. The
 * go-to action on purchase complete navigates to MyRoom after the base handling.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.KrakenIoc.Core.V1;
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreCartController : GenericCartController<FurnitureStoreCartView>
    {
        public FurnitureStoreCartController() : base()
        {
        }

        ~FurnitureStoreCartController()
        {
        }

        public override void SingleItemPurchase(IItemSku itemSku)
        {
            // A null point balance is treated as 0 tickets.
            int currentTickets = _userDataService.GetCurrentUser().m_points ?? default(int);

            // The comparison is strict, so with 50 tickets an item costing 50 goes to confirmation
            // and one costing 51 shows the insufficient-tickets modal.
            if(itemSku.item.tickets > currentTickets)
            {

                List<IItemSku> purchasedItems = new List<IItemSku>();
                purchasedItems.Add(itemSku);
                _modalService.ShowInsufficientTickets(purchasedItems,
                    currentTickets,
                    OnInsufficientTicketsClose, OnInsufficientTicketsEarnTickets);
            }
            else
            {
                _modalService.ShowPurchaseItemVariantsConfirmation(
                    new List<IItemSku>(){itemSku}, 
                    OnSingleItemPurchaseAccept,
                    OnSingleItemPurchaseCancel,
                    OnSingleItemPurchaseClose
                );
            }


            // This runs in both branches immediately after the modal is requested, not after the
            // user responds.
            TriggerCartInteraction();
        }

        protected override void OnSingleItemPurchaseAccept(List<IItemSku> itemSkus)
        {
            base.OnSingleItemPurchaseAccept(itemSkus);

            // The cart is refreshed after the base accept handling, so it reflects the purchase.
            CartContentUpdate();
        }

        protected override void OnSingleItemPurchaseCancel()
        {
            base.OnSingleItemPurchaseCancel();

            CartContentUpdate();
        }

        protected virtual void OnSingleItemPurchaseClose()
        {
            // Closing the modal also refreshes the cart, the same as accept and cancel.
            CartContentUpdate();
        }

        protected override void OnPurchaseCompleteGoTo()
        {
            base.OnPurchaseCompleteGoTo();

            Transmitter.instance.Send(new NavigationEventRequestedSC(
                "MyRoom",
                null, false));
        }
    }
}
