/*
 * An undoable merge of one layer into another. Execute resolves the upper layer, where a negative
 * id means the selected one, and the lower layer. It keeps the upper layer's texture and a pixel
 * copy of the lower one, blends the upper into the lower with normal blending, and gives the upper
 * layer a blank transparent texture. UnExecute hands the kept textures back, selects the upper
 * layer, and reports every change through output commands. The stored layers and textures link
 * Execute to UnExecute.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class PrintLayerIC : InputCommand
    {
        public PrintLayerIC()
        {
        }

        /// <summary>
        /// The current layer becomes the one merged from, and the target becomes the one merged
        /// into.
        /// </summary>
        public PrintLayerIC(int currentLayerId, int targetLayerId)
        {
            layerAboveId = currentLayerId;
            layerBelowId = targetLayerId;
        }

        public int layerAboveId { get; set; }

        public int layerBelowId { get; set; }

        /// <summary>
        /// newTex is the blank texture given to the upper layer, oldTexA the upper layer's original
        /// texture, and oldTexB a pixel copy of the lower layer taken before the merge.
        /// </summary>
        [DestroyImmediateIfCommandReleaseUnExecuted] private Texture2D newTex;
        [DestroyImmediateIfCommandReleaseExecuted] private Texture2D oldTexA;
        [DestroyImmediateIfCommandReleaseUnExecuted] private Texture2D oldTexB;

        [DestroyImmediateIfCommandReleaseExecuted] private Layer layerAbove;
        [DestroyImmediateIfCommandReleaseExecuted] private Layer layerBelow;

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, layerAboveId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();

            var outputCommands = new List<OutputCommand>();

            // A negative id stands for the selected layer and is written back, so undo uses the
            // same id.
            if (layerAboveId < 0)
            {
                layerAboveId = doc.selectedLayerId;
            }

            layerAbove = doc.layers.GetById(layerAboveId);
            layerBelow = doc.layers.GetById(layerBelowId);

            // If either layer is missing, nothing happens; a null field also makes UnExecute
            // return an empty list.
            if (layerAbove == null || layerBelow == null)
                return outputCommands;

            // Merging a layer into itself is refused with an error log.
            if (layerAbove.id == layerBelow.id)
            {
                Debug.LogError("Layer error");
                return outputCommands;
            }

            // The upper layer's texture and a copy of the lower one are kept for undo.
            oldTexA = layerAbove.texture;
            // Same size as the lower texture, ARGB32 and without mipmaps; its pixels are only read
            // back through GetPixels in UnExecute.
            oldTexB = new Texture2D(layerBelow.texture.width, layerBelow.texture.height, TextureFormat.ARGB32, false);
            oldTexB.SetPixels(layerBelow.texture.GetPixels());

            // The lower layer takes on the upper layer's content through normal blending.
            layerBelow.MergeUp(layerAbove.texture, BlendMode.NORMAL);

            // Grey at zero alpha, so after the merge the upper layer shows nothing; its previous
            // texture object stays in oldTexA.
            layerAbove.texture = newTex = Layer.CreateMonoColorTexture(layerAbove.texture.width, layerAbove.texture.height, new Color(0.5f, 0.5f, 0.5f, 0f));

            outputCommands.Add(new UpdateLayerTextureOC(layerBelow.id, layerBelow.texture, layerBelow.rect));
            outputCommands.Add(new UpdateLayerTextureOC(layerAbove.id, layerAbove.texture, layerAbove.rect));

            return outputCommands;
        }

        /// <summary>
        /// Gives the upper layer its texture back, copies the kept pixels back into the lower one and
        /// selects the upper one.
        /// </summary>
        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();

            var outputCommands = new List<OutputCommand>();

            if (layerAbove == null || layerBelow == null)
                return outputCommands;

            // The upper layer is selected again, and the SelectLayerOC at the end reports that
            // selection.
            doc.selectedLayerId = layerAbove.id;

            // The upper layer gets its original texture object back, while the lower layer keeps
            // its own texture object and has the saved pixels copied in and uploaded by Apply.
            layerAbove.texture = oldTexA;
            layerBelow.texture.SetPixels(oldTexB.GetPixels());
            layerBelow.texture.Apply();

            outputCommands.Add(new UpdateLayerTextureOC(layerAbove.id, layerAbove.texture, layerAbove.rect));
            outputCommands.Add(new UpdateLayerTextureOC(layerBelow.id, layerBelow.texture, layerBelow.rect));

            outputCommands.Add(new SelectLayerOC(doc.selectedLayerId));

            return outputCommands;
        }
    }
}
