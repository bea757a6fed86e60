/*
 * Carries a connectivity check request: a success callback, a failure callback that takes a
 * string, and an optional URL that defaults to empty.
 */
using System;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.Synapse.V1
{
    public class CheckConnectivitySC : SynapseCommand
    {
        public Action m_success = null;
        public Action<string> m_fail = null;
        public string m_url;

        public CheckConnectivitySC(Action SuccessCallback, Action<string> ErrorCallback, string url = "")
        {
            m_success = SuccessCallback;
            m_fail = ErrorCallback;
            m_url = url;
        }
    } 
}
