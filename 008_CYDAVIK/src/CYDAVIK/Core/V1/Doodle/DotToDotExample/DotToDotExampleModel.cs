/*
 * Drawing model for the dot-to-dot game. It exposes the active document as a DotToDotDocument and
 * adds tool and colour selections to the document start sequence. On a difficulty change, it
 * resets the layers, the tool, the auto-drawing mode and the dot progress.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class DotToDotExampleModel : DrawingModel {
        public DotToDotDocument GetDotToDotDocument() {
            // Returns null when no document is active or the active document is of another type.
            return activeDocument as DotToDotDocument;
        }

        public override List<OutputCommand> GetStartDocumentCommands() {
            List<OutputCommand> result = base.GetStartDocumentCommands();
            result.AddRange(new SelectToolContainerIC(Int32.MinValue).Invoke(this));
            result.AddRange(new SelectToolIC(Int32.MinValue).Invoke(this));
            // Colour slots 0 and 1 are set to red and blue.
            result.AddRange(new SelectColorIC(0, Color.red).Invoke(this));
            result.AddRange(new SelectColorIC(1, Color.blue).Invoke(this));
            // Tool 4 is selected last, so it replaces the earlier selection.
            result.AddRange(new SelectToolIC(4).Invoke(this));
            return result;
        }

        public override List<OutputCommand> GetChangeLevelDifficultyCommands(int levelDifficulty) {
            List<OutputCommand> result = base.GetChangeLevelDifficultyCommands(levelDifficulty);
            // Both casts give null if the controller or document has another type, and the calls
            // below then fail.
            DotToDotDrawingController drawingController = DrawingController.instance as DotToDotDrawingController;
            DotToDotDocument dotToDotDocument = activeDocument as DotToDotDocument;
            // Example: difficulty 0 or 1 selects tool 4; difficulty 2 or higher selects tool 0.
            int toolId = levelDifficulty < 2 ? 4 : 0;
            // The level flags are read through currentLevelDifficulty, not through the
            // levelDifficulty parameter.
            drawingController.ChangeAutoDrawingState(dotToDotDocument.levels.GetById(dotToDotDocument.currentLevelDifficulty).isClickNeeded);
            // The drawn layer is deleted and replaced by an empty one, which removes all lines
            // drawn so far.
            result.AddRange(new DeleteLayerIC().Invoke(this));
            result.AddRange(new AddLayerIC().Invoke(this));
            result.AddRange(new SelectToolIC(toolId).Invoke(this));
            result.Add(new UpdateCurrentCircleAroundDotPositionOC(dotToDotDocument.levels.GetById(dotToDotDocument.currentLevelDifficulty).isVisibleDotHelper));
            // Progress restarts at dot 0 after the commands are built; the highlight command above
            // carries a visibility flag, not an index.
            dotToDotDocument.ResetCurrentDotIndex();
            return result;
        }

        public override Type GetRecomendedDocumentType() {
            return typeof(DotToDotDocument);
        }
    }
}
