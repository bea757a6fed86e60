/*
 * At Awake, adds a disabled SwipeManager to this object. Enable subscribes to the static swipe
 * event, and a right swipe completes the parent gate with success. OnDestroy unsubscribes.
 */
using UnityEngine;
using Constellation.Utils.V1;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// Implements the parent gate swipe popup as well as its unique functionality.
    /// </summary>
    public class ParentGateSwipeController : MonoBehaviour
    {
        public void Awake()
        {
            gameObject.AddComponent<SwipeManager>().enabled = false;
        }

        void OnDestroy()
        {
            SwipeManager.OnSwipeDetected -= OnSwipeDetectedHandler;
        }

        public void Enable()
        {
            SwipeManager.OnSwipeDetected += OnSwipeDetectedHandler;
        }

        void OnSwipeDetectedHandler(Swipe swipeDirection)
        {
            // Swipes in any other direction are ignored.
            if(swipeDirection == Swipe.Right)
            {
                GetComponent<ParentGatePopUp>().Complete(true);
            }
        }
    }
}
