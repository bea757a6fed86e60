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

        /// <summary>
        /// A page just loaded draws on its top layer: the board is scaled to it and the art toolbox opens.
        /// </summary>
        public override List<OutputCommand> GetStartDocumentCommands()
        {
            var doc = (PaintingPagesDocument)activeDocument;
            doc.defaultDrawingLayerId = doc.selectedLayerId;
            List<OutputCommand> result = new ScaleBoardIC().Invoke(this);
            result.AddRange(new CreateAndInitArtToolboxIC(false).Invoke(this));
            return result;
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof(PaintingPagesDocument);
        }
    }
}
