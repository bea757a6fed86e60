/*
 * Broadcast when login fails without an error object, or when the request fails.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
    public class LoginFailedResponseSC : SynapseCommand
    {
        public LoginFailedResponseSC()
        {

        }
    }
}
