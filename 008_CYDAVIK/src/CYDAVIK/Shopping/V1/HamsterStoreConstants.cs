/*
 * Supplies the hamster shop's fixed strings and asset keys to the shared store code through
 * overridden properties. The constructor also queues the purchase-complete audio key for
 * preloading.
 */
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Hamster shop strings and asset keys; PLATFORM_STORE must match the JSON key in
    /// HamsterStoreConfigPayload.
    /// </summary>
    public class HamsterStoreConstants : Store.StoreConstants, IHamsterStoreConstants
    {
        /// <summary>
        /// Protected, so instances come only from this class or a subclass.
        /// </summary>
        protected HamsterStoreConstants() : base()
        {
            // The base constructor has already run here, and the virtual getter resolves to this
            // class's override, so "my_hamster" is added.
            _preload_audio_rollover.Add(AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);
        }

        public override string PLATFORM_STORE { get { return "STORE_HAMSTER"; } }
        public override string ASSETS_KEY { get { return "store_hamster_audio"; } }
        public override string AUDIO_PREFIX { get { return "hamster_audio"; } }
        public override string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN { get { return "You already have one of these. Are you sure you want to buy another?"; } }
        public override string SCROLLER_ROW_PREFAB { get { return "!PrefabsForBuildOnly/Hamster Shopping Item Row"; } }
        public override string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO { get { return "my_hamster"; } }
        public override string MODAL_PURCHASE_COMPLETE_GO_TO { get { return "Go to My Hamster"; } }
    }
}
