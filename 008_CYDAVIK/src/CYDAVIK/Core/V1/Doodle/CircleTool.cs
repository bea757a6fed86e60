using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A circle (an ellipse when the aspect is free) drawn as a polygon of iteration corners.
	/// </summary>
	public class CircleTool : FreePoligoneShapeTool
	{
		public CircleTool()
		{
		}

		public CircleTool(int id, int size, bool keepAspectRatio, bool fromCenter, int iteration, float hardness = 1f)
			: base(id, size, 0f, keepAspectRatio, fromCenter, hardness)
		{
			this.iteration = iteration;
		}

		public int iteration { get; set; }

		public override List<Vector2> CreateRelativePoint()
		{
			relativePoints = GetPointForRegularPolygoneR1In00(Mathf.Max(3, iteration), 0f);
			return relativePoints;
		}
	}
}
