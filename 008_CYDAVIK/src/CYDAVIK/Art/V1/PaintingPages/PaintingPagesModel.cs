using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// The colouring-page model: only finished strokes are kept in history for undo.
    /// </summary>
    public class PaintingPagesModel : DrawingModel
    {
        public override List<OutputCommand> EvaluateInputCommand(InputCommand command)
        {
            if (command is UpdateLayerTextureIC && activeDocument != null)
            {
                activeDocument.AddCommandToHistory(command);
            }
            return command.Invoke(this);
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof(PaintingPagesDocument);
        }
    }
}
