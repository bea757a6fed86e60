using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Base of the view components that build scene objects from output commands they listen to.
    /// </summary>
    public class ViewBuilder : MonoBehaviour
    {
    }
}
