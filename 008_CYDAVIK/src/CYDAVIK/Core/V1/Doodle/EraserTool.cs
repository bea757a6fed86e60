/*
 * Tool that records a stroke like any other tool, then on commit lowers the alpha of a copy of the
 * layer wherever the stroke covers it.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Rubs out: where the stroke covers the layer, the layer becomes transparent.
	/// </summary>
	public class EraserTool : Tool
	{
		public EraserTool()
		{
		}

		public EraserTool(int id, int size, float hardness) : base(id, size, hardness)
		{
		}

		protected override Texture2D Commit()
		{
			// Nothing drawn since the last commit gives null.
			if (!m_hasDrawn || drawingTexture == null)
			{
				return null;
			}
			// Reset before the work, so a second commit without new drawing returns null.
			m_hasDrawn = false;
			var result = CopyOfLayer();
			var stroke = drawingTexture.GetPixels();
			var pixels = result.GetPixels();
			// Pixels pair up by index; the loop stops at the shorter array.
			for (int i = 0; i < pixels.Length && i < stroke.Length; i++)
			{
				if (stroke[i].a > 0f)
				{
					var c = pixels[i];
					// Alpha is scaled by what the stroke leaves: layer alpha 0.8 under stroke
					// alpha 0.5 becomes 0.4, and full stroke alpha gives 0.
					pixels[i] = new Color(c.r, c.g, c.b, c.a * (1f - stroke[i].a));
				}
			}
			result.SetPixels(pixels);
			result.Apply();
			ClearDrawing();
			return result;
		}

		protected override void Plot(int x, int y, float coverage)
		{
			var keep = color;
			// The stroke is plotted in white and the tool's colour restored afterwards; Commit
			// reads only the stroke's alpha.
			color = Color.white;
			base.Plot(x, y, coverage);
			color = keep;
		}
	}
}
