/*
 * Input command that removes a layer from the drawing document and keeps it for undo. Execute
 * resolves -1 to the selected layer, deletes that layer and emits DeleteLayerOC. UnExecute adds
 * the kept layer back and emits AddLayerOC at the document size, then SelectLayerOC, so the
 * restored layer ends up selected.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.PaintByMVC

{
    public class DeletePaintByLayerIC : InputCommand
    {
        public DeletePaintByLayerIC()
        {
        }

        public DeletePaintByLayerIC(int layerIndex)
        {
            layerId = layerIndex;
        }

        public int layerId { get; set; }
        public Layer deletedLayer { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, layerId);
        }


        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();

            // -1 stands for the selected layer. The resolved id is written back to layerId, so a
            // replay deletes that same layer.
            if (layerId == -1)
            {
                layerId = doc.selectedLayerId;
            }

            var ocs = new List<OutputCommand>();

            // With no layers nothing is deleted, and deletedLayer keeps its earlier value.
            if (doc.layers.count < 1)
                return ocs;

            // Held in deletedLayer because UnExecute re-adds this exact object.
            deletedLayer = doc.layers.GetById(layerId);

            doc.layers.DeleteChildById(deletedLayer.id);
            
			ocs.Add( new DeleteLayerOC( layerId ) );

            return ocs;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();
            
			doc.layers.Add( deletedLayer );
            
            return new List<OutputCommand>
            {
				new AddLayerOC (deletedLayer, doc.width, doc.height),
                new SelectLayerOC(deletedLayer.id)
            };
         }
    }
}
