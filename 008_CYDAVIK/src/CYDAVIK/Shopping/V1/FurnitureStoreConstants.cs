/*
 * Furniture store overrides of the shared store constants: platform key, audio key and prefix, row
 * prefab path, and go-to text and audio.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;

namespace CYDAVIK.Shopping.V1
{
	public class FurnitureStoreConstants : StoreConstants, IFurnitureStoreConstants
	{
		/// <summary>
		/// The constructor is protected, so outside code cannot construct this type directly.
		/// </summary>
		protected FurnitureStoreConstants() : base()
		{
			// Virtual dispatch in a C# constructor reaches the override, so my_room is added to
			// the preload list.
			_preload_audio_rollover.Add(AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);
		}

		public override string PLATFORM_STORE
		{
			get
			{
				return "STORE_FURNITURE";
			}
		}
		
		public override string ASSETS_KEY
		{
			get
			{
				return "store_furniture_audio";
			}
		}
		
		public override string AUDIO_PREFIX
		{
			get { return "furniture_audio"; }
		}

		public override string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN
		{
			get { return "You already have one of these. Are you sure you want to buy another?"; }
		}

		public override string SCROLLER_ROW_PREFAB
		{
			get { return "!PrefabsForBuildOnly/Furniture Shopping Item Row"; }
		}

		public override string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO
		{
			get { return "my_room"; }
		}

		public override string MODAL_PURCHASE_COMPLETE_GO_TO
		{
			get { return "Go to My Room"; }
		}
	}
}
