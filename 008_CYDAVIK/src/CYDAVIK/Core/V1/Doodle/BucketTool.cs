using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Flood-fills the area of similar colour under the finger on the layer.
	/// </summary>
	public class BucketTool : Tool
	{
		public BucketTool()
		{
			useTolerance = true;
			tolerance = 32;
		}

		public BucketTool(int id, bool useTolerance, int tolerance) : base(id, 1, 1f)
		{
			this.useTolerance = useTolerance;
			this.tolerance = tolerance;
		}

		public bool useTolerance { get; set; }

		/// <summary>
		/// Largest difference per channel, 0..255, still counted as the same colour.
		/// </summary>
		public int tolerance { get; set; }

		public override void OnDrawingBegin(Vector2 pixel)
		{
			startPixel = pixel;
		}

		public override void OnDraw(Vector2 pixel)
		{
			startPixel = pixel;
		}

		public override Texture2D OnDrawingEnd(Vector2 pixel)
		{
			if (drawingTexture == null && layerTexture == null)
			{
				return null;
			}
			var result = CopyOfLayerOrNull();
			int changed = TextureUtilities.FloodFill(result, (int)pixel.x, (int)pixel.y, color, useTolerance ? tolerance / 255f : 0f);
			return changed > 0 ? result : null;
		}

		private Texture2D CopyOfLayerOrNull()
		{
			if (drawingTexture != null)
			{
				return CopyOfLayer();
			}
			var copy = new Texture2D(layerTexture.width, layerTexture.height, TextureFormat.ARGB32, false);
			copy.SetPixels(layerTexture.GetPixels());
			return copy;
		}
	}
}
