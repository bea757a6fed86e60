using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// The dot-to-dot model: its levels, the colour of the joining lines and how long drawing one
    /// line takes.
    /// </summary>
    public class DotToDotModel : DrawingModel
    {
        public LevelInfoContainer levels { get; set; }

        public Color lineColor { get; set; }

        public float drawingLineTimeInterval { get; set; }

        public new DrawingDocument activeDocument
        {
            get { return base.activeDocument as DrawingDocument; }
            set { base.activeDocument = value; }
        }

        public DotToDotDocument GetDotToDotDocument()
        {
            return base.activeDocument as DotToDotDocument;
        }

        /// <summary>
        /// The first tool of the selected group in the line colour, on the active layer.
        /// </summary>
        public override List<OutputCommand> GetStartDocumentCommands()
        {
            var result = base.GetStartDocumentCommands();
            result.AddRange(new SelectToolContainerIC().Invoke(this));
            result.AddRange(new SelectToolIC().Invoke(this));
            result.AddRange(new SelectColorIC(0, lineColor).Invoke(this));
            return result;
        }

        public override System.Type GetRecomendedDocumentType()
        {
            return typeof(DotToDotDocument);
        }
    }
}
