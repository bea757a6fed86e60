/*
 * Attaches a new DotToDotDocument to the model, which must be a DotToDotModel; otherwise the
 * as-cast yields null and the assignment throws. The command list is built in order:
 * StartActivityOC for the document, then a layer, tool container and tool, red in colour slot 0
 * and blue in slot 1, and last the model's start-document commands.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotCreateNewDocumentIC : CreateNewDrawingDocumentIC
    {
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DotToDotModel dtdModel = modelBase as DotToDotModel;
            DotToDotDocument dtdDocument = new DotToDotDocument();

            dtdModel.activeDocument = dtdDocument;

            // Build commands
            List<OutputCommand> outputCommands = new List<OutputCommand>();
            outputCommands.Add(new StartActivityOC(dtdModel.activeDocument));
            outputCommands.AddRange(new AddLayerIC().Invoke(dtdModel));
            outputCommands.AddRange(new SelectToolContainerIC().Invoke(dtdModel));
            outputCommands.AddRange(new SelectToolIC().Invoke(dtdModel));
            outputCommands.AddRange(new SelectColorIC(0, Color.red).Invoke(dtdModel));
            outputCommands.AddRange(new SelectColorIC(1, Color.blue).Invoke(dtdModel));
            outputCommands.AddRange(dtdModel.GetStartDocumentCommands());
            return outputCommands;
        }
    }
}
