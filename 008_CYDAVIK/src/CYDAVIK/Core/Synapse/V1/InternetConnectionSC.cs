using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Broadcast when result of connection status to Internet is received.
    /// </summary>
    public class InternetConnectionSC : SynapseCommand
    {
        /// <summary>
        /// True when the Internet check succeeded; false otherwise.
        /// </summary>
        public bool 	m_hasConnection;
        public InternetConnectionSC (bool hasInternet)
        {
            m_hasConnection = hasInternet;
        }
    }
}
