/*
 * Supplies pet-store values on top of StoreConstants: the platform store key that matches
 * PetStoreConfigPayload's JSON key, the audio asset keys and prefix, the row prefab path, and the
 * modal texts and their audio names. The constructor also queues the purchase-complete go-to audio
 * for preloading.
 */
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreConstants : Store.StoreConstants, IPetStoreConstants
    {
        /// <summary>
        /// The protected constructor runs after the base constructor, by which point the overridden
        /// property already returns "pet_park" to the preload list.
        /// </summary>
        protected PetStoreConstants() : base() 
        {
            _preload_audio_rollover.Add(AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);
        }

        #region member properties
        public override string PLATFORM_STORE { get { return "STORE_PETS"; } }
        public override string ASSETS_KEY { get { return "store_pets_audio"; } }
        public override string AUDIO_PREFIX { get { return "pets_audio"; } }
        public override string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN { get { return "You already have one of these. Are you sure you want to buy another?"; } }
        public override string SCROLLER_ROW_PREFAB { get { return "!PrefabsForBuildOnly/Pet Shopping Item Row"; } }
        public override string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO { get { return "pet_park"; } }
        public override string MODAL_PURCHASE_COMPLETE_GO_TO { get { return "Go to the Pet Park"; } }

        /// <summary>
        /// The item-owned modal gets an empty bottom message.
        /// </summary>
        public override string MODAL_OWNED_ITEM_MESSAGE_BOTTOM { get { return string.Empty; } }
        public override string MODAL_ITEM_OWNED_ACCEPT_TEXT { get { return "Continue Shopping"; } }
        /// <summary>
        /// This cancel label matches PetStoreItemsController.ModalItemOwnedCancel, which navigates
        /// to MyPetPark.
        /// </summary>
        public override string MODAL_ITEM_OWNED_CANCEL_TEXT { get { return "Go to the Pet Park"; } }
        public override string AUDIO_ASSET_ITEM_OWNED_ACCEPT { get { return "continue_shopping"; } }
        public override string AUDIO_ASSET_ITEM_OWNED_CANCEL { get { return "pet_park"; } }
        #endregion member properties
    }
}
