using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.OfflineExperience.PageViewToggle
{
    /// <summary>
    /// static coroutine to move a transform to a target position at a specified speed
    /// </summary>
    public class GlideToPosition : MonoBehaviour
    {
        /// <summary>
        /// Delegate to allow an action to be performed once coroutine is done
        /// </summary>
        public delegate void GlideDelegate();

        /// <summary>
        /// Coroutine to move transform toSend to vector3 location specified over specified speed
        /// </summary>
        /// <param name="toSend"></param>
        /// <param name="location"></param>
        /// <param name="speed"></param>
        /// <param name="onFinish"></param>
        /// <returns></returns>
        public static IEnumerator Send(Transform toSend, Vector3 location, float speed, GlideDelegate onFinish)
        {
            // Each frame covers the deltaTime×speed fraction of the remaining distance, so the
            // motion eases out. At speed 10 and 60 fps that is about 1/6 per frame. A speed of 0
            // never finishes.
            while (true)
            {
                toSend.position = Vector3.Lerp(toSend.position, location, Time.deltaTime * speed);
                yield return 0;
                // The check runs after the yield, so at least one frame passes. The loop stops
                // within 0.05 of the target without snapping to it.
                if (Vector3.Distance(toSend.position, location) < 0.05f)
                    break;
            }
            // Called without a null check, so onFinish must be supplied.
            onFinish();
        }

        /// <summary>
        /// Coroutine to move rectTransform toSend to vector3 location specified over specified speed
        /// </summary>
        /// <param name="toSend"></param>
        /// <param name="location"></param>
        /// <param name="speed"></param>
        /// <param name="onFinish"></param>
        /// <returns></returns>
        public static IEnumerator Send(RectTransform toSend, Vector3 location, float speed, GlideDelegate onFinish)
        {
            while (true)
            {
                // location.z is dropped when writing anchoredPosition but still counts in the
                // distance check. A z far from 0 never ends the loop.
                toSend.anchoredPosition = Vector3.Lerp(toSend.anchoredPosition, location, Time.deltaTime * speed);
                yield return 0;
                if (Vector3.Distance(toSend.anchoredPosition, location) < 0.05f)
                    break;
            }
            onFinish();
        }
    }
}
