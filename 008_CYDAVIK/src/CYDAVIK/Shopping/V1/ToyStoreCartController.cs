/*
 * Toy store cart controller. For a single item it chooses between the insufficient-tickets modal
 * and the item confirmation. It refreshes the cart after each confirmation outcome and sends a
 * MyRoom navigation request after the purchase-complete go-to.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreCartController : GenericCartController<ToyStoreCartView>
    {
        public ToyStoreCartController() : base()
        {
        }

        ~ToyStoreCartController()
        {
        }

        public override void SingleItemPurchase(IItemSku itemSku)
        {
            int tickets;

            // The user's points are truncated to int and compared with the item's ticket price.
            // For example, a price of 40 with 35 points shows the insufficient modal with a
            // shortfall of 5.
            tickets = (int)_userDataService.GetCurrentUser().m_points;

            if (itemSku.item.tickets > tickets)
            {
                List<IItemSku> list = new List<IItemSku>();
                list.Add(itemSku);
                _modalService.ShowInsufficientTickets(list, tickets, OnInsufficientTicketsClose, OnInsufficientTicketsEarnTickets);
                
            }
            else
            {
                _modalService.ShowPurchaseItemVariantsConfirmation(new List<IItemSku> {itemSku}, OnSingleItemPurchaseAccept, OnSingleItemPurchaseCancel, OnSingleItemPurchaseClose);
            }

            // Runs for both outcomes, after the modal has been requested.
            TriggerCartInteraction();
        }

        protected override void OnSingleItemPurchaseAccept(List<IItemSku> itemSkus)
        {
            base.OnSingleItemPurchaseAccept(itemSkus);

            CartContentUpdate();
        }

        protected override void OnSingleItemPurchaseCancel()
        {
            base.OnSingleItemPurchaseCancel();

            CartContentUpdate();
        }

        /// <summary>
        /// Refreshes the cart without calling the base handler.
        /// </summary>
        protected override void OnSingleItemPurchaseClose(IItemSku currentSku)
        {
            CartContentUpdate();
        }

        protected override void OnPurchaseCompleteGoTo()
        {
            base.OnPurchaseCompleteGoTo();

            // The navigation request goes out after the base handler has run.
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("MyRoom", null, false));
        }
    }
}
