/*
 * Runs the pet store's single-item purchase. The item's ticket price is compared with the current
 * user's points, and the result decides between the insufficient-tickets modal and the purchase
 * confirmation. Accepting, cancelling or closing the confirmation each refresh the cart contents,
 * with the base handling running first where it exists. After a completed purchase, the go-to
 * action sends a navigation request to MyPetPark.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Store.Interface;
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreCartController : GenericCartController<PetStoreCartView>
    {
        public PetStoreCartController() : base() { }

        ~PetStoreCartController() { }

        public override void SingleItemPurchase(IItemSku itemSku)
        {
            int currentTickets = _userDataService.GetCurrentUser().m_points.Value;

            // Only a strictly higher price blocks the purchase. With 40 points, a 50-ticket item
            // opens the insufficient-tickets modal, while a 40-ticket item opens the confirmation.
            if (itemSku.item.tickets > currentTickets)
            {
                List<IItemSku> itemSkus = new List<IItemSku>();
                itemSkus.Add(itemSku);
                _modalService.ShowInsufficientTickets(itemSkus, currentTickets, OnInsufficientTicketsClose, OnInsufficientTicketsEarnTickets);
            }
            else
            {
                _modalService.ShowPurchaseItemVariantsConfirmation(
                    new List<IItemSku>() { itemSku },
                    OnSingleItemPurchaseAccept,
                    OnSingleItemPurchaseCancel,
                    OnSingleItemPurchaseClose);
            }
            // Runs in both branches as soon as the modal is shown, before the user answers it.
            TriggerCartInteraction();
        }

        protected override void OnSingleItemPurchaseAccept(List<IItemSku> itemSkus)
        {
            base.OnSingleItemPurchaseAccept(itemSkus);

            // update cart contents
            CartContentUpdate();
        }

        protected override void OnSingleItemPurchaseCancel()
        {
            base.OnSingleItemPurchaseCancel();

            // update cart contents
            CartContentUpdate();
        }

        /// <summary>
        /// A new virtual method with no base call. Closing the confirmation only refreshes the
        /// cart.
        /// </summary>
        protected virtual void OnSingleItemPurchaseClose()
        {
            // update cart contents
            CartContentUpdate();
        }

        protected override void OnPurchaseCompleteGoTo()
        {
            base.OnPurchaseCompleteGoTo();

            Transmitter.instance.Send(new NavigationEventRequestedSC("MyPetPark"));
        }
    }
}
