/*
 * An undoable edit of a text layer. Execute resolves the layer, with -1 meaning the selected one,
 * and stores in restoreLayer a closure that captures the layer's prior state. A rasterized layer
 * then has its pixels cleared to transparent grey. A dynamic TextLayer is instead redrawn with the
 * new text in the document's primary colour, and its view is given the new texture. UnExecute runs
 * the stored closure and reports the layer's texture again, so it relies on Execute having run on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class EditTextLayerIC : InputCommand
    {
        public EditTextLayerIC()
        {
        }

        /// <summary>
        /// The callback is forwarded to TextureHelper.DrawText when a dynamic layer is redrawn.
        /// </summary>
        public EditTextLayerIC(int origLayerId, string text, bool rasterized, Action callback = null)
        {
            this.origLayerId = origLayerId;
            this.text = text;
            this.rasterized = rasterized;
            OnLetterPrintFaled = callback;
        }

        public int origLayerId { get; set; }

        [DestroyImmediateIfCommandReleaseUnExecuted]
        public string text { get; set; }

        [DestroyImmediateIfCommandReleaseExecuted]
        public bool rasterized { get; set; }

        public Action OnLetterPrintFaled { get; set; }

        /// <summary>
        /// Null until Execute runs, so an earlier UnExecute only re-emits the current texture.
        /// </summary>
        private Action restoreLayer;

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();

            // The -1 sentinel is replaced by the selected layer's id, so later undo and view
            // lookups use that same layer.
            if (origLayerId == -1)
            {
                origLayerId = doc.selectedLayerId;
            }

            var layer = doc.layers.GetById(origLayerId);

            if (rasterized)
            {
                // Copies the pixels before clearing them; the closure writes them back and calls
                // Apply to upload them.
                var prevPixels = layer.texture.GetPixels32();
                restoreLayer = () =>
                {
                    layer.texture.SetPixels32(prevPixels);
                    layer.texture.Apply();
                };
                EditRasterizedTextLayer(layer);
            }
            else
            {
                // This branch requires a TextLayer; the as-cast gives null for any other layer
                // type.
                var txtLayer = layer as TextLayer;
                var prevText = txtLayer.text;
                var prevColor = txtLayer.color;
                // Only the reference is kept; EditDynamicTextLayer assigns a newly created
                // texture, so the old texture object is not overwritten by this method.
                var prevTexture = txtLayer.texture;
                restoreLayer = () =>
                {
                    txtLayer.text = prevText;
                    txtLayer.color = prevColor;
                    txtLayer.texture = prevTexture;
                };
                // The colour is set before redrawing so that DrawText uses the document's primary
                // colour.
                txtLayer.color = doc.primaryColor;
                EditDynamicTextLayer(txtLayer, text, OnLetterPrintFaled);
                UpdateDynamicTextLayer(txtLayer);
            }

            // The rect starts at (0, 0) and spans the layer's width and height, covering the whole
            // texture in layer-local coordinates.
            return new List<OutputCommand>
            {
                new UpdateLayerTextureOC(layer.id, layer.texture, new Rect(0, 0, layer.rect.width, layer.rect.height))
            };
        }

        protected Layer EditRasterizedTextLayer(Layer layer)
        {
            // Fills with grey at zero alpha, which makes the layer fully transparent, and then
            // uploads the result.
            Drawing.FillTextureOneColor(layer.texture, (Color32)new Color(0.5f, 0.5f, 0.5f, 0));
            layer.texture.Apply();

            return layer;
        }

        protected Layer EditDynamicTextLayer(TextLayer layer, string text, Action callback = null)
        {
            layer.text = text;
            // A fresh transparent texture the size of the layer rect receives the text, drawn at
            // the layer's offset with its font settings.
            layer.texture = Layer.CreateMonoColorTexture((int)layer.rect.width, (int)layer.rect.height, new Color(0.5f, 0.5f, 0.5f, 0));
            layer.texture = TextureHelper.DrawText(layer.texture, text, (int)layer.offSet.x, (int)layer.offSet.y, layer.ttfFont, layer.fontTexture, layer.fontSize, layer.color, callback);

            return layer;
        }

        protected void UpdateDynamicTextLayer(TextLayer layer)
        {
            // Looks up the view by origLayerId, which names the same layer that Execute edited.
            var lv = LayerViewSet.instance.GetLayerViewById(origLayerId);
            lv.gameObject.name = lv.gameObject.name;
            lv.SetTexture(layer.texture);
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();
            // Fetched before the restore; the closure changes this same object, so the texture
            // reported below is the restored one.
            var layer = doc.layers.GetById(origLayerId);

            if (restoreLayer != null)
            {
                restoreLayer();
            }

            return new List<OutputCommand>
            {
                new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect,layer.textureRect)
            };
        }
    }
}
