using UnityEngine;

namespace CYDAVIK.DalneTia.IAP
{
    /// <summary>
    /// A component with no members of its own.
    /// </summary>
    public class IAPManager : MonoBehaviour
    {
  
    }
}
