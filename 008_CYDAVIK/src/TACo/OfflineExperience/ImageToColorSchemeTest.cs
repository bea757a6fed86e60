/*
 * Downloads an icon image, shows it in referenceImage, and picks one color from its pixels, either
 * an average or the most common bucketed color. Only that color's hue is kept. It is paired with
 * saturation and value set in the Inspector to color the outer stroke, inner stroke and backdrop.
 * Everything runs once from the Start coroutine: download, sample, then apply.
 */
using CYDAVIK.Core.Utils.V2;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TACo.OfflineExperience
{
    public class ImageToColorSchemeTest : MonoBehaviour
    {
        public enum Mode
        {
            AverageColor,
            DominateColor,
        }
        public Mode sampleMode;
        public Image referenceImage;
        public string icon_original_path;
        [Header("Outer Stroke")]
        public Image outerStroke;
        [Range(0, 1)]
        public float outerSaturation;
        [Range(0, 1)]
        public float outerValue;
        [Header("Inner Stroke")]
        public Image innerStroke;
        [Range(0, 1)]
        public float innerSaturation;
        [Range(0, 1)]
        public float innerValue;
        [Header("Backdrop")]
        public Image backdrop;
        [Range(0, 1)]
        public float backdropSaturation;
        [Range(0, 1)]
        public float backdropValue;

        [Space]
        public int sampleSize;
        // Similarity threshhold for color differences. Higher threshhold means less color variety.
        public int specificity;
        /// <summary>
        /// Running channel sums filled by AverageColorFromPixels.
        /// </summary>
        float totalR, totalB, totalG;

        public Color colorFromImage;
        public Color innerStrokeColor;
        public Color outerStrokeColor;
        public Color backdropColor;

        IEnumerator Start()
        {
            WWW w = new WWW("http://icons.example/" + icon_original_path);
            yield return w;
            // The texture is built without mipmaps; the sprite covers the whole texture with a
            // bottom-left pivot at one pixel per unit.
            Texture2D texture = w.CreateTexture(false, TextureFormat.ARGB32);
            Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f);

            referenceImage.sprite = sp;

            switch (sampleMode) //Sample colors from image based on a specific mode
            {
                case Mode.AverageColor:
                    colorFromImage = AverageColorFromPixels(sampleSize);
                    break;
                case Mode.DominateColor:
                    colorFromImage = DominateColorFromPixels(sampleSize, specificity);
                    break;
            }

            ColorToBorders(colorFromImage); //Apply sampled color to borders
        }

        /// <summary>
        /// Only the hue H survives. For example, sampled red (1,0,0) has hue 0, and with
        /// innerSaturation 0.5 and innerValue 1 the inner stroke becomes (1,0.5,0.5).
        /// </summary>
        void ColorToBorders(Color c)
        {
            float H = 0, S = 0, V = 0;
            //Turn color into HSV
            Color.RGBToHSV(c, out H, out S, out V);
            //Adjust color into valid outerStroke color
            Color innerStrokeNewColor = Color.HSVToRGB(H, innerSaturation, innerValue);
            Color outerStrokeNewColor = Color.HSVToRGB(H, outerSaturation, outerValue);
            Color backdropNewColor = Color.HSVToRGB(H, backdropSaturation, backdropValue);

            innerStrokeColor = innerStrokeNewColor;
            outerStrokeColor = outerStrokeNewColor;
            backdropColor = backdropNewColor;
            outerStroke.color = outerStrokeNewColor;
            innerStroke.color = innerStrokeNewColor;
            backdrop.color = backdropNewColor;

        }
        Color DominateColorFromPixels(int sampleSize, int specificity)
        {
            Color[] pixels = referenceImage.sprite.texture.GetPixels();
            // Here sampleSize is a sample count turned into a stride: 10000 pixels with sampleSize
            // 100 reads every 100th pixel. A sampleSize above the pixel count gives a stride of 0,
            // clamped to 1. A sampleSize of zero throws DivideByZeroException.
            int offset = Mathf.Clamp(pixels.Length / sampleSize, 1, pixels.Length - 1);
            //Keep track of color counts
            Dictionary<string, int> colorCounts = new Dictionary<string, int>();
            for (int i = 0; i < pixels.Length; i += offset)
            {
                AddToColorDictionary(pixels[i], specificity, ref colorCounts);
            }
            return DominateColorFromDictionary(colorCounts);
        }
        Color DominateColorFromDictionary(Dictionary<string, int> colorCounts)
        {
            // If no bucket was counted, for example when every sampled pixel is transparent or
            // pure black or white, the result stays black.
            string dominateColKey = "0,0,0";
            int dominateColValue = 0;
            foreach (var col in colorCounts.Keys)
            {
                // The strict comparison keeps the first key to reach the top count in enumeration
                // order.
                if (colorCounts[col] > dominateColValue)
                {
                    dominateColKey = col;
                    dominateColValue = colorCounts[col];
                }
            }
            int r = 0, g = 0, b = 0;
            // Keys come from AddToColorDictionary, so they always have three integer parts.
            string[] spl = dominateColKey.Split(',');
            int.TryParse(spl[0], out r);
            int.TryParse(spl[1], out g);
            int.TryParse(spl[2], out b);
            Debug.Log(dominateColKey);
            return new Color(r / 255f, g / 255f, b / 255f, 1);
        }

        void AddToColorDictionary(Color c, int specificity, ref Dictionary<string, int> colorCounts)
        {
            if (c.a < 0.5f)
                return;//if pixel is simi-transparent, return
            int r = (int)(255 * c.r);
            int g = (int)(255 * c.g);
            int b = (int)(255 * c.b);
            // Integer division then multiplication snaps each channel down to a multiple of
            // specificity, so nearby colors share a key: with specificity 32, a red of 200 becomes
            // 6, then 192. A specificity of zero throws.
            r /= specificity; g /= specificity; b /= specificity;
            r *= specificity; g *= specificity; b *= specificity;
            string key = r + "," + g + "," + b;
            // Pure black and white buckets are skipped. White can only appear when specificity
            // divides 255; with 32 the top bucket is 224.
            if (key == "0,0,0" || key == "255,255,255")
            {
                return;
            }
            if (!colorCounts.ContainsKey(key))
            {
                colorCounts.Add(key, 0);
            }
            colorCounts[key]++;
            return;
        }

        /// <summary>
        /// Unlike the dominant mode, offset is the stride itself, not a sample count.
        /// </summary>
        Color AverageColorFromPixels(int offset)
        {
            Color[] pixels = referenceImage.sprite.texture.GetPixels();
            for (int i = 0; i < pixels.Length; i += offset)
            {
                totalR += pixels[i].r;
                totalG += pixels[i].g;
                totalB += pixels[i].b;
            }
            int numOfPixels = pixels.Length / offset;
            Color c = new Color(totalR / numOfPixels, totalG / numOfPixels, totalB / numOfPixels);
            return c;
        }

        /// <summary>
        /// Returns hue in degrees, with negatives wrapped into 0 to 360. For example, r=1, g=0.5,
        /// b=0 takes the red branch: 0.5/1 gives 0.5, times 60 gives 30.
        /// </summary>
        float HueFromRGB(float r, float g, float b)
        {
            float min = Mathf.Min(Mathf.Min(r, g), b);
            float max = Mathf.Max(Mathf.Max(r, g), b);
            float hue = 0;
            if (max == r)
            {
                hue = (g - b) / (max - min);

            }
            else if (max == g)
            {
                hue = (b - r) / (max - min);

            }
            else // max == b
            {
                hue = (r - g) / (max - min);

            }

            hue = hue * 60;
            if (hue < 0)
            {
                hue = hue + 360;
            }

            return hue;
        }
    }
}
