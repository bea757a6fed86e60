/*
 * Pet-store controller that loads its configuration from the platform store API: SetupConfig
 * requests a PetStoreConfigPayload and, on success, stores its platform-store part in config
 * before SetupConfigComplete.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Payloads;
using CYDAVIK.Shopping.V1.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreController : GenericStoreController<PetStoreView>
    {
        public PetStoreController() : 
            base()
        {
        }

        ~PetStoreController()
        {
        }

        #region Setup

        protected override void SetupConfig()
        {
            _apiService.GetPlatformStore<PetStoreConfigPayload, IPetStoreConfigPayload>(SetupConfigSuccess, SetupConfigFail, SetupConfigTimeout);
        }

        protected virtual void SetupConfigSuccess(IPetStoreConfigPayload payload)
        {
            // The as cast yields null when the payload is not an IClothingPlatformStorePayload,
            // and that null is stored.
            config.platformStorePayload = payload.PlatformStorePayload() as IClothingPlatformStorePayload;
            SetupConfigComplete();
        }

        #endregion Setup
    }
}
