/*
 * Furniture store controller that loads its store configuration from the API as a
 * FurnitureStoreConfigPayload and relies on the base fail and timeout handlers.
 */
using CYDAVIK.Shopping.V1.Payloads;
using CYDAVIK.Shopping.V1.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class FurnitureStoreController : GenericStoreController<FurnitureStoreView>
	{
		public FurnitureStoreController() : base() { }
		~FurnitureStoreController() { }

		protected override void SetupConfig()
		{
			_apiService.GetPlatformStore<FurnitureStoreConfigPayload, IFurnitureStoreConfigPayload>(SetupConfigSuccess, SetupConfigFail, SetupConfigTimeout);
		}

		protected virtual void SetupConfigSuccess(IFurnitureStoreConfigPayload payload)
		{
			// The as cast stores null if the payload is not an IClothingPlatformStorePayload, and
			// SetupConfigComplete runs either way.
			config.platformStorePayload = payload.PlatformStorePayload() as CYDAVIK.Store.Interface.IClothingPlatformStorePayload;
			SetupConfigComplete();
		}
	}
}
