/*
 * In debug builds, Awake instantiates the "SRDebugger.Init" Resources prefab and adds
 * OpenSRDebugOnShake to this GameObject.
 */
using UnityEngine;
namespace CYDAVIK.DalneTia.Debugger.V1
{
    public class SRDebuggerWrapper : MonoBehaviour
    {
        void Awake()
        {
            if (Debug.isDebugBuild)
            {
                Instantiate(Resources.Load("SRDebugger.Init") as GameObject);

                // Checked first so that a component already on this GameObject isn't duplicated.
                if (gameObject.GetComponent<OpenSRDebugOnShake>() == null)
                {
                    gameObject.AddComponent<OpenSRDebugOnShake>();
                }
            }
        }
    }
}
