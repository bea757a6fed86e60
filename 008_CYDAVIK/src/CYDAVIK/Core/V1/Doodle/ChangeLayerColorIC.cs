/*
 * Sets one layer's color as an undoable command. Execute remembers the previous color so UnExecute
 * can put it back, and both directions tell the view the layer's resulting color.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ChangeLayerColorIC : InputCommand
    {
		public ChangeLayerColorIC()
		{
		}

        public ChangeLayerColorIC(int layerId, Color newColor)
        {
			this.layerId = layerId;
			this.newColor = newColor;
        }

		public int layerId
		{
			get;
			set;
		}

		public Color oldColor
		{
			get;
			set;
		}

		public Color newColor
		{
			get;
			set;
		}

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, layerId);
        }

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();
			// An id of -1 means the selected layer. The resolved id is stored, so UnExecute and
			// redo act on that layer even if the selection later changes.
			if (layerId == -1)
			{
				layerId = doc.selectedLayerId;
			}
			var layer = doc.layers.GetById(layerId);
			oldColor = layer.color;
			layer.color = newColor;
			return new List<OutputCommand>{new ChangeLayerColorOC(layerId, layer.color)};
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();
			var layer = doc.layers.GetById(layerId);
			layer.color = oldColor;
			return new List<OutputCommand>{new ChangeLayerColorOC(layerId, layer.color)};
		}
    }
}
