using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Base of the drawing tools. The drawing controller prepares a tool before a stroke with the
	/// scratch texture the stroke is painted into, the active layer's texture, the colour and an
	/// optional mask (only pixels where the mask is opaque get paint). A stroke is
	/// OnDrawingBegin, OnDraw…, OnDrawingEnd; the end returns a new texture for the layer (a copy
	/// of the layer with the stroke blended in), or null when nothing was drawn.
	/// </summary>
	public class Tool : SerializableObject
	{
		public Tool()
		{
			hardness = 1f;
		}

		public Tool(int id, int size, float hardness) : base(id)
		{
			this.size = size;
			this.hardness = hardness;
		}

		public int size { get; set; }

		public float hardness { get; set; }

		public int origLayerId { get; set; }

		/// <summary>
		/// Where the next segment of the stroke starts, in texture pixels.
		/// </summary>
		public Vector2 startPixel { get; set; }

		[NoSerialization]
		public Color color { get; set; }

		[NoSerialization]
		public Texture2D drawingTexture { get; set; }

		[NoSerialization]
		public Texture2D layerTexture { get; set; }

		[NoSerialization]
		public Texture2D maskTexture { get; set; }

		protected bool m_hasDrawn;

		public virtual bool DoesNeedActiveLayerForDraw()
		{
			return true;
		}

		public void Prepare(Texture2D drawingTexture, Texture2D layerTexture, int layerId, Color color, Texture2D maskTexture)
		{
			this.drawingTexture = drawingTexture;
			this.layerTexture = layerTexture;
			this.origLayerId = layerId;
			this.color = color;
			this.maskTexture = maskTexture;
		}

		public virtual void OnDrawingBegin(Vector2 pixel)
		{
			startPixel = pixel;
			m_hasDrawn = false;
			DrawSegment(pixel, pixel);
		}

		public virtual void OnDraw(Vector2 pixel)
		{
			DrawSegment(startPixel, pixel);
			startPixel = pixel;
		}

		public virtual Texture2D OnDrawingEnd(Vector2 pixel)
		{
			OnDraw(pixel);
			return Commit();
		}

		public virtual void Release()
		{
			drawingTexture = null;
			layerTexture = null;
			maskTexture = null;
		}

		/// <summary>
		/// The layer texture with the scratch texture blended over it; the scratch is cleared.
		/// </summary>
		protected virtual Texture2D Commit()
		{
			if (!m_hasDrawn || drawingTexture == null)
			{
				return null;
			}
			m_hasDrawn = false;
			var result = CopyOfLayer();
			Layer.MoveTextureToSecondTextureAndClear(drawingTexture, result);
			return result;
		}

		protected Texture2D CopyOfLayer()
		{
			Texture2D result;
			if (layerTexture != null && layerTexture.width == drawingTexture.width && layerTexture.height == drawingTexture.height)
			{
				result = new Texture2D(layerTexture.width, layerTexture.height, TextureFormat.ARGB32, false);
				result.SetPixels(layerTexture.GetPixels());
				result.name = layerTexture.name;
			}
			else
			{
				result = Layer.CreateMonoColorTexture(drawingTexture.width, drawingTexture.height, new Color(0.5f, 0.5f, 0.5f, 0f));
			}
			return result;
		}

		protected void ClearDrawing()
		{
			if (drawingTexture != null)
			{
				drawingTexture.SetPixels(new Color[drawingTexture.width * drawingTexture.height]);
			}
		}

		/// <summary>
		/// Paints one pixel of the scratch texture with the given coverage (0..1).
		/// </summary>
		protected virtual void Plot(int x, int y, float coverage)
		{
			if (drawingTexture == null || x < 0 || y < 0 || x >= drawingTexture.width || y >= drawingTexture.height || coverage <= 0f)
			{
				return;
			}
			if (maskTexture != null)
			{
				int mx = x * maskTexture.width / drawingTexture.width;
				int my = y * maskTexture.height / drawingTexture.height;
				if (maskTexture.GetPixel(mx, my).a < 0.5f)
				{
					return;
				}
			}
			var paint = new Color(color.r, color.g, color.b, color.a * Mathf.Clamp01(coverage));
			var old = drawingTexture.GetPixel(x, y);
			if (old.a < paint.a)
			{
				drawingTexture.SetPixel(x, y, paint);
			}
			m_hasDrawn = true;
		}

		protected virtual void DrawDisc(Vector2 center, float radius)
		{
			radius = Mathf.Max(0.5f, radius);
			int minX = Mathf.FloorToInt(center.x - radius), maxX = Mathf.CeilToInt(center.x + radius);
			int minY = Mathf.FloorToInt(center.y - radius), maxY = Mathf.CeilToInt(center.y + radius);
			float soft = Mathf.Clamp01(hardness);
			for (int y = minY; y <= maxY; y++)
			{
				for (int x = minX; x <= maxX; x++)
				{
					float d = Vector2.Distance(new Vector2(x, y), center);
					if (d > radius)
					{
						continue;
					}
					float coverage = soft >= 1f ? 1f : Mathf.Clamp01((radius - d) / (radius * (1f - soft) + 0.0001f));
					Plot(x, y, coverage);
				}
			}
		}

		/// <summary>
		/// A round-tipped line of discs of the tool's size.
		/// </summary>
		protected virtual void DrawSegment(Vector2 from, Vector2 to)
		{
			float radius = Mathf.Max(1f, size) * 0.5f;
			float length = Vector2.Distance(from, to);
			float step = Mathf.Max(0.5f, radius * 0.5f);
			int steps = Mathf.Max(1, Mathf.CeilToInt(length / step));
			for (int i = 0; i <= steps; i++)
			{
				DrawDisc(Vector2.Lerp(from, to, (float)i / steps), radius);
			}
		}
	}
}
