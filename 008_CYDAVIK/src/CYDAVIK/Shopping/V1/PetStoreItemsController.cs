/*
 * Handles pet shop item taps the same way as the hamster store: busy input is ignored, the SKU is
 * logged, and a purchase starts. The item-owned modal is overridden so its data comes from the
 * SKU's name, store image and audio path. Accept sends continue-shopping analytics. Cancel sends
 * go-to analytics and then requests navigation to MyPetPark.
 */
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreItemsController : GenericItemsController<IGenericItemsView>
    {
        public PetStoreItemsController() : base() { }

        protected override void OnShoppingItemClicked(IItemSku itemSku)
        {
            if (_inputManager.IsProcess())
            {
                return;
            }

            _analyticsService.SendClickItem(itemSku.sku);
            ItemPurchase(itemSku);
        }

        protected override void ModalItemOwned(IItemSku itemSku)
        {
            // Each call creates a fresh modal data object from the factory, so the callbacks
            // belong to this showing only.
            IItemOwnedModalData data = _modalFactory.Create<IItemOwnedModalData>();
            data.itemName = itemSku.item.name;
            data.itemImagePath = itemSku.storeImage;
            data.itemAudioPath = itemSku.audioPath;
            data.m_acceptCallback = ModalItemOwnedAccept;
            data.m_cancelCallback = ModalItemOwnedCancel;

            _modalService.ShowItemOwned(data);
        }

        protected override void ModalItemOwnedAccept()
        {
            _analyticsService.SendClickModalItemOwnedContinueShopping();
        }

        /// <summary>
        /// Cancel is the "Go to the Pet Park" button. Analytics is sent before the navigation
        /// request.
        /// </summary>
        protected override void ModalItemOwnedCancel()
        {
            _analyticsService.SendClickModalItemOwnedGoTo();
            Transmitter.instance.Send(new NavigationEventRequestedSC("MyPetPark"));
        }
    }
}
