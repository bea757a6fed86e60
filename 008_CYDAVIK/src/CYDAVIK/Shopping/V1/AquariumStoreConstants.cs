/*
 * Aquarium store's fixed values: platform key, audio keys, modal text and row prefab path,
 * overriding the shared store constants.
 */
namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreConstants : Store.StoreConstants, Interface.IAquariumStoreConstants
    {
        /// <summary>
        /// Adds the go-to audio key to the rollover preload list; the override below supplies
        /// "my_aquarium".
        /// </summary>
        protected AquariumStoreConstants()
        {
            _preload_audio_rollover.Add( AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO );
        }

        /// <summary>
        /// Same key that AquariumStoreConfigPayload uses as its JSON property name for the platform
        /// store section.
        /// </summary>
        public override string PLATFORM_STORE { get { return "STORE_AQUARIUM"; } }

        public override string ASSETS_KEY { get { return "store_aquarium_audio"; } }
        
        public override string AUDIO_PREFIX { get { return "aquarium_audio"; } }
        
        public override string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN { get { return "You already have one of these. Are you sure you want to buy another?"; } }
        
        /// <summary>
        /// Prefab path for each row in the item scroller.
        /// </summary>
        public override string SCROLLER_ROW_PREFAB { get { return "!PrefabsForBuildOnly/Aquarium Shopping Item Row"; } }
        
        public override string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO { get { return "my_aquarium"; } }
        
        public override string MODAL_PURCHASE_COMPLETE_GO_TO { get { return "Go to My Aquarium"; } }
    }
}
