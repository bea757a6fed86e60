using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Shopping.V1.Payloads;
using CYDAVIK.Shopping.V1.Payloads.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
	
	/// <summary>
	/// Main controller for the boy shopping center. This controller handles managing the top level of the clothing Store such as  views, 
	/// responding to user input and propagating it down to its children. It also contains references to its main models, and 
	/// handles the distribution of configurations, endpoints and assets downloaded from the cloud.
	/// </summary>
	public class BoysClothingStoreController : ClothingStoreController<IClothingStoreView> 
	{
		public BoysClothingStoreController() : base()
		{
		}

		~BoysClothingStoreController()
		{

		}

		/// <summary>
		/// Requests the platform store config as BoysClothingStoreConfigPayload; failure and
		/// timeout use the base handlers.
		/// </summary>
		protected override void SetupConfig()
		{
			_apiService.GetPlatformStore<BoysClothingStoreConfigPayload, IBoysClothingStoreConfigPayload>(SetupConfigSuccess, SetupConfigFail, SetupConfigTimeout);
		}

		/// <summary>
		/// Stores the server config, then lets the base continue setup through SetupConfigComplete.
		/// </summary>
		protected virtual void SetupConfigSuccess(IBoysClothingStoreConfigPayload payload)
		{
			config.platformStorePayload = payload.PlatformStorePayload();

			SetupConfigComplete();
		}		
	}
}
