using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The filling tool of the masked modes: a tap fills the region mask (or, without one, the
	/// area of like colour) with the colour. The fill ids name its grain textures.
	/// </summary>
	public class TexturingTool : Tool
	{
		public TexturingTool()
		{
		}

		public TexturingTool(int id, List<int> fillTextureIds) : base(id, 1, 1f)
		{
			this.fillTextureIds = fillTextureIds;
		}

		public List<int> fillTextureIds { get; set; }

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
			if (drawingTexture == null)
			{
				return null;
			}
			if (maskTexture == null)
			{
				var copy = CopyOfLayer();
				return TextureUtilities.FloodFill(copy, (int)pixel.x, (int)pixel.y, FillColor(), 0.12f) > 0 ? copy : null;
			}
			var keep = color;
			color = FillColor();
			for (int y = 0; y < drawingTexture.height; y++)
			{
				for (int x = 0; x < drawingTexture.width; x++)
				{
					Plot(x, y, 1f);
				}
			}
			color = keep;
			return Commit();
		}

		protected virtual Color FillColor()
		{
			return color;
		}
	}
}
