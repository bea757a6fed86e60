using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// A stroke to play back: points in texture pixels, walked at even speed in duration seconds.
    /// </summary>
    public class AnimationData
    {
        public AnimationData(List<Vector3> positions, float duration)
        {
            this.positions = positions;
            this.duration = duration;
        }

        public List<Vector3> positions { get; private set; }

        public float duration { get; private set; }

        public Vector3 GetStartPosition()
        {
            return positions[0];
        }

        public Vector3 GetEndPosition()
        {
            return positions[positions.Count - 1];
        }

        /// <summary>
        /// The point at a share (0..1) of the whole path length.
        /// </summary>
        public Vector3 GetPosition(float progress)
        {
            float total = 0f;
            for (int i = 1; i < positions.Count; i++)
            {
                total += Vector3.Distance(positions[i - 1], positions[i]);
            }
            float target = Mathf.Clamp01(progress) * total;
            for (int i = 1; i < positions.Count; i++)
            {
                float length = Vector3.Distance(positions[i - 1], positions[i]);
                if (target <= length && length > 0f)
                {
                    return Vector3.Lerp(positions[i - 1], positions[i], target / length);
                }
                target -= length;
            }
            return GetEndPosition();
        }
    }
}
