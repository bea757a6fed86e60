using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Broadcast when result of connection status to Content server is received.
    /// </summary>
    public class ServerConnectionSC : SynapseCommand
    {
        /// <summary>
        /// True when the content server was reachable; false otherwise.
        /// </summary>
        public bool 	m_hasConnection;
        public ServerConnectionSC (bool hasInternet)
        {
            m_hasConnection = hasInternet;
        }
    }
}
