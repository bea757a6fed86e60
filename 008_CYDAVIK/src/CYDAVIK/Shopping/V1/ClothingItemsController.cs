/*
 * Clothing version of the items controller. Clicking an item first plays its rollover audio and
 * then continues with the base click handling. Buying an item that is already owned shows an
 * owned-item modal instead of going through the base purchase. Accepting that modal sends a
 * navigation request to MyAvatar.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class ClothingItemsController<T> : GenericItemsController<T>, IClothingItemsController
     where T : IGenericItemsView
    {
        public ClothingItemsController() : base()
        {

        }
        #region life cycle here.
        ~ClothingItemsController()
        {
        }
        #endregion

        // when the owned accept button has been press
        protected override void ModalItemOwnedAccept()
        {
            // This is broadcast through the shared transmitter rather than handled here, so
            // whatever listens for navigation events performs the screen change.
            Transmitter.instance.Send(new NavigationEventRequestedSC("MyAvatar"));
        }

        // check to see if the item has been purchase before and pop up the correct modal
        protected override void ItemPurchase(IItemSku itemSku)
        {
            // Only an unowned SKU reaches the base purchase flow, so an owned item cannot be
            // bought again through this path.
            if (itemSku.isOwned)
            {
                ModalItemOwned(itemSku);
            }
            else
            {
                base.ItemPurchase(itemSku);
            }
        }
        // if the item has been purchased
        protected override void ModalItemOwned(IItemSku itemSku)
        {
            // This relies on the injected modal service also implementing the clothing modal
            // interface, which provides ShowItemOwned.
            IClothingModalService modalservice = _modalService as IClothingModalService;
            IItemOwnedModalData itemOwnedModalData = _modalFactory.Create<IItemOwnedModalData>();
            itemOwnedModalData.itemName = itemSku.item.name;
            itemOwnedModalData.itemImagePath = itemSku.storeImage;
            itemOwnedModalData.itemAudioPath = itemSku.audioPath;
            // Accept leads to the avatar screen. Cancel uses the base controller's owned-modal
            // cancel handler.
            itemOwnedModalData.m_acceptCallback = ModalItemOwnedAccept;
            itemOwnedModalData.m_cancelCallback = ModalItemOwnedCancel;

            modalservice.ShowItemOwned(itemOwnedModalData);
        }
        // When an item is clicked on 
        protected override void OnShoppingItemClicked(IItemSku itemSku)
        {
            _audioService.PlayRolloverSoundByPath(itemSku.audioPath);
            base.OnShoppingItemClicked(itemSku);
        }
    }
}
