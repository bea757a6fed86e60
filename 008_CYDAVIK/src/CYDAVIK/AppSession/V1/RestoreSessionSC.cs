using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
    /// <summary>
    /// Users relogin, has determined they have a active session. In DalneTia this restores the content hash and validates the token.  
    /// </summary>
    public class RestoreSessionSC : SynapseCommand
    {
        /// <summary>
        /// Restores read the stored token and hash from PlayerPrefs, so those keys must be written
        /// before this is sent.
        /// </summary>
        public RestoreSessionSC()
        {

        }
    }
}
