/*
 * Carries the login and password that AppSessionManager posts to the login endpoint as a two-item
 * JSON array.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
    public class CallLoginSC : SynapseCommand
    {
        public string Login;
        public string Password;

        public CallLoginSC(string login, string password)
        {
            Login = login;
            Password = password;
        }
    }
}
