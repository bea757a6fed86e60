/*
 * Empty MonoBehaviour component declaring no fields or Unity callbacks.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.IAP
{
    public class IAPLoader : MonoBehaviour
    {
	
    }
}
