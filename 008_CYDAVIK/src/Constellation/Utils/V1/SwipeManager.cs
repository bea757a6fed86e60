/*
 * Update polls input every frame. The first touch takes precedence over the mouse; a press stores
 * its start point, and the matching release measures the movement. Only a release after a recorded
 * press counts. OnDisable clears that press, so a release after re-enabling is not taken as a
 * swipe.
 */
namespace Constellation.Utils.V1
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Watches the pointer (mouse or first touch) and raises OnSwipeDetected when a press is
    /// released at least minSwipeLength pixels from where it started.
    /// </summary>
    public class SwipeManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so listeners must unsubscribe themselves.
        /// </summary>
        public static event Action<Swipe> OnSwipeDetected;

        /// <summary>
        /// In screen pixels, like the input positions.
        /// </summary>
        public float minSwipeLength = 100f;

        private bool m_pressed;
        private Vector2 m_startPosition;

        void OnDisable()
        {
            m_pressed = false;
        }

        void Update()
        {
            bool down, up;
            Vector2 position;
            // While a touch is present, the mouse is ignored that frame.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                position = touch.position;
                down = touch.phase == TouchPhase.Began;
                // Canceled counts as a release, so an interrupted touch can still report a swipe.
                up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            }
            else
            {
                position = Input.mousePosition;
                down = Input.GetMouseButtonDown(0);
                up = Input.GetMouseButtonUp(0);
            }

            if (down)
            {
                m_pressed = true;
                m_startPosition = position;
            }
            else if (up && m_pressed)
            {
                m_pressed = false;
                Vector2 delta = position - m_startPosition;
                // A move of (80, 70) has a length of about 106, over the default 100, so it is
                // reported.
                if (delta.magnitude >= minSwipeLength && OnSwipeDetected != null)
                {
                    OnSwipeDetected(GetDirection(delta));
                }
            }
        }

        /// <summary>
        /// The cardinal or diagonal direction closest to the given movement.
        /// </summary>
        private static Swipe GetDirection(Vector2 delta)
        {
            Vector2 normal = delta.normalized;
            Swipe[] swipes = { Swipe.Up, Swipe.Down, Swipe.Right, Swipe.Left, Swipe.UpRight, Swipe.UpLeft, Swipe.DownRight, Swipe.DownLeft };
            Vector2[] directions = { CardinalDirection.Up, CardinalDirection.Down, CardinalDirection.Right, CardinalDirection.Left,
                CardinalDirection.UpRight, CardinalDirection.UpLeft, CardinalDirection.DownRight, CardinalDirection.DownLeft };
            Swipe best = Swipe.None;
            // Dot products of unit vectors lie between -1 and 1, so the first direction always
            // beats MinValue. On a tie, the earlier entry wins.
            float bestDot = float.MinValue;
            for (int i = 0; i < directions.Length; i++)
            {
                // Each direction is normalized here, so diagonals compare fairly whatever their
                // stored length.
                float dot = Vector2.Dot(normal, directions[i].normalized);
                if (dot > bestDot)
                {
                    bestDot = dot;
                    best = swipes[i];
                }
            }
            return best;
        }
    }
}
