using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A round brush whose paint is thinned by an opacity texture tiled over the picture.
	/// </summary>
	public class CircleBrushTexturedTool : Tool
	{
		public CircleBrushTexturedTool()
		{
		}

		public CircleBrushTexturedTool(int id, int size, float hardness, Texture2D opacityTexture) : base(id, size, hardness)
		{
			this.opacityTexture = opacityTexture;
		}

		public Texture2D opacityTexture { get; set; }

		protected override void Plot(int x, int y, float coverage)
		{
			if (opacityTexture != null && opacityTexture.width > 0 && opacityTexture.height > 0)
			{
				coverage *= opacityTexture.GetPixel(x % opacityTexture.width, y % opacityTexture.height).a;
			}
			base.Plot(x, y, coverage);
		}
	}
}
