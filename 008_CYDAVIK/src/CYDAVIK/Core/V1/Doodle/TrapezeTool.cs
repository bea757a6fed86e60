using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A trapeze with a full-width base; the top is topWidth of the base and height of the box.
	/// </summary>
	public class TrapezeTool : FreePoligoneShapeTool
	{
		public TrapezeTool()
		{
		}

		public TrapezeTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float topWidth, float relativeHeight)
			: base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
		{
			this.topWidth = topWidth;
			this.relativeHeight = relativeHeight;
		}

		public float topWidth { get; set; }

		public float relativeHeight { get; set; }

		public override List<Vector2> CreateRelativePoint()
		{
			relativePoints = new List<Vector2> { new Vector2(-1, -relativeHeight), new Vector2(1, -relativeHeight), new Vector2(topWidth, relativeHeight), new Vector2(-topWidth, relativeHeight) };
			return relativePoints;
		}
	}
}
