/*
 * Drawing model for free draw. Input commands of the UpdateLayerTextureIC family go into the
 * active document's history before they run; other commands run unrecorded. On document start it
 * resets the hand, layer list, tool container, pencil, red foreground colour, layer visibility,
 * history, layer selection and drawing mode.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawModel : DrawingModel
    {
        /// <summary>
        /// Ids used on document start for the normal tool container, the pencil and the foreground
        /// colour slot, each 0.
        /// </summary>
        private const int TOOL_CONTAINER_ID_NORMAL = 0;
        private const int FOREGROUND_COLOR_ID = 0;
        private const int PENCIL_ID = 0;

        public FreeDrawModel() { }

        private bool IsCommandForHistory(InputCommand command)
        {
            return (command is UpdateLayerTextureIC);
        }

        public override List<OutputCommand> EvaluateInputCommand(InputCommand command)
        {
            if (IsCommandForHistory(command))
            {
                // The history is updated before the command changes the document.
                activeDocument.AddCommandToHistory(command);
            }

            var result = command.Invoke(this);

            return result;
        } // end of EvaluateInputCommand()

        public override List<OutputCommand> GetStartDocumentCommands()
        {
            List<OutputCommand> result = new List<OutputCommand>();
            FreeDrawDocument doc = activeDocument as FreeDrawDocument;

            result.Add(new SwapHandOC(false));
            result.Add(new UpdateLayersListOC(doc.selectedLayerId, doc.layers));
            result.AddRange(new SelectToolContainerIC(TOOL_CONTAINER_ID_NORMAL).Invoke(this)); 
            result.AddRange(new SelectToolIC(PENCIL_ID).Invoke(this));
            result.AddRange(new SelectColorIC(FOREGROUND_COLOR_ID, Color.red).Invoke(this));
            // Every layer is made visible again for the new document.
            foreach (KeyValuePair<int, Layer> item in doc.layers.children)
            {
                item.Value.isHided = false;
            }
            // Cleared after the other start-up steps, so a new document begins with an empty
            // history.
            result.AddRange(new ClearHistoryIC().Invoke(this));
            result.AddRange(new SelectLayerIC().Invoke(this));
            result.AddRange(new SelectDrawingModeIC(DrawingMode.NORMAL).Invoke(this)); //to unselect fill tool

            return result;
        } // end of GetStartDocumentCommands()

        /// <summary>
        /// Tells the base which document type belongs to this model.
        /// </summary>
        public override Type GetRecomendedDocumentType()
        {
            return typeof(FreeDrawDocument);
        }
    } // end of class FreeDrawModel

} // end of namespace CYDAVIK.Art.V1.FreeDraw
