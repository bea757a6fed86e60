/*
 * Command sent after a restore succeeds, carrying the success callback name from the request and
 * the store's receipt.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class IAPRestoreSucceedSC : SynapseCommand
    {
        public string m_succeedCallback;
        public string m_receipt;

        public IAPRestoreSucceedSC(string succeedCallback = "", string receipt = "")
        {
            m_succeedCallback = succeedCallback;
            m_receipt = receipt;
        }

        /// <summary>
        /// Returns the name exactly as stored, without the "()" that the failed variant appends.
        /// </summary>
        public string GetJSCall()
        {
            return m_succeedCallback;
        }
    }
}
