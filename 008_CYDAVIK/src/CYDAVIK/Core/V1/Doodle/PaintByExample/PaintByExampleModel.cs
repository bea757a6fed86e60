/*
 * Numbered-painting model that records a difficulty. When a document starts, it appends tool,
 * colour and palette selections to the base start commands.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByExampleModel : DrawingModel
    {
        public LevelDifficulty difficulty { get; set; }

        public PaintByDocument GetPaintBytDocument()
        {
            return activeDocument as PaintByDocument;
        }

        /// <summary>
        /// Requires the active document to be a PaintByDocument, because its palette is read.
        /// Selections are appended in order: container and tool with int.MinValue, colour 1 red,
        /// the palette, tool 6 (the bucket in toolboxes built by PaintByExampleCreateNewModelIC),
        /// then colour 0 red and colour 1 blue, so colour 1 is set twice.
        /// </summary>
        public override System.Collections.Generic.List<OutputCommand> GetStartDocumentCommands()
        {
            var doc = GetPaintBytDocument();
            var outputList = base.GetStartDocumentCommands();
            outputList.AddRange(new SelectToolContainerIC(int.MinValue).Invoke(this));
            outputList.AddRange(new SelectToolIC(int.MinValue).Invoke(this));
            outputList.AddRange(new SelectColorIC(1, Color.red).Invoke(this));
            outputList.Add(new SelectPaletteOC(doc.palette));
            outputList.AddRange(new SelectToolIC(6).Invoke(this));
            outputList.AddRange(new SelectColorIC(0, Color.red).Invoke(this));
            outputList.AddRange(new SelectColorIC(1, Color.blue).Invoke(this));
            return outputList;
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof(PaintByDocument);
        }
    }
}
