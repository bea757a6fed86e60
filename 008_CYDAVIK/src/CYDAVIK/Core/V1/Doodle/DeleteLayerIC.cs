using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Undoable: deletes a layer (the selected one when no id is given); the highest layer left is
	/// selected. Undo puts the layer back and selects it again.
	/// </summary>
	public class DeleteLayerIC : InputCommand
	{
		public DeleteLayerIC()
		{
			layerId = -1;
		}

		public DeleteLayerIC(int layerId)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }

		public Layer deletedLayer { get; set; }

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			int id = layerId >= 0 ? layerId : doc.selectedLayerId;
			deletedLayer = doc.layers.GetById(id);
			if (deletedLayer == null)
			{
				return new List<OutputCommand>();
			}
			layerId = id;
			doc.layers.DeleteChildById(id);
			doc.selectedLayerId = doc.layers.GetMaxId();
			return new List<OutputCommand> { new DeleteLayerOC(id), new SelectLayerOC(doc.selectedLayerId) };
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			if (deletedLayer == null)
			{
				return new List<OutputCommand>();
			}
			doc.layers.Add((SerializableObject)deletedLayer);
			doc.selectedLayerId = deletedLayer.id;
			return new List<OutputCommand> { new AddLayerOC(deletedLayer, doc.width, doc.height), new SelectLayerOC(deletedLayer.id) };
		}
	}
}
