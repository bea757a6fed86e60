
/*
 * Command IAPManager sends after a successful purchase, pairing the bought product's identifier
 * with the receipt string the store returned.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class IAPPurchaseSucceedSC : SynapseCommand
    {
        public string m_productId;
        public string m_receipt;

        public IAPPurchaseSucceedSC() { }

        public IAPPurchaseSucceedSC(string productId, string receipt)
        {
            m_productId = productId;
            m_receipt = receipt;
        }
    }
}
