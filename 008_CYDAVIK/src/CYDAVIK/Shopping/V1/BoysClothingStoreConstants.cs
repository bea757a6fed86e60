/*
 * Supplies the boy store's fixed keys: the platform store name, the audio asset key and prefix,
 * and the resource path of the scroller row prefab.
 */
using Store;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	/// <summary>
	/// Implementation for constants for the boy store
	/// </summary>
	public class BoysClothingStoreConstants : ClothingStoreConstants, IBoysClothingStoreConstants
	{
		protected BoysClothingStoreConstants() : base()
		{
		}

		public override string PLATFORM_STORE
		{
			// Matches the JSON key read by BoysClothingStoreConfigPayload.
			get {return "STORE_BOYS_CLOTHING";}
		}

		public override string ASSETS_KEY
		{
			get
			{
				return "clothing_store_boys_audio";
			}
		}

		public override string AUDIO_PREFIX
		{
			get
			{
				return "boys_audio";
			}
		}

		public override string SCROLLER_ROW_PREFAB
		{
			get {return "!PrefabsForBuildOnly/Shopping/Boys Shopping Item Row";}
		}
	}
}
