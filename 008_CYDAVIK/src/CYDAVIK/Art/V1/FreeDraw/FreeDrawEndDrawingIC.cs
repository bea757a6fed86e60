/*
 * Input command for the end of a stroke. It keeps the active layer's old rects and texture in the
 * inherited fields, then gives the layer the new ones. It outputs a layer update followed by a
 * FreeDrawEndDrawingOC. Because it derives from UpdateLayerTextureIC, FreeDrawModel adds it to the
 * document history before invoking it.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawEndDrawingIC : UpdateLayerTextureIC
    {
        public FreeDrawEndDrawingIC() { }

        public FreeDrawEndDrawingIC(Texture2D newlayerTextureWithPaintedElement, int origLayerId, Rect rect, Rect textureRect)
            : base(newlayerTextureWithPaintedElement, origLayerId, rect, textureRect)
        { }

        protected override List<OutputCommand> Execute(Model model)
        {
            DrawingDocument document = model.activeDocument as DrawingDocument;
            List<OutputCommand> result = new List<OutputCommand>();

            // cache source state
            Layer layer = document.GetActiveLayer();

            // The old values are saved before they are overwritten below.
            rectOld = layer.rect;
            textureRectOld = layer.textureRect;

            layer.rect = rect;
            layer.textureRect = textureRect;

            oldActivelayerTexture = layer.texture;

            // change active layer texture and add command to history
            layer.texture = newLayerTexture;

            result.Add(new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect));

            // Sent after the layer update; FreeDrawSceneController handles it by enabling the done
            // button.
            result.Add(new FreeDrawEndDrawingOC());

            return result;
        }
    } // end of class FreeDrawEndDrawingIC

} // end of namespace CYDAVIK.Art.V1.FreeDraw
