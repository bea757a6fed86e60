/*
 * Line tool that splits each straight line into dashes and gaps along its length and draws every
 * dash as a solid segment.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A straight line drawn as dashes: dashLength pixels painted, gapLength left out.
	/// </summary>
	public class DashLineTool : LineTool
	{
		public DashLineTool()
		{
		}

		public DashLineTool(int id, int size, int dashLength, int gapLength, int firstGap) : base(id, size, 1f)
		{
			this.dashLength = dashLength;
			this.gapLength = gapLength;
			this.firstGap = firstGap;
		}

		public int dashLength { get; set; }

		public int gapLength { get; set; }

		public int firstGap { get; set; }

		protected override void DrawLine(Vector2 from, Vector2 to)
		{
			float length = Vector2.Distance(from, to);
			// A line under one pixel, or a dash plus gap of zero or less, is drawn solid; with a
			// zero period the loop below would never end.
			if (length < 1f || dashLength + gapLength <= 0)
			{
				DrawSegment(from, to);
				return;
			}
			var dir = (to - from) / length;
			// Length 10, dash 3 and gap 2 give dashes from 0 to 3 and from 5 to 8, each clipped to
			// the line's end.
			for (float d = 0f; d < length; d += dashLength + gapLength)
			{
				DrawSegment(from + dir * d, from + dir * Mathf.Min(length, d + dashLength));
			}
		}
	}
}
