/*
 * Adds coroutine start and stop to a view; start returns Unity's Coroutine handle, while stop
 * takes the IEnumerator.
 */
using System.Collections;
using CYDAVIK.IOC.V1.UI;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IExtendedView : IView
    {
        Coroutine CoroutineStart(IEnumerator routine);
        void CoroutineStop(IEnumerator routine);
    }
}
