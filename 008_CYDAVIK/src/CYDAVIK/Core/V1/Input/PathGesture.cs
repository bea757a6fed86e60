/*
 * Keeps the static state of one dot-to-dot gesture, shared by every dot. StartTrackingGesture sets
 * the segment and resets the counters. Each GestureAccuracy call then compares a pointer position
 * against the previous sample and the segment length. It reports whether the gesture is still on
 * track and whether the end dot was reached.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Input
{
    public class PathGesture
    {
        /// <summary>
        /// The end dot counts as reached within 5 world units.
        /// </summary>
        private static readonly float ENDPOINT_DISTANCE_THRESHOLD = 5f;

        private static float totalDistance;
        private static float travelledDistance;
        private static float currentDistance;
        private static float previousDistance;
        private static float accuracy;
        private static Vector3 previousPosition;

        public static Dot startPoint;
        public static Dot endPoint;

        public static void StartTrackingGesture(Dot a, Dot b, float acc = 0.1f, float scale = 1f)
        {
            totalDistance = Vector3.Distance(a.transform.position, b.transform.position);
            currentDistance = totalDistance;
            travelledDistance = 0;
            startPoint = a;
            endPoint = b; 
            accuracy = acc;
            // The first sample's travelled distance is measured from the start dot.
            previousPosition = a.transform.position;
        }

        // return second boolean true if end point is reached
        public static bool[] GestureAccuracy(Vector3 currentPos)
        {
            previousDistance = currentDistance;
            currentDistance = Vector3.Distance(currentPos, endPoint.transform.position);
            travelledDistance += Vector3.Distance(previousPosition, currentPos);

            previousPosition = currentPos;
            // Distance to the end may rise by at most the accuracy fraction over the last sample,
            // and the total path may exceed the straight length by at most that fraction. With 100
            // units and 0.1, a path up to 110 passes, and moving from 50 to 56 away fails because
            // 56 is not below 55.
            if (currentDistance < previousDistance + (previousDistance * accuracy)
                && travelledDistance < totalDistance + (totalDistance * accuracy))
            {
                var dist = Vector3.Distance(currentPos, endPoint.transform.position);
                if (dist < ENDPOINT_DISTANCE_THRESHOLD)
                {
                    return new bool[2] { true, true };
                }
                else
                { 
                    return new bool[2] { true, false };
                }
            }
            return new bool[2] { false, false };
        }
    }
}
