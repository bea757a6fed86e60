using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// Turns a finished drawing document (the dot-to-dot picture) into a colouring page with the
    /// same size, layers and palette; strokes go to its selected layer. Not kept in history.
    /// </summary>
    public class PaintingPagesCreateNewDocumentIC : InputCommand
    {
        public PaintingPagesCreateNewDocumentIC(DrawingDocument sourceDocument)
        {
            this.sourceDocument = sourceDocument;
        }

        public DrawingDocument sourceDocument { get; set; }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var doc = new PaintingPagesDocument();
            doc.width = sourceDocument.width;
            doc.height = sourceDocument.height;
            doc.layers = sourceDocument.layers;
            doc.palette = sourceDocument.palette;
            doc.labels = sourceDocument.labels;
            doc.primaryColor = sourceDocument.primaryColor;
            doc.selectedLayerId = sourceDocument.selectedLayerId;
            doc.defaultDrawingLayerId = sourceDocument.selectedLayerId;
            doc.currentLevelDifficulty = sourceDocument.currentLevelDifficulty;
            doc.InitHistory();
            model.activeDocument = doc;
            return new List<OutputCommand>();
        }
    }
}
