/*
 * Defines a MonoBehaviour component type that has no members of its own.
 */
using UnityEngine;
namespace CYDAVIK.DalneTia.Debugger.V1
{
    public class OpenSRDebugOnShake : MonoBehaviour
    {

    }
}
