/*
 * An input command that marks one drawing layer as correctly painted. It emits a
 * ChangeLayerByColorFillingOC carrying the layer id and new color for the view side to apply.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class ChangeLayerByColorFillingIC : InputCommand
    {
        public ChangeLayerByColorFillingIC() { }

        public ChangeLayerByColorFillingIC(int layerId, Color newColor)
        {
            this.layerId = layerId;
            this.newColor = newColor;
        }

        public int layerId { get; set; }
        public Color oldColor { get; set; }
        public Color newColor { get; set; }

        public override string ToString()
        {
            // Logs as the type name and the layer id, for example "ChangeLayerByColorFillingIC:3".
            return string.Format("{0}:{1}", GetType().Name, layerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DrawingModel drawingModel = modelBase as DrawingModel;
            DrawingDocument drawingDocument = drawingModel.GetDrawingDocument();

            if (layerId == -1)
            {
                // A layer id of -1 means the currently selected layer. The resolved id is written
                // back into the command, so the output command and later reads carry the real id.
                layerId = drawingDocument.selectedLayerId;
            }

            // The lookup goes by layer id, not by position in the layer list.
            Layer layer = drawingDocument.layers.GetById(layerId);
            layer.isPaintedCorrectly = true;

            return new List<OutputCommand>()
            {
                new ChangeLayerByColorFillingOC(layerId, newColor)
            };
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();
            return outputCommands;
        }
    }
}
