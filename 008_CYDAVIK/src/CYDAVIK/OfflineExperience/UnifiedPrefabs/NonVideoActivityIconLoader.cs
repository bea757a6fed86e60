/*
 * Dresses an activity icon in LoadActivityImage. The icon is sized to the sprite's aspect, and the
 * sprite texture is put on a mirrored, scaled copy of the see-through background material. The
 * background gets its own material copy, tinted from the sprite's average color or a random color.
 * Tinting uses an ImageToColorScheme found in the scene or created on first use. When the network
 * is down, background and icon turn greyscale. UpdateColor reapplies the tint from the stored
 * average color and material, so LoadActivityImage must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class NonVideoActivityIconLoader : MonoBehaviour
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image seeThroughBackground;

        private ImageToColorScheme i2cs;
        private Color averageColor;

        private const float iconRotationOffset = -1.6f;
        private const float iconScaleAdjustment = 1.2f;

        public void LoadActivityImage(Sprite sprite, bool randomColor = false)
        {
            float iconHeight = iconImage.rectTransform.rect.height;
            // Keeps the icon height and derives the width from the texture aspect, e.g. height 100
            // with a 200x100 texture gives width 200.
            float iconWidth = iconHeight * sprite.texture.width / sprite.texture.height;

            iconImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, iconWidth);
            iconImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, iconHeight);

            float bgWidth;
            float bgHeight;
            if (0 < sprite.texture.width)
            {
                // Keeps the background width and derives a height matching the texture aspect.
                bgWidth = seeThroughBackground.rectTransform.rect.width;
                bgHeight = bgWidth * sprite.texture.height / sprite.texture.width;
            }
            else
            {
                bgHeight = seeThroughBackground.rectTransform.rect.height;
                bgWidth = bgHeight * sprite.texture.width / sprite.texture.height;
            }

            //Apply activity image to see-through background
            Material transMat = new Material(seeThroughBackground.materialForRendering);
            // The copy made just above keeps this texture and scale off the material other
            // graphics share.
            transMat.mainTexture = sprite.texture;
            // Negative x mirrors the texture horizontally; e.g. bg 200x100 gives ratio 0.5, so
            // scale (-0.4, 1.6).
            transMat.SetTextureScale("_MainTex", new Vector2(-0.8f * (bgHeight / bgWidth), 0.8f * (bgWidth / bgHeight)));
            seeThroughBackground.material = transMat;

            //Create a pseudo 'texturedmeshimage' by assigning a material to a unity ui graphic.
            Material bgMat = new Material(backgroundImage.materialForRendering);
            // Own instance so tinting this background leaves other users of the material
            // untouched.
            backgroundImage.material = bgMat;

            //Find ImageToColorScheme script to sample image color
            i2cs = FindObjectOfType<ImageToColorScheme>();
            if (i2cs == null)
            {
                // Created on a new empty GameObject, which later FindObjectOfType calls will find.
                i2cs = new GameObject().AddComponent<ImageToColorScheme>();
            }

            if (randomColor == false)
            {
                // Texture2D.GetPixels requires the texture to be readable.
                averageColor = i2cs.AverageColorFromPixels(sprite.texture.GetPixels());
            }
            else
            {
                averageColor = UnityEngine.Random.ColorHSV();
            }

            if (IsOffline())
            {
                //Change background and icon color to greyscale when watching an activity offline
                i2cs.SetMultiTintImageToGreyscale(bgMat);
                iconImage.material = i2cs.GreyscaleMaterial;
            }
            else
            {
                Color inner, outer, border;
                i2cs.AverageColorToBorderColors(averageColor, out inner, out outer, out border);

                // Clears any greyscale material left from an offline state.
                iconImage.material = null;
                i2cs.SetMultiTintImage(bgMat, border, outer, inner);
            }

            iconImage.sprite = sprite;
        }

        public void UpdateColor()
        {
            Color inner, outer, border;
            // Reuses the instance assigned in LoadActivityImage, and i2cs is also set there.
            Material bgMat = backgroundImage.material;
            if (IsOffline())
            {
                //Change background and icon color to greyscale when watching an activity offline
                i2cs.SetMultiTintImageToGreyscale(bgMat);
                iconImage.material = i2cs.GreyscaleMaterial;
            }
            else
            {
                // The names differ from LoadActivityImage, but the positions match: the first out
                // value goes to the fourth argument, the second to the third and the third to the
                // second, so both methods tint alike.
                i2cs.AverageColorToBorderColors(averageColor, out outer, out border, out inner);

                iconImage.material = null;
                i2cs.SetMultiTintImage(bgMat, inner, border, outer);
            }
        }

        private bool IsOffline()
        {
            // Offline means ConnectivityManager reports no network connection.
            return !CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.IsNetworkConnected();
        }
    }
}
