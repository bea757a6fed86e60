using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Selects the layer strokes go to; without an id, the topmost (highest id) layer. Not kept
	/// in history.
	/// </summary>
	public class SelectLayerIC : InputCommand
	{
		public SelectLayerIC()
		{
			layerId = -1;
		}

		public SelectLayerIC(int layerId)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			int id = layerId >= 0 ? layerId : doc.layers.GetMaxId();
			if (doc.layers.GetById(id) == null)
			{
				return new List<OutputCommand>();
			}
			doc.selectedLayerId = id;
			return new List<OutputCommand> { new SelectLayerOC(id) };
		}
	}
}
