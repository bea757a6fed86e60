using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// One picture layer of a drawing document: its texture, where it sits in the document (rect),
	/// which part of the texture it shows (textureRect; all zero = the whole texture) and its tint.
	/// </summary>
	public class Layer : SerializableObject
	{
		private static int s_lastId;

		public Layer()
		{
			color = Color.white;
		}

		[NoSerialization]
		public Texture2D texture { get; set; }

		public Rect rect { get; set; }

		public Rect textureRect { get; set; }

		public Color color { get; set; }

		public bool isHided { get; set; }

		public bool isPaintedCorrectly { get; set; }

		/// <summary>
		/// A new layer with a fresh id; without a texture a transparent one of the rect size is made.
		/// </summary>
		public static Layer CreateLayer(Rect rect, Texture2D texture, Color color, bool isHided = false)
		{
			var layer = new Layer();
			layer.id = ++s_lastId;
			layer.rect = rect;
			layer.texture = texture != null ? texture : CreateMonoColorTexture((int)rect.width, (int)rect.height, new Color(0.5f, 0.5f, 0.5f, 0f));
			layer.color = color;
			layer.isHided = isHided;
			return layer;
		}

		public static Layer CreateLayer(Rect rect, Texture2D texture)
		{
			return CreateLayer(rect, texture, Color.white);
		}

		/// <summary>
		/// Keeps generated ids above the ids of layers loaded or added by hand.
		/// </summary>
		public static void ReserveId(int id)
		{
			if (id > s_lastId)
			{
				s_lastId = id;
			}
		}

		public static Texture2D CreateMonoColorTexture(int width, int height, Color color)
		{
			var texture = new Texture2D(Mathf.Max(1, width), Mathf.Max(1, height), TextureFormat.ARGB32, false);
			var pixels = new Color[texture.width * texture.height];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = color;
			}
			texture.SetPixels(pixels);
			texture.Apply();
			return texture;
		}

		/// <summary>
		/// "Over" blending of an upper pixel onto a lower one.
		/// </summary>
		public static Color MixPixel(Color up, Color down)
		{
			float a = up.a + down.a * (1f - up.a);
			if (a <= 0f)
			{
				return new Color(down.r, down.g, down.b, 0f);
			}
			return new Color(
				(up.r * up.a + down.r * down.a * (1f - up.a)) / a,
				(up.g * up.a + down.g * down.a * (1f - up.a)) / a,
				(up.b * up.a + down.b * down.a * (1f - up.a)) / a,
				a);
		}

		/// <summary>
		/// Blends the upper layer (tinted by its colour) over the lower one into a new layer that
		/// covers both rects.
		/// </summary>
		public static Layer MergeTwoLayers(Layer layerUp, Layer layerDown)
		{
			var rect = CanvasExtensions.GetEmbracingRect(layerUp.rect, layerDown.rect);
			var merged = CreateMonoColorTexture((int)rect.width, (int)rect.height, new Color(0.5f, 0.5f, 0.5f, 0f));
			DrawLayerOver(layerDown, merged, rect);
			DrawLayerOver(layerUp, merged, rect);
			merged.Apply();
			var result = CreateLayer(rect, merged, Color.white);
			result.name = "merTwo: " + layerUp.id + "+" + layerDown.id;
			return result;
		}

		private static void DrawLayerOver(Layer layer, Texture2D target, Rect targetRect)
		{
			var source = layer.texture;
			var texRect = layer.textureRect == default(Rect) ? new Rect(0, 0, source.width, source.height) : layer.textureRect;
			int minX = (int)(layer.rect.x - targetRect.x);
			int minY = (int)(layer.rect.y - targetRect.y);
			int w = (int)layer.rect.width;
			int h = (int)layer.rect.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int tx = minX + x, ty = minY + y;
					if (tx < 0 || ty < 0 || tx >= target.width || ty >= target.height)
					{
						continue;
					}
					int sx = (int)(texRect.x + x * texRect.width / w);
					int sy = (int)(texRect.y + y * texRect.height / h);
					var c = source.GetPixel(sx, sy) * layer.color;
					target.SetPixel(tx, ty, MixPixel(c, target.GetPixel(tx, ty)));
				}
			}
		}

		/// <summary>
		/// Blends the texture (of the layer's size) over this layer's texture.
		/// </summary>
		public void MergeUp(Texture2D textureAbove, BlendMode blendMode)
		{
			MergeTwoTextureByShader(textureAbove, texture, blendMode, texture);
		}

		/// <summary>
		/// Blends source over destination pixel by pixel and writes the result into output (all of
		/// the same size; output may be the destination itself).
		/// </summary>
		public static void MergeTwoTextureByShader(Texture2D source, Texture2D destination, BlendMode blendMode, Texture2D output)
		{
			var up = source.GetPixels();
			var down = destination.GetPixels();
			int count = Mathf.Min(up.Length, down.Length);
			var result = new Color[down.Length];
			for (int i = 0; i < down.Length; i++)
			{
				result[i] = i < count ? Blend(up[i], down[i], blendMode) : down[i];
			}
			output.SetPixels(result);
			output.Apply();
		}

		private static Color Blend(Color up, Color down, BlendMode blendMode)
		{
			switch (blendMode)
			{
				case BlendMode.MULT:
					return Color.Lerp(down, down * up, up.a);
				case BlendMode.ADD:
					return Color.Lerp(down, down + up, up.a);
				default:
					return MixPixel(up, down);
			}
		}

		/// <summary>
		/// Blends the drawn pixels of source onto destination, then clears source to transparent.
		/// </summary>
		public static void MoveTextureToSecondTextureAndClear(Texture2D source, Texture2D destination)
		{
			MergeTwoTextureByShader(source, destination, BlendMode.NORMAL, destination);
			var clear = new Color[source.width * source.height];
			source.SetPixels(clear);
			source.Apply();
		}

		public override string ToString()
		{
			return string.Format("Layer:{0}:{1}", id, name);
		}
	}
}
