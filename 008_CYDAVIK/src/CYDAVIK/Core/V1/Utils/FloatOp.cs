using UnityEngine;

namespace CYDAVIK.Core.V1.Utils
{
    public class FloatOp
    {
        /// <summary>
        /// Half-width of the open interval used by IsEqual; values exactly 0.01 apart are not
        /// equal.
        /// </summary>
        public const float EPSILON = 0.01f;
        public const float EPSILON2 = 0.0099f;

        /// <summary>
        /// Extends the Float method "Equals" to make it approximate.
        /// </summary>
        /// <param name="value">V1.</param>
        /// <param name="evaluate">V2.</param>
        public static bool IsEqual(float value, float evaluate)
        {
            // Example: IsEqual(1.005f, 1f) is true, IsEqual(1.02f, 1f) is false. The tolerance is
            // absolute, not relative to magnitude.
            return ((value > evaluate - EPSILON) && (value < evaluate + EPSILON));
        }

        /// <summary>
        /// Evaluation using EPSILON Precision
        /// </summary>
        /// <returns><c>true</c> if this instance is different the specified value evaluate; otherwise, <c>false</c>.</returns>
        public static bool IsDifferent (float value, float evaluate)
		{
			return !IsEqual (value, evaluate);
		}
    }
}
