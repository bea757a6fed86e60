using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A rhombus: corners on the middles of the box sides.
	/// </summary>
	public class RombTool : FreePoligoneShapeTool
	{
		public RombTool()
		{
		}

		public RombTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter)
			: base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
		{
		}

		public override List<Vector2> CreateRelativePoint()
		{
			relativePoints = GetPointForRegularPolygoneR1In00(4, initialRotation);
			return relativePoints;
		}
	}
}
