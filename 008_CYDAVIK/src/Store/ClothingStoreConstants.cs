/*
 * Clothing store overrides of the shared store constants, including audio names, go-to text, row
 * prefab and three items per row.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;

namespace Store
{
	public class ClothingStoreConstants : StoreConstants, IClothingStoreConstants
    {
        public ClothingStoreConstants()
        {
            // The overridden property is used here, so go_to_avatar is added to the rollover
            // preload list.
            _preload_audio_rollover.Add(AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);

        }

        public override string AUDIO_ASSET_BUY_MULTIPLE_ITEMS
		{
			get { return "buy_outfit"; }
		}

		public override string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO
		{
			get { return "go_to_avatar"; }
		}

		public override string MODAL_PURCHASE_COMPLETE_GO_TO
		{
			get { return "Go to My Avatar"; }
		}

		public override string SCROLLER_ROW_PREFAB
		{
			get { return "!PrefabsForBuildOnly/Shopping/Clothing Item Row"; }
		}

		public override int ITEMS_PER_ROW
		{
			get { return 3; }
		}
	}
}
