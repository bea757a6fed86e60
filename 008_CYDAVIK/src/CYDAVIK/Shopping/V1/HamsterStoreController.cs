/*
 * Loads the hamster store configuration by requesting the platform store payload typed as
 * HamsterStoreConfigPayload. On success it stores the payload in config and continues base setup
 * through SetupConfigComplete.
 */
using CYDAVIK.Shopping.V1.Payloads;
using CYDAVIK.Shopping.V1.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreController : GenericStoreController<HamsterStoreView>
    {
        public HamsterStoreController() : base() { }

        ~HamsterStoreController() { }

        protected override void SetupConfig()
        {
            _apiService.GetPlatformStore<HamsterStoreConfigPayload, IHamsterStoreConfigPayload>(SetupConfigSuccess, SetupConfigFail, SetupConfigTimeout);

        }

        protected virtual void SetupConfigSuccess(IHamsterStoreConfigPayload payload)
        {
            // The as-cast gives null when the payload is not an IClothingPlatformStorePayload, and
            // that null is stored.
            config.platformStorePayload = payload.PlatformStorePayload() as Store.Interface.IClothingPlatformStorePayload;
            SetupConfigComplete();
        }



    }


}
