using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SelectDrawingModeOC : OutputCommand
	{
		public SelectDrawingModeOC()
		{
		}

		public SelectDrawingModeOC(DrawingMode drawingMode, int maskLayerId = -1, int tick = 0) : base(tick)
		{
			this.drawingMode = drawingMode;
			this.maskLayerId = maskLayerId;
		}

		public DrawingMode drawingMode { get; set; }

		/// <summary>
		/// The layer whose opaque pixels bound the drawing in the masked modes; -1 for none.
		/// </summary>
		public int maskLayerId { get; set; }
	}
}
