using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Picks the layer's colour under the finger into pickedColor; it draws nothing.
	/// </summary>
	public class DropperTool : Tool
	{
		public DropperTool()
		{
		}

		public DropperTool(int id, int size) : base(id, size, 1f)
		{
		}

		public Color pickedColor { get; set; }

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
			if (layerTexture != null)
			{
				pickedColor = layerTexture.GetPixel((int)pixel.x, (int)pixel.y);
			}
			return null;
		}
	}
}
