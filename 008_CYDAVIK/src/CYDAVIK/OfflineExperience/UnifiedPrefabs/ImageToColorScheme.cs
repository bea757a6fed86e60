/*
 * Derives a three-color tint scheme (outer stroke, inner stroke and backdrop) from an image, color
 * or hue, and writes it into a multi-tint material. For an image, the pixels are averaged, the hue
 * of the average is snapped to one of a few fixed hues through m_hueRanges, and that hue is paired
 * with a fixed saturation and value for each role. Inputs with too little saturation get a random
 * hue instead. The Set methods throw MissingReferenceException when the material lacks _TintAR,
 * and the greyscale path skips the hue work and writes the serialized greys.
 */
using UnityEngine;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class ImageToColorScheme : MonoBehaviour
    {
        [SerializeField] Material greyscaleMaterial;

        [Space]
        [Header("Outer Stroke")]
        [SerializeField, Range(0f, 1f)]float outerSaturation = 1f;
        [SerializeField, Range(0f, 1f)]float outerValue = 0.66f;

        [Header("Inner Stroke")]
        [SerializeField, Range(0f, 1f)] float innerSaturation = 0.651f;
        [SerializeField, Range(0f, 1f)] float innerValue = 1f;

        [Header("Backdrop")]
        [SerializeField, Range(0f, 1f)] float backdropSaturation = 0.3f;
        [SerializeField, Range(0f, 1f)] float backdropValue = 0.954f;

        [Header("GreyScaleColors")]
        [SerializeField] Color outerStrokeGreyscaleColor = new Color(0.37647f, 0.37647f, 0.37647f, 1f);
        [SerializeField] Color innerStrokeGreyscaleColor = new Color(0.62353f, 0.62353f, 0.62353f, 1f);
        [SerializeField] Color backdropGreyscaleColor = new Color(0.82353f, 0.82353f, 0.82353f, 1f);

        /// <summary>
        /// Each x is the exclusive upper end of a hue band and each y is the hue used for that
        /// band. Entries must stay sorted by x because HueFromSelection takes the first match. For
        /// example, a hue of 0.15 is not below 0.130 but is below 0.190, so it becomes 0.065.
        /// </summary>
        Vector2[] m_hueRanges =
        {
            //Hue Range               switch to hue
            new Vector2(0.130f,         0f             ),
            new Vector2(0.190f,         0.065f         ),
            new Vector2(0.380f,         0.3888f        ),
            new Vector2(0.570f,         0.525f         ),
            new Vector2(0.680f,         0.63611f       ),
            new Vector2(0.960f,         0.733333f      ),
            new Vector2(1f,             0f             )
        };

        public Material GreyscaleMaterial { get { return greyscaleMaterial; } }

        /// <summary>
        /// Samples every stepLength-th pixel, skips pixels whose alpha is below alphaCutoff, and
        /// divides the channel sums by pixels.Length / stepLength minus the skipped count. Example:
        /// 10 pixels with step 2 gives 5 samples; if 1 is transparent, the divisor is 10/2 - 1 = 4.
        /// </summary>
        public Color AverageColorFromPixels(Color[] pixels, int stepLength, float alphaCutoff)
        {
            float r = 0, g = 0, b = 0;
            int count = pixels.Length;
            int removalCount = 0;

            for (int i = 0; i < count; i += stepLength)
            {
                if (pixels[i].a < alphaCutoff)
                {
                    removalCount++;
                }
                else
                {
                    r += pixels[i].r;
                    g += pixels[i].g;
                    b += pixels[i].b;

                }
            }
            count /= stepLength;
            count -= removalCount;

            // The three-argument Color constructor sets alpha to 1.
            Color average = new Color(r / count, g / count, b / count);


            return average;

        }

        /// <summary>
        /// A step of 1 and a cutoff of 0 mean every pixel counts, since no alpha is below 0.
        /// </summary>
        public Color AverageColorFromPixels(Color[] pixels)
        {
            return AverageColorFromPixels(pixels, 1);
        }

        public Color AverageColorFromPixels(Color[] pixels, int stepLength)
        {
            return AverageColorFromPixels(pixels, stepLength, 0f);
        }


        //inner is normal saturation and value of HSV

        public void AverageColorToBorderColors(Color averageColor, out Color outerStroke, out Color innerStroke, out Color backdrop)
        {
            float h, s, v;
            Color.RGBToHSV(averageColor, out h, out s, out v);
            // Below saturation 0.3, the hue is replaced by that of a random color with hue between
            // 0.46 and 0.71. Only h is used afterwards, because each role supplies its own
            // saturation and value.
            if (s < 0.3f)
                Color.RGBToHSV(UnityEngine.Random.ColorHSV(0.46f, 0.71f), out h, out s, out v);

            h = HueFromSelection(h);

            Color inner = Color.HSVToRGB(h, innerSaturation, innerValue);
            Color outer = Color.HSVToRGB(h, outerSaturation, outerValue);
            Color back = Color.HSVToRGB(h, backdropSaturation, backdropValue);


            innerStroke = inner;
            outerStroke = outer;
            backdrop = back; 
        }

        /// <summary>
        /// The array order is outer stroke, inner stroke, backdrop at indices 0, 1 and 2.
        /// </summary>
        public Color[] AverageColorToBorderColors(Color averageColor)
        {
            Color[] colors = new Color[3];
            AverageColorToBorderColors(averageColor, out colors[0], out colors[1], out colors[2]);
            return colors;
        }

        public void SetMultiTintImage(Material m, Color rTint, Color gTint, Color bTint)
        {
            if (!m.HasProperty("_TintAR"))
                throw new MissingReferenceException("Renderer's first material does not have Muti-Tint shader");

            m.SetColor("_TintAR", rTint);
            m.SetColor("_TintBG", gTint);
            m.SetColor("_TintCB", bTint);
        }

        public void SetMultiTintImageToGreyscale(Material m)
        {
            if (!m.HasProperty("_TintAR"))
                throw new MissingReferenceException("Renderer's first material does not have Muti-Tint shader");

            // The greyscale slot order is backdrop, inner and outer, matching how
            // FallbackIconLoader fills the colored slots.
            m.SetColor("_TintAR", backdropGreyscaleColor);
            m.SetColor("_TintBG", innerStrokeGreyscaleColor);
            m.SetColor("_TintCB", outerStrokeGreyscaleColor);
        }

        public void SetMultiTintImage(Material m, Texture2D image)
        {
            Color[] colorFilters = AverageColorToBorderColors(AverageColorFromPixels(image.GetPixels()));
            // Passes backdrop, outer stroke and inner stroke as the three tints.
            SetMultiTintImage(m, colorFilters[2], colorFilters[0], colorFilters[1]);
        }

        /// <summary>
        /// Returns the y of the first band whose x exceeds the hue. A hue that is below no x falls
        /// back to the last entry's y, which is 0. Examples: 0.9 gives 0.733333, and 0.05 gives 0.
        /// </summary>
        public float HueFromSelection(float hue)
        {
            if (m_hueRanges.Length <= 0)
            {
                return hue;
            }

            for (int i = 0; i < m_hueRanges.Length; i++)
            {
                if (hue < m_hueRanges[i].x)
                {
                    return m_hueRanges[i].y;
                }
            }

            return m_hueRanges[m_hueRanges.Length - 1].y;
        }

        /// <summary>
        /// Same color building as AverageColorToBorderColors, but it starts from a hue and has no
        /// low-saturation replacement.
        /// </summary>
        public void HueToBorderColors(float hue, out Color outerStroke, out Color innerStroke, out Color backdrop)
        {
            hue = HueFromSelection(hue);
            Color inner = Color.HSVToRGB(hue, innerSaturation, innerValue);
            Color outer = Color.HSVToRGB(hue, outerSaturation, outerValue);
            Color b = Color.HSVToRGB(hue, backdropSaturation, backdropValue);
            innerStroke = inner;
            outerStroke = outer;
            backdrop = b;
        }

        /// <summary>
        /// Uses a 0.1 saturation floor and a random hue range of 0.3 to 0.9. It returns the raw hue
        /// without snapping it through HueFromSelection.
        /// </summary>
        public float HueFromColor(Color c)
        {
            //Convert to HSV for the first time
            float h, s, v;
            Color.RGBToHSV(c, out h, out s, out v);

            //if the saturation is too low to discern a valid hue - generate a random hue
            if (s < 0.1f)
                Color.RGBToHSV(UnityEngine.Random.ColorHSV(0.3f, 0.9f), out h, out s, out v);

            return h;
        }
    }
}
