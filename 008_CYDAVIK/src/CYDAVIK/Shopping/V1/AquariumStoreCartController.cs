/*
 * Handles single-item purchases in the aquarium store cart. The item's ticket price is compared
 * with the user's points, and either an insufficient-tickets modal or a purchase confirmation
 * modal is shown. Whether that confirmation is accepted, cancelled or closed, the cart content is
 * refreshed. After the purchase-complete go-to button, the controller also requests navigation to
 * "MyAquarium".
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1;
using Store.Payloads;
using UnityEngine;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using Store.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreCartController : GenericCartController<AquariumStoreCartView>
    {
        ~AquariumStoreCartController()
        {
        }

        public override void SingleItemPurchase( Store.Interface.IItemSku itemSku )
        {
            // A missing points value counts as zero, so any item costing more than 0 tickets opens
            // the insufficient-tickets modal.
            int ticketCount = _userDataService.GetCurrentUser().m_points ?? 0;
            
            // The test is strictly greater than: an item costing 50 tickets with 50 points goes to
            // the confirmation modal.
            if( itemSku.item.tickets > ticketCount )
            {
                System.Collections.Generic.List<Store.Interface.IItemSku> itemSkus = new System.Collections.Generic.List<Store.Interface.IItemSku>();
                itemSkus.Add( itemSku );
                _modalService.ShowInsufficientTickets( itemSkus, ticketCount, OnInsufficientTicketsClose, OnInsufficientTicketsEarnTickets );
            }
            else
            {
                _modalService.ShowPurchaseItemVariantsConfirmation( new System.Collections.Generic.List<Store.Interface.IItemSku>{ itemSku }, OnSingleItemPurchaseAccept, OnSingleItemPurchaseCancel, OnSingleItemPurchaseClose );
            }
            
            // Runs on both branches, after the modal has been requested.
            TriggerCartInteraction();
        }

        protected override void OnSingleItemPurchaseAccept( System.Collections.Generic.List<Store.Interface.IItemSku> itemSkus )
        {
            base.OnSingleItemPurchaseAccept( itemSkus );
            
            CartContentUpdate();
        }

        protected override void OnSingleItemPurchaseCancel()
        {
            base.OnSingleItemPurchaseCancel();
            
            CartContentUpdate();
        }

        /// <summary>
        /// This is a new virtual method, not an override, so it only refreshes the cart.
        /// </summary>
        protected virtual void OnSingleItemPurchaseClose()
        {
            CartContentUpdate();
        }

        protected override void OnPurchaseCompleteGoTo()
        {
            base.OnPurchaseCompleteGoTo();

            // Runs after the base go-to handling, so that handling comes before the navigation
            // request is sent.
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("MyAquarium" ) );
        }
    }
}
