using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A filled shape stretched between where the stroke began and the finger (or centred on the
	/// start when fromCenter). The outline comes from CreateRelativePoint: points around the
	/// origin with radius about 1, turned by currentRotation.
	/// </summary>
	public class FreePoligoneShapeTool : Tool
	{
		public FreePoligoneShapeTool()
		{
		}

		public FreePoligoneShapeTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float hardness)
			: base(id, size, hardness)
		{
			this.initialRotation = initialRotation;
			this.keepAspectRatio = keepAspectRatio;
			this.fromCenter = fromCenter;
		}

		public FreePoligoneShapeTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, List<Vector2> vertices)
			: this(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
		{
			relativePoints = vertices;
		}

		public float initialRotation { get; set; }

		/// <summary>
		/// Turn of the shape in radians, set by the shape frame.
		/// </summary>
		public float currentRotation { get; set; }

		public bool keepAspectRatio { get; set; }

		public bool fromCenter { get; set; }

		public List<Vector2> relativePoints { get; set; }

		public Vector2 beginPixel { get; set; }

		public override bool DoesNeedActiveLayerForDraw()
		{
			return false;
		}

		public virtual List<Vector2> CreateRelativePoint()
		{
			if (relativePoints == null || relativePoints.Count < 3)
			{
				relativePoints = GetPointForRegularPolygoneR1In00(4, Mathf.PI / 4);
			}
			return relativePoints;
		}

		/// <summary>
		/// The corners of a regular polygon of radius 1 around (0, 0), the first at the angle.
		/// </summary>
		public List<Vector2> GetPointForRegularPolygoneR1In00(int count, float angle)
		{
			var points = new List<Vector2>();
			for (int i = 0; i < count; i++)
			{
				float a = angle + 2f * Mathf.PI * i / count;
				points.Add(new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
			}
			return points;
		}

		public override void OnDrawingBegin(Vector2 pixel)
		{
			beginPixel = pixel;
			startPixel = pixel;
			m_hasDrawn = false;
		}

		public override void OnDraw(Vector2 pixel)
		{
			if (!m_hasDrawn)
			{
				beginPixel = startPixel;
			}
			ClearDrawing();
			FillPolygon(GetShapeInRect(beginPixel, pixel));
			m_hasDrawn = true;
		}

		/// <summary>
		/// The outline placed in the box the drag spans.
		/// </summary>
		public List<Vector2> GetShapeInRect(Vector2 from, Vector2 to)
		{
			Vector2 half = fromCenter ? new Vector2(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y)) : new Vector2(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y)) * 0.5f;
			if (keepAspectRatio)
			{
				half = Vector2.one * Mathf.Max(half.x, half.y);
			}
			Vector2 center = fromCenter ? from : (from + to) * 0.5f;
			var points = CreateRelativePoint() ?? new List<Vector2>();
			float maxRadius = 0f;
			foreach (var p in points)
			{
				maxRadius = Mathf.Max(maxRadius, Mathf.Abs(p.x), Mathf.Abs(p.y));
			}
			if (maxRadius <= 0f)
			{
				maxRadius = 1f;
			}
			float cos = Mathf.Cos(currentRotation), sin = Mathf.Sin(currentRotation);
			var result = new List<Vector2>();
			foreach (var p in points)
			{
				var r = new Vector2(p.x * cos - p.y * sin, p.x * sin + p.y * cos) / maxRadius;
				result.Add(center + new Vector2(r.x * half.x, r.y * half.y));
			}
			return result;
		}

		/// <summary>
		/// Even-odd scanline fill of the polygon into the scratch texture.
		/// </summary>
		protected void FillPolygon(List<Vector2> polygon)
		{
			if (polygon.Count < 3 || drawingTexture == null)
			{
				return;
			}
			float minY = float.MaxValue, maxY = float.MinValue;
			foreach (var p in polygon)
			{
				minY = Mathf.Min(minY, p.y);
				maxY = Mathf.Max(maxY, p.y);
			}
			var crossings = new List<float>();
			for (int y = Mathf.Max(0, Mathf.FloorToInt(minY)); y <= Mathf.Min(drawingTexture.height - 1, Mathf.CeilToInt(maxY)); y++)
			{
				float sy = y + 0.5f;
				crossings.Clear();
				for (int i = 0; i < polygon.Count; i++)
				{
					var a = polygon[i];
					var b = polygon[(i + 1) % polygon.Count];
					if ((a.y <= sy && b.y > sy) || (b.y <= sy && a.y > sy))
					{
						crossings.Add(a.x + (sy - a.y) / (b.y - a.y) * (b.x - a.x));
					}
				}
				crossings.Sort();
				for (int i = 0; i + 1 < crossings.Count; i += 2)
				{
					for (int x = Mathf.Max(0, Mathf.CeilToInt(crossings[i] - 0.5f)); x <= Mathf.Min(drawingTexture.width - 1, Mathf.FloorToInt(crossings[i + 1] - 0.5f)); x++)
					{
						Plot(x, y, 1f);
					}
				}
			}
		}
	}
}
