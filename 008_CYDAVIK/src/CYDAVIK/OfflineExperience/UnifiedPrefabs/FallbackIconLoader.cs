/*
 * Builds a randomly tinted fallback icon background. It copies the image's rendering material so
 * that the tint affects only this icon. It then picks a random hue and turns it into three border
 * colors through an ImageToColorScheme, which it finds in the scene or creates on a new
 * GameObject. Those colors are written into the copy's tint slots, or greyscale tints are used
 * when isOffline is set.
 */
using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.OfflineExperience.UnifiedPrefabs
{
    public class FallbackIconLoader : MonoBehaviour
    {

        [SerializeField] Image backgroundImage;
        [SerializeField] Image seethroughBackgroundImage;

        bool isOffline = false;

        const float MIN_HUE = 0.46f;
        const float MAX_HUE = 0.71f;

        public void LoadFallbackIcon()
        {
            ImageToColorScheme conversion = FindObjectOfType<ImageToColorScheme>();

            //Create new material instance, dashboard icons share the same material reference of brandIcon.png
            Material bgMaterial = new Material(backgroundImage.materialForRendering);
            backgroundImage.material = bgMaterial;
            conversion = FindObjectOfType<ImageToColorScheme>();
            // If no scheme component exists in the scene, one is created on a new empty
            // GameObject, which later calls will find.
            if (conversion == null)
                conversion = new GameObject().AddComponent<ImageToColorScheme>();

            var hue = UnityEngine.Random.Range(MIN_HUE, MAX_HUE);

            // A saturation of 0.5 stays above the 0.3 floor in AverageColorToBorderColors, so this
            // hue is kept and only snapped by HueFromSelection; for example, 0.5 becomes 0.525.
            var averageColor = Color.HSVToRGB(hue, 0.5f, 0.5f);
            Color[] colorFilters;

            if (isOffline) conversion.SetMultiTintImageToGreyscale(bgMaterial);
            else
            {
                colorFilters = conversion.AverageColorToBorderColors(averageColor);

                // The returned array holds outer, inner and backdrop colors, so the slots receive
                // backdrop, inner and outer, the same order the greyscale path uses.
                conversion.SetMultiTintImage(bgMaterial, colorFilters[2], colorFilters[1], colorFilters[0]);
            }

            Vector2 offset = Vector2.zero;
            offset.x = UnityEngine.Random.Range(0, 1);
            offset.y = UnityEngine.Random.Range(0, 1);
            seethroughBackgroundImage.material.SetTextureOffset("_MainTex", offset);

        }
    }
}
