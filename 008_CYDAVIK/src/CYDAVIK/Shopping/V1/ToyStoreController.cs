/*
 * Fetches the toy store's platform configuration and passes it to the shared store setup.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Payloads;
using CYDAVIK.Shopping.V1.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreController : GenericStoreController<ToyStoreView>
    {
        public ToyStoreController() : base()
        {
        }

        ~ToyStoreController()
        {
        }

        protected override void SetupConfig()
        {
            // Requests the platform store typed as ToyStoreConfigPayload; failure and timeout go
            // to the SetupConfigFail and SetupConfigTimeout handlers.
            _apiService.GetPlatformStore<ToyStoreConfigPayload, IToyStoreConfigPayload>(SetupConfigSuccess, SetupConfigFail, SetupConfigTimeout);
        }

        protected virtual void SetupConfigSuccess(IToyStoreConfigPayload payload)
        {
            // The as cast gives null when the payload does not implement
            // IClothingPlatformStorePayload; SetupConfigComplete runs either way.
            config.platformStorePayload = payload.PlatformStorePayload() as IClothingPlatformStorePayload;
            SetupConfigComplete();
        }
    }
}
