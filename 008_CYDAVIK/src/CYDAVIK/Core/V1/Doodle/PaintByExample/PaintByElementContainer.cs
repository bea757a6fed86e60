/*
 * Holds a document's numbered regions and judges a finished stroke by comparing one pixel per
 * region between the layer before and after the stroke.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByElementContainer : SerializableContainer<PaintByElement>
    {
        public PaintByElementContainer()
        {
        }

        /// <summary>
        /// Skips regions whose palette id is missing or whose sampled pixel is unchanged. The first
        /// changed pixel that matches its palette colour returns true at once; a changed pixel of
        /// any other colour sets error but the loop goes on. Example: A changed wrongly, then B
        /// changed correctly, gives true; only A changed wrongly gives false; nothing changed, or
        /// no regions, gives true.
        /// </summary>
        public bool DoesChangedPixelCorrect(Texture2D newLayerTexture, Texture2D currentlayerTexture, ColorInfoContainer palette)
        {
            var error = false;
            int count = 0;
            foreach (var pbElement in children.Values)
            {
                var currentPixel = currentlayerTexture.GetPixel((int) pbElement.pixelPosition.x, (int) pbElement.pixelPosition.y);
                var newPixel = newLayerTexture.GetPixel((int) pbElement.pixelPosition.x, (int) pbElement.pixelPosition.y);
                var numberColorInfo = palette.GetById(pbElement.colorIndex);
                if (numberColorInfo == null)
                {
                    Debug.LogError("Element has color number that not find in pallete");
                    continue;
                }

                var numberColor = numberColorInfo.color;
                if (currentPixel == newPixel)
                {
                    continue;
                }

                // count tracks changed regions only so a log is written when more than one
                // changes.
                count++;
                if (count > 1)
                {
                    Debug.LogError("To number in one painted area in source image");
                }

                if (newPixel == numberColor)
                {
                    return true;
                }

                if (newPixel != numberColor)
                {
                    error = true;
                }
            }

            return !error;
        }
    }
}
