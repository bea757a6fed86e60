using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	public static class TextureUtilities
	{
		/// <summary>
		/// Paints the colour into the target where the mask pixels (maskWidth x maskHeight, read
		/// from the mask's texture rect) are opaque, scaled into rect (target pixels). The
		/// secondary map, when given, keeps for each mask pixel the colour written.
		/// </summary>
		public static void FillByTexture(Rect rect, int width, int height, Color color, ref Color[] maskPixels, ref Color32[] secondaryColorMap,
			Texture2D target, int maskWidth, int maskHeight, FillingTextureRotation rotation, bool apply)
		{
			if (maskPixels == null || target == null || width <= 0 || height <= 0)
			{
				return;
			}
			int w = Mathf.Min(width, maskWidth);
			int h = Mathf.Min(height, maskHeight);
			if (maskPixels.Length < w * h)
			{
				h = maskPixels.Length / Mathf.Max(1, w);
			}
			int targetW = Mathf.Max(1, (int)rect.width), targetH = Mathf.Max(1, (int)rect.height);
			for (int ty = 0; ty < targetH; ty++)
			{
				int my = ty * h / targetH;
				for (int tx = 0; tx < targetW; tx++)
				{
					int mx = tx * w / targetW;
					var mask = maskPixels[my * w + mx];
					if (mask.a <= 0.5f)
					{
						continue;
					}
					int x = (int)rect.x + tx, y = (int)rect.y + ty;
					if (x < 0 || y < 0 || x >= target.width || y >= target.height)
					{
						continue;
					}
					target.SetPixel(x, y, color);
					if (secondaryColorMap != null && my * w + mx < secondaryColorMap.Length)
					{
						secondaryColorMap[my * w + mx] = color;
					}
				}
			}
			if (apply)
			{
				target.Apply();
			}
		}

		/// <summary>
		/// Flood fill of the region of similar colour around (x, y); returns the pixels changed.
		/// </summary>
		public static int FloodFill(Texture2D texture, int x, int y, Color color, float tolerance)
		{
			if (x < 0 || y < 0 || x >= texture.width || y >= texture.height)
			{
				return 0;
			}
			int w = texture.width, h = texture.height;
			var pixels = texture.GetPixels();
			var seed = pixels[y * w + x];
			var done = new bool[pixels.Length];
			var stack = new System.Collections.Generic.Stack<int>();
			stack.Push(y * w + x);
			int changed = 0;
			while (stack.Count > 0)
			{
				int i = stack.Pop();
				if (done[i] || !IsSimilar(pixels[i], seed, tolerance))
				{
					continue;
				}
				done[i] = true;
				pixels[i] = color;
				changed++;
				int px = i % w, py = i / w;
				if (px > 0) stack.Push(i - 1);
				if (px < w - 1) stack.Push(i + 1);
				if (py > 0) stack.Push(i - w);
				if (py < h - 1) stack.Push(i + w);
			}
			texture.SetPixels(pixels);
			texture.Apply();
			return changed;
		}

		private static bool IsSimilar(Color a, Color b, float tolerance)
		{
			if (a.a <= 0.01f && b.a <= 0.01f)
			{
				return true;
			}
			return Mathf.Abs(a.r - b.r) <= tolerance && Mathf.Abs(a.g - b.g) <= tolerance && Mathf.Abs(a.b - b.b) <= tolerance && Mathf.Abs(a.a - b.a) <= tolerance;
		}
	}
}
