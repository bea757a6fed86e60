/*
 * Merges every visible drawing layer into one layer covering the whole document. Execute chooses
 * between a GPU path, which draws each layer view into a temporary render texture over a white
 * background and reads it back, and a CPU path, which merges layers in pairs on a stack. With a
 * callback the result is passed to it and no output command is returned; without one the result
 * returns as a MergeAllLayersDownOC. Paint-by models use their own pixel merge that samples each
 * layer's texture sub-rectangle and tint.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;
using CYDAVIK.Art.V1.PaintByMVC;
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using static CYDAVIK.Core.V1.Doodle.Drawing;

/// <summary>
/// Merges all drawing layers down into a single layer. The merged layer is passed to the
/// given callback, or sent back as a MergeAllLayersDownOC when there is no callback.
/// </summary>

namespace CYDAVIK.Art.V1.EndDialog
{
    public class MergeAllLayersDownIC : InputCommand
    {
        /// <summary>
        /// Invoked at most once, because Execute clears it after the call.
        /// </summary>
        private Action<MergeAllLayersDownOC> OnFinishMerging;

        public MergeAllLayersDownIC() { }

        public MergeAllLayersDownIC(Action<MergeAllLayersDownOC> finishMerging)
        {
            OnFinishMerging += finishMerging;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            List<OutputCommand> retVal = new List<OutputCommand>();
            // Both paths cast the model to DrawingModel and need a LayerViewSet in the scene.
            var layer = Drawing.Mode == Drawing.DrawingMode.GL ? MergeLayersByGL(modelBase) : MergeLayersByPixels(modelBase);

            if (OnFinishMerging != null)
            {
                OnFinishMerging(new MergeAllLayersDownOC(layer));
                // Cleared so that running the same command again does not call the callback a
                // second time.
                OnFinishMerging = null;
            }
            else
            {
                retVal.Add(new MergeAllLayersDownOC(layer));
            }
            return retVal;
        }

        /// <summary>
        /// Builds a transparent texture large enough for both layers. The lower layer is copied
        /// into it and the upper layer is blended over it, each offset by its position relative to
        /// the combined rect.
        /// </summary>
        Layer MergePaintByLayersByPixel(Layer layerAbove, Layer layerBelow)
        {
            Rect textureRectUp = layerAbove.textureRect;
            Rect textureRectDown = layerBelow.textureRect;
            // A default textureRect stands for the whole texture, so it is replaced by the full
            // pixel bounds.
            if (textureRectUp == default(Rect))
            {
                textureRectUp = new Rect(0, 0, layerAbove.texture.width, layerAbove.texture.height);
            }
            if (textureRectDown == default(Rect))
            {
                textureRectDown = new Rect(0, 0, layerBelow.texture.width, layerBelow.texture.height);
            }
            // Both layer rects are then expressed relative to this rect's origin; for example,
            // with rect at (0,0), a lower layer at (10,20) is written starting at pixel (10,20).
            Rect rect = CanvasExtensions.GetEmbracingRect(layerAbove.rect, layerBelow.rect);
            Texture2D texMerged = Layer.CreateMonoColorTexture((int)rect.width, (int)rect.height, new Color(0.5f, 0.5f, 0.5f, 0f));

            // The lower layer overwrites its area, ignoring the transparent fill, and the upper
            // layer is blended on top of it next.
            ReplaceTextureArea(
                layerBelow.texture,
                texMerged,
                new Rect(layerBelow.rect.x - rect.x, layerBelow.rect.y - rect.y, layerBelow.rect.width, layerBelow.rect.height),
                textureRectDown,
                layerBelow.color
                );

            MergeTexture(
                layerAbove.texture,
                texMerged,
                new Rect(layerAbove.rect.x - rect.x, layerAbove.rect.y - rect.y, layerAbove.rect.width, layerAbove.rect.height),
                textureRectUp,
                layerAbove.color
                );

            texMerged.Apply();
            Layer merLayer = Layer.CreateLayer(rect, texMerged, new Color(0.5f, 0.5f, 0.5f, 0f));
            merLayer.name = "merTwo: " + layerAbove.id + "+" + layerBelow.id;
            return merLayer;
        }

        /// <summary>
        /// Each destination pixel maps to a point inside the source sub-rectangle, is sampled
        /// bilinearly and tinted. For example, with upRect x=10, width=100, pixel x=60 gives
        /// dx=0.5; with upTexRect width 200 on a 400-wide texture, u = 0 + 0.5 × 0.5 = 0.25.
        /// </summary>
        void ReplaceTextureArea(Texture2D texture, Texture2D texMerged,
            Rect upRect, Rect upTexRect, Color color)
        {
            var uvRect = new Rect(
                upTexRect.x / texture.width,
                upTexRect.y / texture.height,
                upTexRect.width / texture.width,
                upTexRect.height / texture.height
                );
            int minX = (int)upRect.x;
            int minY = (int)upRect.y;
            int maxX = (int)upRect.width + minX;
            int maxY = (int)upRect.height + minY;
            // The loop covers [min, max) on each axis, so a zero-sized rect writes nothing.
            for (int y = minY; y < maxY; y++)
            {
                for (int x = minX; x < maxX; x++)
                {
                    var dx = (x - upRect.x) / upRect.width;
                    var dy = (y - upRect.y) / upRect.height;
                    var u = uvRect.x + dx * uvRect.width;
                    var v = uvRect.y + dy * uvRect.height;
                    var c = texture.GetPixelBilinear(u, v);
                    c *= color;
                    texMerged.SetPixel(x, y, c);
                }
            }
        }

        /// <summary>
        /// Same mapping as ReplaceTextureArea, but each sample is mixed with the pixel already
        /// present instead of replacing it.
        /// </summary>
        void MergeTexture(Texture2D texture, Texture2D texMerged,
            Rect upRect, Rect upTexRect, Color color)
        {
            var uvRect = new Rect(
                upTexRect.x / texture.width,
                upTexRect.y / texture.height,
                upTexRect.width / texture.width,
                upTexRect.height / texture.height
                );
            int minX = (int)upRect.x;
            int minY = (int)upRect.y;
            int maxX = (int)upRect.width + minX;
            int maxY = (int)upRect.height + minY;
            for (int y = minY; y < maxY; y++)
            {
                for (int x = minX; x < maxX; x++)
                {
                    var dx = (x - upRect.x) / upRect.width;
                    var dy = (y - upRect.y) / upRect.height;
                    var u = uvRect.x + dx * uvRect.width;
                    var v = uvRect.y + dy * uvRect.height;
                    var cU = texture.GetPixelBilinear(u, v) * color;
                    var cD = texMerged.GetPixel(x, y);
                    texMerged.SetPixel(x, y, Layer.MixPixel(cU, cD));
                }
            }
        }

        Layer MergeLayersByPixels(Model modelBase)
        {

            // Paint-by models take the sub-rectangle-aware merge; other models use
            // Layer.MergeTwoLayers.
            bool isPainting = modelBase is PaintByModel;

            var model = (modelBase as DrawingModel);
            var documents = model.GetDrawingDocument();
            var obj = UnityEngine.Object.FindObjectOfType<LayerViewSet>();
            Stack<Layer> layerStack = new Stack<Layer>();

            // The white base layer sits at the bottom of the stack, so transparent areas end up
            // white.
            Texture2D tex = Layer.CreateMonoColorTexture(documents.width, documents.height, Color.white);
            Layer whiteLayer = Layer.CreateLayer(
                new Rect(0, 0, tex.width, tex.height),
                tex, Color.white);

            // Layers are pushed in child order, so the last LayerView is popped first as the upper
            // layer. For example, with white, A and B, B merges onto A, and AB then merges onto
            // white.
            layerStack.Push(whiteLayer);
            foreach (var layerView in obj.GetComponentsInChildren<LayerView>())
            {
                layerStack.Push(documents.layers.GetById(layerView.id));
            }
            // Each pass replaces two layers with one, so the loop ends with exactly one layer
            // left.
            while (layerStack.Count > 1)
            {
                var layerUp = layerStack.Pop();
                var layerDown = layerStack.Pop();

                var merged = isPainting ? MergePaintByLayersByPixel(layerUp, layerDown) : Layer.MergeTwoLayers(layerUp, layerDown);
                
                layerStack.Push(merged);
            }
            var finalLayer = layerStack.Pop();

            UnityEngine.Object.Destroy( tex );

            return finalLayer;

        }

        /// <summary>
        /// Layer rects are flipped from bottom-up to top-down coordinates for the pixel matrix, and
        /// each layer view is drawn in child order onto a white-cleared render texture.
        /// </summary>
        Layer MergeLayersByGL(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var documents = model.GetDrawingDocument();
            var obj = UnityEngine.Object.FindObjectOfType<LayerViewSet>();
            int width = documents.width;
            int height = documents.height;
            RenderTexture rt = RenderTexture.GetTemporary(width, height);
            // ReadPixels below reads from the active render texture, so rt must remain active
            // until it has run.
            RenderTexture.active = rt;
            GL.PushMatrix();
            // Sets the top edge to y=0 and maps one unit to one pixel.
            GL.LoadPixelMatrix(0, width, height, 0);
            GL.Clear(true, true, Color.white, 0f);

            foreach (var layerView in obj.GetComponentsInChildren<LayerView>())
            {
                Rect r = layerView.rect;
                // For example, height 600, texture height 100 and rect.y 50 give r.y = 450.
                r.y = height - layerView.texture.height - layerView.rect.y;
                // Graphics.DrawTexture treats 0.5 as the neutral tint, so halving the layer color
                // draws it unchanged.
                Color color = layerView.GetColor() * 0.5f;
                Graphics.DrawTexture(r, layerView.texture, new Rect(0, 0, 1, 1),
                    0, 0, 0, 0, color);
            }

            var outputTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            outputTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            outputTexture.Apply();
            GL.PopMatrix();

            // The active render texture is reset before the temporary one is released back to the
            // pool.
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(rt);

            var finalLayer = Layer.CreateLayer(
                new Rect(0, 0, width, height), outputTexture, UnityEngine.Color.white);
            return finalLayer;
        }
    }
}
