/*
 * Command naming one product to buy; IAPManager hands m_productId to AppStore.Store.Purchase when
 * it receives one.
 */
using CYDAVIK.DalneTia.IAP;

namespace CYDAVIK.Core.Synapse.V1
{
    public class IAPPurchaseSC : SynapseCommand
    {
        public string m_productId;

        public IAPPurchaseSC() { }

        public IAPPurchaseSC(string productId)
        {
            m_productId = productId;
        }
    }
}
