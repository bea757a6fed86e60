/*
 * An input command kept out of history that reads the texture of the painting document's default
 * drawing layer and hands it to a ScaleBoardOC. UnExecute emits nothing.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class ScaleBoardIC : CreateNewDocumentIC
    {
        public ScaleBoardIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();
            var mydoc = doc as PaintingPagesDocument;
            var oc = new List<OutputCommand>();
            // The document must be a PaintingPagesDocument and must contain its default drawing
            // layer; otherwise mydoc or the looked-up layer is null and this line throws.
            Texture2D mainLayerTexture = doc.layers.GetById(mydoc.defaultDrawingLayerId).texture;
            oc.Add(new ScaleBoardOC(mainLayerTexture));
            return oc;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            var oc = new List<OutputCommand>();
            return oc;
        }
    }
}
