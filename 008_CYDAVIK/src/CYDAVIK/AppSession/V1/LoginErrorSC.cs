/*
 * Broadcast when a login reply carries an error object, holding that object's numeric code.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
    public class LoginErrorSC : SynapseCommand
    {
        public int m_code = -1;

        public LoginErrorSC(int _errorCode)
        {
            this.m_code = _errorCode;
        }
    }
}
