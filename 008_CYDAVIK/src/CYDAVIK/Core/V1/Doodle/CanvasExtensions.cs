using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	public static class CanvasExtensions
	{
		/// <summary>
		/// The smallest rect holding both rects.
		/// </summary>
		public static Rect GetEmbracingRect(Rect a, Rect b)
		{
			return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin), Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
		}
	}
}
