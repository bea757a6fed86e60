/*
 * Line tool that draws a straight line as round dots stepped evenly along it.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A straight line of round dots of dotSize, spacing pixels apart.
	/// </summary>
	public class DotLineTool : LineTool
	{
		public DotLineTool()
		{
		}

		public DotLineTool(int id, int size, int dotSize, int firstGap, int spacing) : base(id, size, 1f)
		{
			this.dotSize = dotSize;
			this.firstGap = firstGap;
			this.spacing = spacing;
		}

		public int dotSize { get; set; }

		public int firstGap { get; set; }

		public int spacing { get; set; }

		protected override void DrawLine(Vector2 from, Vector2 to)
		{
			float length = Vector2.Distance(from, to);
			// The step is at least 1, so the loop always ends.
			float step = Mathf.Max(1f, dotSize + spacing);
			// A zero-length line keeps a zero direction and draws one dot at from.
			var dir = length > 0f ? (to - from) / length : Vector2.zero;
			// Length 10, dotSize 2 and spacing 3 give a step of 5 and dots at 0, 5 and 10, since
			// the end point is included.
			for (float d = 0f; d <= length; d += step)
			{
				DrawDisc(from + dir * d, Mathf.Max(1f, dotSize) * 0.5f);
			}
		}
	}
}
