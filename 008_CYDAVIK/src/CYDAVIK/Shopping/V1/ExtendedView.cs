/*
 * Exposes the MonoBehaviour coroutine start and stop calls through IExtendedView, so code holding
 * only the interface can run coroutines on this view.
 */
using System.Collections;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class ExtendedView : View, IExtendedView
    {
        public Coroutine CoroutineStart(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void CoroutineStop(IEnumerator routine)
        {
            StopCoroutine(routine);
        }
    }
}
