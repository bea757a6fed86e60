/*
 * Turns raw touches into down and up events for one 2D collider. Every frame it scans all touches
 * and raycasts each newly begun touch from the assigned camera. It fires OnDownEvents when the hit
 * collider is on this object, and fires OnUpEvents for any ended touch, wherever it is. Both
 * events are suppressed while a CategoryPopUp exists.
 */
using UnityEngine;
using System;

namespace CYDAVIK.Classroom.V1
{
    public class MouseEventNotifier : MonoBehaviour
    {
        [SerializeField] private Camera raycastCamera;

        /// <summary>
        /// Starting each delegate with an empty lambda lets OnDownEvent and OnUpEvent invoke it
        /// without a null check, even after all subscribers have unsubscribed.
        /// </summary>
        public Action OnDownEvents = () => { };
        public Action OnUpEvents = () => { };

        private void Awake()
        {
            if (raycastCamera == null)
            {
                Debug.LogError("MouseEventNotifier | raycastCamera is null! Please set it in the inspector.");
            }
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                RaycastHit2D hitInfo = new RaycastHit2D();

                for (int i = 0; i < Input.touchCount; i++) //for loop checks if any of the touch work
                {
                    Touch touch = Input.GetTouch(i);

                    //raycast
                    if ( touch.phase == TouchPhase.Began)
                    {
                        Ray touchScreenRay = raycastCamera.ScreenPointToRay(touch.position);
                        // Only the first collider hit along the ray counts, so a collider in front
                        // of this one blocks the down event.
                        hitInfo = Physics2D.Raycast(touchScreenRay.origin, touchScreenRay.direction);
                        if (hitInfo.collider != null)
                        {
                            if (hitInfo.collider.transform == this.transform)
                            {
                                OnDownEvent();
                            }
                        }
                    }
                    //no raycast
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        // Up fires for a touch ending anywhere on screen, so listeners such as
                        // ButtonlessHotspot reset even when the finger lifts elsewhere.
                        OnUpEvent();
                    }
                }
            }
        }
        private void OnDownEvent()
        {
            if (IsNotBlockedByCategoryPopup())
            {
                OnDownEvents();
            }
        }
        private void OnUpEvent()
        {

            if (IsNotBlockedByCategoryPopup())
            {
                OnUpEvents();
            }
        }

        private static bool IsNotBlockedByCategoryPopup()
        {
            return CategoryPopUp.Find() == null;
        }
    }
}
