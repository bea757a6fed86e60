/*
 * Message with no data whose handler clears the live and stored session.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.AppSession.V1
{
    public class LogoutSC : SynapseCommand
    {
        public LogoutSC() { }
    }
}
