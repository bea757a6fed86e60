/*
 * Runs when a stroke ends. It checks the new layer texture against the document's numbered regions
 * and keeps the texture only if the stroke is correct. It then tells the view the layer's state
 * and the verdict, in that order.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByEndDrawingIC : UpdateLayerTextureIC
    {
        public PaintByEndDrawingIC()
        {
        }

        public PaintByEndDrawingIC(Texture2D newlayerTextureWithPaintedElement, int origLayerId, Rect rect, Rect textureRect) : base(
            newlayerTextureWithPaintedElement, origLayerId, rect, textureRect)
        {
        }

        /// <summary>
        /// Needs the active document to be a PaintByDocument. The check compares against the layer
        /// with origLayerId, but the texture swap applies to the active layer.
        /// </summary>
        protected override List<OutputCommand> Execute(Model model)
        {
            var document = model.activeDocument as PaintByDocument;
            var outputList = new List<OutputCommand>();
            var currentLayerTexture = document.layers.GetById(origLayerId).texture;
            var isPaintedCorrect = document.elements.DoesChangedPixelCorrect(newLayerTexture, currentLayerTexture, document.palette);
            var layer = document.GetActiveLayer();
            if (isPaintedCorrect)
            {
                // The replaced texture is kept in oldActivelayerTexture before the swap.
                oldActivelayerTexture = layer.texture;
                layer.texture = newLayerTexture;
            }

            // Sent even when the stroke is rejected, then carrying the layer's existing texture.
            outputList.Add(new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect));
            outputList.Add(new PaintByEndDrawingOC(isPaintedCorrect));
            return outputList;
        }
    }
}
