
/*
 * Request to restore earlier purchases; IAPManager keeps both callback names and copies them into
 * the succeed or failed command that the store's answer produces.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class IAPRestorePurchasesSC : SynapseCommand
    {
        public string failureCallback;
        public string successCallback;

        public IAPRestorePurchasesSC(string successCallbackFromResponse, string failureCallbackFromResponse)
        {
            successCallback = successCallbackFromResponse;
            failureCallback = failureCallbackFromResponse;
        }
    }
}
