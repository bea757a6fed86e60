/*
 * Contract for starting IEnumerator<float> coroutines in a chosen Segment with an optional tag,
 * then pausing, resuming or killing them by tag, by handle or all at once. Handles returned by
 * RunCoroutine are passed back into KillCoroutines and WaitUntilDone.
 */
using System.Collections.Generic;

using UnityEngine;

using Segment = CYDAVIK.CoroutineServices.V1.Core.Segment;

namespace CYDAVIK.CoroutineServices.V1.Interfaces {
    public interface ICoroutineService {
        ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine);
        ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag);
        ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment timing);
        ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment timing, string tag);

        int PauseCoroutines();
        int PauseCoroutines(string tag);
        int ResumeCoroutines();
        int ResumeCoroutines(string tag);

        void KillAllCoroutines();
        int KillCoroutines(ICoroutineHandle handle);
        int KillCoroutines(string tag);
        int KillCoroutines(ICoroutineHandle handle, string tag);

        /// <summary>
        /// Returns a float, the same type the coroutines yield, so its result can be yielded
        /// directly from inside one.
        /// </summary>
        float WaitUntilDone(ICoroutineHandle otherCoroutine);
        float WaitUntilDone(CustomYieldInstruction operation);
        float WaitUntilDone(WWW wwwObject);
        float WaitForSeconds(float waitTime);
    }
}
