using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Switches between free drawing and the masked drawing and filling modes. Not kept in history.
	/// </summary>
	public class SelectDrawingModeIC : InputCommand
	{
		public SelectDrawingModeIC()
		{
			maskLayerId = -1;
		}

		public SelectDrawingModeIC(DrawingMode drawingMode, int maskLayerId = -1)
		{
			this.drawingMode = drawingMode;
			this.maskLayerId = maskLayerId;
		}

		public DrawingMode drawingMode { get; set; }

		public int maskLayerId { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			return new List<OutputCommand> { new SelectDrawingModeOC(drawingMode, maskLayerId) };
		}
	}
}
