using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A straight line from where the stroke began to the finger; it is redrawn on every move.
	/// </summary>
	public class LineTool : Tool
	{
		public LineTool()
		{
		}

		public LineTool(int id, int size, float hardness) : base(id, size, hardness)
		{
		}

		public Vector2 beginPixel { get; set; }

		public override void OnDrawingBegin(Vector2 pixel)
		{
			beginPixel = pixel;
			base.OnDrawingBegin(pixel);
		}

		/// <summary>
		/// Without a begin (startPixel set by the caller) the line runs from startPixel.
		/// </summary>
		public override void OnDraw(Vector2 pixel)
		{
			if (!m_hasDrawn)
			{
				beginPixel = startPixel;
			}
			ClearDrawing();
			DrawLine(beginPixel, pixel);
			m_hasDrawn = true;
		}

		protected virtual void DrawLine(Vector2 from, Vector2 to)
		{
			DrawSegment(from, to);
		}
	}
}
