/*
 * Base path view adding StartCoroutine and StopCoroutine with MonoBehaviour's signatures, so a
 * Unity component can satisfy them directly.
 */
using CYDAVIK.IOC.V1.UI;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathView : IView
    {
        Coroutine StartCoroutine(IEnumerator co);
        void StopCoroutine(IEnumerator co);
    }
}
