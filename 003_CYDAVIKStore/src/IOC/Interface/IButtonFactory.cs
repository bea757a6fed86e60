/*
 * Contract that builds button event wrappers from GameObjects, with a CleanUp call.
 */
using UnityEngine;

namespace CYDAVIK.Store.IOC.Interface
{
    public interface IButtonFactory
    {
        IButtonEvents Create(GameObject gameObject);
        void CleanUp();
    }
}
