using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.IAP
{
    /// <summary>
    /// Hands the page's purchase and restore requests to the device's store and sends back what the store answers.
    /// </summary>
    public class IAPManager : MonoBehaviour
    {
        private void Awake()
        {
            Transmitter.instance.AddListener<IAPPurchaseSC>(HandleSC);
            Transmitter.instance.AddListener<IAPRestorePurchasesSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<IAPPurchaseSC>(HandleSC);
            Transmitter.instance.RemoveListener<IAPRestorePurchasesSC>(HandleSC);
        }

        /// <summary>
        /// A bought product's receipt goes to the webview (IAPPurchaseSucceedSC); a failed purchase ends the progress indicator the page's call showed.
        /// </summary>
        public void HandleSC(IAPPurchaseSC command)
        {
            AppStore.Store.Purchase(command.m_productId,
                receipt => Transmitter.instance.Send(new IAPPurchaseSucceedSC(command.m_productId, receipt)),
                reason =>
                {
                    Debug.LogWarning("IAPManager: " + reason);
                    CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                });
        }

        public void HandleSC(IAPRestorePurchasesSC command)
        {
            AppStore.Store.Restore(
                receipt => Transmitter.instance.Send(new IAPRestoreSucceedSC(command.successCallback, receipt)),
                reason => Transmitter.instance.Send(new IAPRestoreFailedSC(reason, command.failureCallback)));
        }
    }
}
