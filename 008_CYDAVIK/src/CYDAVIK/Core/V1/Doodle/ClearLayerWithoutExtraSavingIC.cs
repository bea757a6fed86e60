/*
 * An input command that swaps a layer's texture for a fully transparent one of the same size and
 * returns an UpdateLayerTextureOC describing the change.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ClearLayerWithoutExtraSavingIC : InputCommand
    {
        public ClearLayerWithoutExtraSavingIC() : base()
        {
        }

        /// <summary>
        /// An id of -1 means the selected layer; the parameterless constructor is chosen for a call
        /// with no argument and leaves the id at 0.
        /// </summary>
        public ClearLayerWithoutExtraSavingIC(int origLayerId = -1)
        {
            this.origLayerId = origLayerId;
        }

        public int origLayerId { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}";
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();
            if(origLayerId == -1)
            {
                // Stored back, so a later execution targets this same layer even if the selection
                // changes.
                origLayerId = doc.selectedLayerId;
            }
            Layer origLayer = doc.layers.GetById(origLayerId);
            // The size is read before the old texture is destroyed, so the blank texture matches
            // it.
            int w = origLayer.texture.width;
            int h = origLayer.texture.height;
            if(origLayer.texture != null)
            {
                Object.DestroyImmediate(origLayer.texture, false);
            }
            origLayer.texture = Layer.CreateMonoColorTexture(w, h, new Color());
            origLayer.texture.name = "NEW " + origLayer.name;

            return new List<OutputCommand>() { new UpdateLayerTextureOC(origLayerId, origLayer.texture, origLayer.rect, origLayer.textureRect) };
        }
    }
}
