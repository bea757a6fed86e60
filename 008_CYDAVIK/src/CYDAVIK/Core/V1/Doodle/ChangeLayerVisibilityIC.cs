/*
 * Shows or hides a layer as an undoable command: Execute stores the layer's previous hidden flag
 * and sets the new one, UnExecute restores it, and each sends the resulting state to the view.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ChangeLayerVisibilityIC : InputCommand
    {
		public ChangeLayerVisibilityIC()
		{
		}

        public ChangeLayerVisibilityIC(int layerId, bool newIsHided)
        {
			this.layerId = layerId;
			this.newIsHided = newIsHided;
        }

		public int layerId
		{
			get;
			set;
		}

		public bool newIsHided
		{
			get;
			set;
		}

		public bool oldIsHided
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

			// -1 is resolved to the selected layer once, and that id is kept for UnExecute.
			if (layerId == -1)
			{
				layerId = doc.selectedLayerId;
			}

			var layer = doc.layers.GetById(layerId);
			oldIsHided = layer.isHided;
			layer.isHided = newIsHided;
			// The model stores a hidden flag while the view takes visibility, hence the negation:
			// newIsHided true sends visibility false.
			return	new List<OutputCommand>{new ChangeLayerVisibilityOC(layerId, !layer.isHided)};
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();
			var layer = doc.layers.GetById(layerId);
			layer.isHided = oldIsHided;
			return new List<OutputCommand>{new ChangeLayerVisibilityOC(layerId, !layer.isHided)};
		}
    }
}
