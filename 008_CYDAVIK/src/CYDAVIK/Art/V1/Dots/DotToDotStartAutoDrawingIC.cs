/*
 * Advances dot-to-dot progress when the player reaches the expected dot, either as a single dot or
 * as a pair of consecutive dots. It can swap in a new layer texture through the inherited
 * UpdateLayerTextureIC fields. It emits output commands for the line animation, dot recoloring,
 * the next-dot circle and board positioning, then increments the document's currentDotIndex. At
 * the last dot it blocks input and emits a command to prepare a change of activity type. The
 * paired output command carries only the first dot index and does nothing on the view.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotStartAutoDrawingIC : UpdateLayerTextureIC
    {
        /// <summary>
        /// Pair form: Execute acts only when secondDotIndex equals firstDotIndex + 1 and matches
        /// the document's current dot.
        /// </summary>
        public DotToDotStartAutoDrawingIC(int firstDotIndex, int secondDotIndex, Texture2D newlayerTextureWithLine, int origLayerId, 
            Rect rect, Rect textureRect, Rect targetBoardRect) : base (newlayerTextureWithLine, origLayerId, rect, textureRect)
        {
            this.firstDotIndex = firstDotIndex;
            this.secondDotIndex = secondDotIndex;
            this.targetBoardRect = targetBoardRect;
        }

        /// <summary>
        /// This constructor sets secondDotIndex to -1, so Execute takes the single-dot path.
        /// </summary>
        public DotToDotStartAutoDrawingIC(int dotIndex)
        {
            firstDotIndex = dotIndex;
            secondDotIndex = -1;
        }

        public int firstDotIndex { get; set; }

        public int secondDotIndex { get; set; }

        /// <summary>
        /// Rect passed to ScaleAndPositionBoardOC; the single-dot constructor leaves it at its
        /// default value.
        /// </summary>
        public Rect targetBoardRect { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, firstDotIndex);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            DotToDotDocument doc = model.GetDotToDotDocument();
            List<OutputCommand> returnList = new List<OutputCommand>();

            // Example with currentDotIndex 5: the pair (4, 5) or the single dot 5 is processed,
            // while (5, 6) or dot 4 is not. When nothing matches, only the final
            // DotToDotStartAutoDrawingOC is returned.
            bool shouldProcessSingleDot = false;
            bool shouldProcessTwoDots = false;

            if (secondDotIndex != -1)
            {
                if (firstDotIndex + 1 == secondDotIndex && secondDotIndex == doc.currentDotIndex)
                {
                    shouldProcessTwoDots = true;
                }
            }
            else
            {
                if (firstDotIndex == doc.currentDotIndex)
                {
                    shouldProcessSingleDot = true;
                }
            }

            if (shouldProcessSingleDot)
            {
                Layer activeLayer1 = doc.GetActiveLayer();

                if (newLayerTexture != null)
                {
                    // The previous texture is kept in oldActivelayerTexture before the swap.
                    oldActivelayerTexture = activeLayer1.texture;
                    activeLayer1.texture = newLayerTexture;
                    returnList.Add(new UpdateLayerTextureOC(activeLayer1.id, activeLayer1.texture, activeLayer1.rect, activeLayer1.textureRect));
                }

                // The first dot has no predecessor, so it is only recolored and no line is drawn.
                if (firstDotIndex == doc.dots.GetMinId())
                {
                    returnList.Add(new DotToDotChangeSingleDotColorOC(firstDotIndex, 0));
                }

                if (firstDotIndex != doc.dots.GetMinId())
                {
                    // For later dots, a line is animated from the previous dot, input is blocked
                    // for the animation's duration and both dots are recolored.
                    List<Vector3> positions = new List<Vector3>() 
                    { 
                        doc.dots.GetById(firstDotIndex - 1).position, 
                        doc.dots.GetById(firstDotIndex).position 
                    };
                    AnimationData data = new AnimationData(positions, model.drawingLineTimeInterval);
                    returnList.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    returnList.Add(new PlayDrawingAnimationOC(data));
                    returnList.Add(new DotToDotChangeDotsColorOC(firstDotIndex - 1, firstDotIndex, 1));
                }
                // If more dots remain, the circle moves to the next dot and the board is
                // repositioned. At the last dot, input is blocked and the activity-change command
                // is emitted.
                if (doc.currentDotIndex != doc.dots.GetMaxId())
                {
                    returnList.Add(new UpdateCurrentCircleAroundDotPositionOC(doc.currentDotIndex + 1, 1));
                    returnList.Add(new ScaleAndPositionBoardOC(targetBoardRect, false, false, 2));
                }
                else if (doc.currentDotIndex == doc.dots.GetMaxId())
                {
                    returnList.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    returnList.Add(new PrepareToChangeActivityTypeOC(activeLayer1.texture, 2));
                    // The early return skips the increment and the trailing
                    // DotToDotStartAutoDrawingOC.
                    return returnList;
                }

                doc.currentDotIndex++;
            }

            if (shouldProcessTwoDots)
            {
                Layer activeLayer = doc.GetActiveLayer();

                if (newLayerTexture != null)
                {
                    oldActivelayerTexture = activeLayer.texture;
                    // When the new texture is the one already set, nothing is kept for undo.
                    activeLayer.texture = newLayerTexture;
                    // Nothing is kept for undo when the new texture is the same as the old one.
                    if (newLayerTexture == oldActivelayerTexture)
                    {
                        oldActivelayerTexture = null;
                    }
                }

                if (secondDotIndex != doc.dots.GetMinId())
                {
                    // Because secondDotIndex - 1 equals firstDotIndex here, the animated line runs
                    // between the two given dots.
                    List<Vector3> positions = new List<Vector3>()
                    {
                        doc.dots.GetById(secondDotIndex - 1).position,
                        doc.dots.GetById(secondDotIndex).position
                    };
                    AnimationData data = new AnimationData(positions, model.drawingLineTimeInterval);
                    returnList.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    returnList.Add(new PlayDrawingAnimationOC(data));
                    returnList.Add(new DotToDotChangeDotsColorOC(firstDotIndex, secondDotIndex, 1));
                }

                if (newLayerTexture != null)
                {
                    // The texture was already set above, so this check is false and
                    // oldActivelayerTexture keeps the earlier value; only the UpdateLayerTextureOC
                    // is new, emitted after the animation commands.
                    if (activeLayer.texture != newLayerTexture)
                    {
                        oldActivelayerTexture = activeLayer.texture;
                    }
                    activeLayer.texture = newLayerTexture;
                    returnList.Add(new UpdateLayerTextureOC(activeLayer.id, activeLayer.texture, activeLayer.rect, activeLayer.textureRect));
                }

                if (doc.currentDotIndex != doc.dots.GetMaxId())
                {
                    returnList.Add(new UpdateCurrentCircleAroundDotPositionOC(doc.currentDotIndex + 1, 1));
                    returnList.Add(new ScaleAndPositionBoardOC(targetBoardRect, false, false, 2));
                }

                // This path has no early return: at the last dot the activity-change command is
                // emitted, and the index is still incremented past the maximum.
                if (doc.currentDotIndex == doc.dots.GetMaxId())
                {
                    returnList.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    returnList.Add(new PrepareToChangeActivityTypeOC(activeLayer.texture, 2));
                }

                doc.currentDotIndex++;
            }

            // Added on every path except the single-dot early return at the last dot.
            returnList.Add(new DotToDotStartAutoDrawingOC(firstDotIndex));

            return returnList;
        }
    }

    /// <summary>
    /// Output marker carrying the dot index that started auto-drawing; its Execute returns 0 and
    /// does nothing to the view.
    /// </summary>
    public class DotToDotStartAutoDrawingOC : OutputCommand
    {
        public DotToDotStartAutoDrawingOC()
        {

        }

        public DotToDotStartAutoDrawingOC(int dotIndex)
        {
            this.dotIndex = dotIndex;
        }

        public int dotIndex { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, dotIndex);
        }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
