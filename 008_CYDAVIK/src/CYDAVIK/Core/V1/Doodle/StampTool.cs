using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Puts one round stamp of its size where the finger is lifted.
	/// </summary>
	public class StampTool : Tool
	{
		public StampTool()
		{
		}

		public StampTool(int id, int size) : base(id, size, 1f)
		{
		}

		public override void OnDrawingBegin(Vector2 pixel)
		{
			startPixel = pixel;
			m_hasDrawn = false;
		}

		public override void OnDraw(Vector2 pixel)
		{
			startPixel = pixel;
		}

		public override Texture2D OnDrawingEnd(Vector2 pixel)
		{
			DrawDisc(pixel, Mathf.Max(1f, size) * 0.5f);
			return Commit();
		}
	}
}
