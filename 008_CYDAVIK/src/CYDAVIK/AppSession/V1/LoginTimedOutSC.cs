/*
 * Broadcast, with no data, when the login request times out.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
    public class LoginTimedOutSC : SynapseCommand
    {
        public LoginTimedOutSC()
        {
        }
    }
}
