/*
 * Shape tool whose relative points are the four corners of a square, with no rotation, no aspect
 * lock and no drawing from the centre.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A filled rectangle spanning the drag.
	/// </summary>
	public class RectTool : FreePoligoneShapeTool
	{
		public RectTool()
		{
		}

		public RectTool(int id, int size) : base(id, size, 0f, false, false, 1f)
		{
		}

		public override List<Vector2> CreateRelativePoint()
		{
			// Corners of a 2 by 2 square centred on the origin, going from bottom left through
			// bottom right and top right to top left.
			relativePoints = new List<Vector2> { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
			return relativePoints;
		}
	}
}
