using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// How the drawing code renders: through the GPU (GL) or pixel by pixel on the CPU. Outside the
	/// engine there is no GPU, so the pixel path is the default.
	/// </summary>
	public static class Drawing
	{
		public enum DrawingMode
		{
			GL,
			SCALING_LARGE_LAYER,
			PIXELS
		}

		public static DrawingMode Mode = DrawingMode.SCALING_LARGE_LAYER;

		/// <summary>
		/// Fills the quads given by the vertices (four per quad, y counted from the top of the
		/// target) with the colour and returns the target.
		/// </summary>
		public static Texture2D DrawGLQuads(List<Vector2> vertices, Material material, Color color, Texture2D target, Rect rect, bool clear)
		{
			if (clear)
			{
				FillTextureOneColor(target, new Color32(0, 0, 0, 0));
			}
			for (int q = 0; q + 3 < vertices.Count; q += 4)
			{
				float minX = Mathf.Min(vertices[q].x, vertices[q + 2].x), maxX = Mathf.Max(vertices[q].x, vertices[q + 2].x);
				float minY = Mathf.Min(vertices[q].y, vertices[q + 2].y), maxY = Mathf.Max(vertices[q].y, vertices[q + 2].y);
				for (int y = Mathf.Max(0, (int)minY); y < Mathf.Min(target.height, (int)maxY); y++)
				{
					for (int x = Mathf.Max(0, (int)minX); x < Mathf.Min(target.width, (int)maxX); x++)
					{
						target.SetPixel(x, target.height - 1 - y, color);
					}
				}
			}
			target.Apply();
			return target;
		}

		public static void FillTextureOneColor(Texture2D texture, Color32 color)
		{
			var pixels = new Color32[texture.width * texture.height];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = color;
			}
			texture.SetPixels32(pixels);
			texture.Apply();
		}
	}
}
