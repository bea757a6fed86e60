/*
 * Builds a star outline by asking for a regular polygon with twice as many points as rays, then
 * pulling every odd-indexed point toward the origin. The result is kept in relativePoints as well
 * as returned.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A star with numberOfRay points; the inner corners sit at relativeInnerRadius.
	/// </summary>
	public class StarTool : FreePoligoneShapeTool
	{
		public StarTool()
		{
		}

		public StarTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius, float hardness)
			: base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
		{
			this.numberOfRay = numberOfRay;
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public int numberOfRay { get; set; }

		public float relativeInnerRadius { get; set; }

		public override List<UnityEngine.Vector2> CreateRelativePoint()
		{
			// With numberOfRay 5, 10 points are asked for. Indices 1, 3, 5, 7 and 9 are multiplied
			// by relativeInnerRadius, so 0.5 halves their distance from the origin, while the even
			// indices, the tips, stay where they are.
			relativePoints = GetPointForRegularPolygoneR1In00(2 * numberOfRay, initialRotation);
			for (int i = 1; i < relativePoints.Count; i += 2)
			{
				relativePoints[i] = relativePoints[i] * relativeInnerRadius;
			}
			return relativePoints;
		}
	}
}
