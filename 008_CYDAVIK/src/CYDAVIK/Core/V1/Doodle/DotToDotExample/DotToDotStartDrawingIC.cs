/*
 * Handles a press on a dot in auto-drawing mode. If the dot is the current one, it either ends the
 * level when the dot has the highest dot id, or it advances currentDotIndex. When advancing, it
 * applies any line texture to the active layer and moves the highlight with a tick of 2. A
 * DotToDotStartDrawingOC is added in every case except level completion.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample{
    public class DotToDotStartDrawingIC : UpdateLayerTextureIC {
        public DotToDotStartDrawingIC(int dotIndex, Texture2D newlayerTextureWithLine, int origLayerId, Rect rect, Rect textureRect) : base(newlayerTextureWithLine, origLayerId, rect, textureRect) {
            this.dotIndex = dotIndex;
        }

        /// <summary>
        /// Used for the first dot, where there is no line, so newLayerTexture stays unset.
        /// </summary>
        public DotToDotStartDrawingIC(int dotIndex) : base() {
            this.dotIndex = dotIndex;
        }

        public int dotIndex { get; set; }

        public override string ToString() {
            return string.Format("{0}:{1}", GetType().Name, dotIndex);
        }

        protected override List<OutputCommand> Execute(Model modelBase) {
            DotToDotExampleModel dotToDotExampleModel = modelBase as DotToDotExampleModel;
            DotToDotDocument dotToDotDocument = dotToDotExampleModel.GetDotToDotDocument();

            List<OutputCommand> result = new List<OutputCommand>();

            // A press on any dot other than the current one changes nothing and yields only the
            // start-drawing output command.
            bool dotIsActive = dotIndex == dotToDotDocument.currentDotIndex;
            if (dotIsActive) {
                // Completion is checked before advancing and returns early. With dot ids 0 to 4,
                // it fires when the current dot is the highest id in the container.
                if (dotToDotDocument.currentDotIndex == dotToDotDocument.dots.GetMaxId()) {
                    result.Add(new ShowMessageOC("Congratulations!", "Level complete!"));
                    result.Add(new BlockDrawingInputOC(true));
                    return result;
                }

                dotToDotDocument.currentDotIndex++;

                // A null texture, as from the short constructor, skips the layer update but still
                // advances the index.
                if (newLayerTexture != null) {
                    Layer layer = dotToDotDocument.GetActiveLayer();
                    oldActivelayerTexture = layer.texture;
                    layer.texture = newLayerTexture;

                    result.Add(new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect));
                }

                result.Add(new UpdateCurrentCircleAroundDotPositionOC(dotToDotDocument.currentDotIndex, 2));
            }
            result.Add(new DotToDotStartDrawingOC(dotIndex));
            return result;
        }
    } 
}
