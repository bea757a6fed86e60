/*
 * Click action holding a script name; it does not override OnClick, so a click does nothing.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSScriptAction : DDPSClickAction
    {
        public string m_scriptToCall;
    }
}
