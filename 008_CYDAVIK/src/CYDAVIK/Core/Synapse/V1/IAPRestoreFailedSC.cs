/*
 * Command IAPManager sends when a restore fails, holding the store's failure reason and the
 * failure callback name copied from the IAPRestorePurchasesSC request.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class IAPRestoreFailedSC : SynapseCommand
    {
        public string m_failureReason;
        public string m_failureCallback;

        public IAPRestoreFailedSC(string failureReason = "", string failureCallback = "")
        {
            m_failureReason = failureReason;
            m_failureCallback = failureCallback;
        }

        /// <summary>
        /// Turns the callback name into a call expression, so "onFail" becomes "onFail()" while
        /// "onFail()" or "onFail( )" pass unchanged; an empty or null name is returned as is after
        /// a warning.
        /// </summary>
        public string GetJSCall()
        {
            if (string.IsNullOrEmpty(m_failureCallback))
            {
                Debug.LogWarningFormat("Failure callback is not set");
                return m_failureCallback;
            }

            if (!m_failureCallback.EndsWith("()") && !m_failureCallback.EndsWith("( )"))
            {
                return m_failureCallback + "()";
            }
            return m_failureCallback;
        }
    }
}
