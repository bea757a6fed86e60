using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Fills like the texturing tool, always with its own colour (white rubs a region out).
	/// </summary>
	public class EraserFillTool : TexturingTool
	{
		public EraserFillTool()
		{
		}

		public EraserFillTool(int id, Color fillColor) : base(id, null)
		{
			this.fillColor = fillColor;
		}

		public Color fillColor { get; set; }

		protected override Color FillColor()
		{
			return fillColor;
		}
	}
}
