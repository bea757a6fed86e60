/*
 * Commits a line drawn between two dots in manual mode. The connection counts only when it goes
 * from the current dot to the next one. In that case, the active layer's texture is swapped for
 * the texture with the new line, the old texture is kept in oldActivelayerTexture, and the
 * highlight moves on. Reaching the last dot shows a completion message and blocks input. A
 * DotToDotEndDrawingOC reporting the outcome is always added last.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample{
    public class DotToDotEndDrawingIC : UpdateLayerTextureIC  {
        public DotToDotEndDrawingIC(int dotIndexFirst, int dotIndexSecond, Texture2D newlayerTextureWithLine, int origLayerId, Rect rect, Rect textureRect) : base(newlayerTextureWithLine, origLayerId, rect, textureRect) {
            this.dotIndexFirst = dotIndexFirst;
            this.dotIndexSecond = dotIndexSecond;
        }

        public int dotIndexFirst { get; set; }

        public int dotIndexSecond { get; set; }

        public override string ToString() {
            // Gives text such as DotToDotEndDrawingIC:2,3.
            return string.Format("{0}:{1},{2}", GetType().Name, dotIndexFirst, dotIndexSecond);
        }

        protected override List<OutputCommand> Execute(Model modelBase) {
            // The model must be a DotToDotExampleModel, or the document lookup on the next line
            // fails on null.
            DotToDotExampleModel dotToDotExampleModel = modelBase as DotToDotExampleModel;
            DotToDotDocument dotToDotDocument = dotToDotExampleModel.GetDotToDotDocument();

            List<OutputCommand> result = new List<OutputCommand>();

            bool dotIsActive = dotIndexFirst + 1 == dotIndexSecond && dotIndexFirst == dotToDotDocument.currentDotIndex;
            if (dotIsActive) {
                dotToDotDocument.currentDotIndex++;

                Layer layer = dotToDotDocument.GetActiveLayer();
                oldActivelayerTexture = layer.texture;
                layer.texture = newLayerTexture;

                result.Add(new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect));
                result.Add(new UpdateCurrentCircleAroundDotPositionOC(dotToDotDocument.currentDotIndex));

                if (dotToDotDocument.currentDotIndex == dotToDotDocument.dots.count - 1) {
                    result.Add(new ShowMessageOC("Congratulations!", "Level complete!"));
                    result.Add(new BlockDrawingInputOC(true));
                }
            }

            result.Add(new DotToDotEndDrawingOC(dotIndexFirst, dotIndexSecond, dotIsActive));
            return result;
        }
    } 

}
