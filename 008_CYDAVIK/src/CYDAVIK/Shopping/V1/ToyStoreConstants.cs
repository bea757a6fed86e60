/*
 * Toy-store values that override the shared store constants. They cover the STORE_TOYS platform
 * key, which matches the config payload's JSON field, plus audio keys, the row prefab path and the
 * My Room wording.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreConstants : StoreConstants, IToyStoreConstants
    {
        protected ToyStoreConstants()
        {
            // Adds the go-to audio asset, "my_room" through the override below, to the inherited
            // rollover preload list.
            _preload_audio_rollover.Add(AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);
        }


        public override string PLATFORM_STORE { get { return "STORE_TOYS"; } }

        public override string ASSETS_KEY { get { return "store_toys_audio"; } }

        public override string AUDIO_PREFIX { get { return "toys_audio"; } }

        public override string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN { get { return "You already have one of these. Are you sure you want to buy another?"; } }

        public override string SCROLLER_ROW_PREFAB { get { return "!PrefabsForBuildOnly/Toys Shopping Item Row"; } }

        public override string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO { get { return "my_room"; } }

        public override string MODAL_PURCHASE_COMPLETE_GO_TO { get { return "Go to My Room"; } }
    }
}
