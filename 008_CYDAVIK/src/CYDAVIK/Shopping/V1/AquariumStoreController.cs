/*
 * Loads the aquarium store configuration. SetupConfig asks the API service for the platform store
 * payload as an aquarium config payload. On success, the payload's platform store section is
 * stored in the shared config and SetupConfigComplete continues the setup.
 */
using CYDAVIK.Analytics;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.Shopping.V1.Payloads;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreController : GenericStoreController<AquariumStoreView>
    {
        ~AquariumStoreController()
        {
        }

        protected override void SetupConfig()
        {
            // Only the success callback is declared in this class; the fail and timeout callbacks
            // are inherited.
            _apiService.GetPlatformStore<AquariumStoreConfigPayload, Payloads.Interface.IAquariumStoreConfigPayload>( SetupConfigSuccess, SetupConfigFail, SetupConfigTimeout );
        }

        protected virtual void SetupConfigSuccess( Payloads.Interface.IAquariumStoreConfigPayload payload )
        {
            // The 'as' cast gives null if the section is not a clothing platform store payload,
            // and SetupConfigComplete still runs in that case.
            config.platformStorePayload = payload.PlatformStorePayload() as Store.Interface.IClothingPlatformStorePayload;
            
            SetupConfigComplete();
        }
    }
}
