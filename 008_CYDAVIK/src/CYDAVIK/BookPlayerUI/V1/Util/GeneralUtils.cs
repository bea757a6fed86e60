/*
 * Static UI helpers. IsTablet estimates the screen's physical diagonal in inches from its pixel
 * size and Screen.dpi. The other methods overwrite one component of a RectTransform's localScale
 * or anchoredPosition and keep the rest.
 */
using CYDAVIK.BookPlayer.V1.Book;
using UnityEngine;

namespace CYDAVIK.BookPlayerUI.V1.Util
{
    public class GeneralUtils : MonoBehaviour
    {
        /// <summary>
        /// Example: 1536×2048 pixels at 264 dpi is 5.82 × 7.76 inches, a diagonal of about 9.7
        /// inches, so the result is true. When Screen.dpi reports 0, float division gives infinity,
        /// so the result is also true.
        /// </summary>
        public static bool IsTablet()
        {
            // Get screen dimensions and dpi
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;

            // Calculate screen size
            float screenSize = Mathf.Sqrt((width * width) + (height * height));

            // Compare screen size for tablets
            if (screenSize >= 6f)
            {
                return true;
            }

            return false;
        }

        public static void SetLocalScaleX(RectTransform rt, float scale)
        {
            rt.localScale =
                new Vector3(scale, rt.localScale.y, rt.localScale.z);
        }

        public static void SetLocalScaleY(RectTransform rt, float scale)
        {
            rt.localScale =
                new Vector3(rt.localScale.x, scale, rt.localScale.z);
        }

        public static void SetLocalScaleZ(RectTransform rt, float scale)
        {
            rt.localScale =
                new Vector3(rt.localScale.x, rt.localScale.y, scale);
        }

        public static void SetAncPosX(RectTransform rt, float pos)
        {
            rt.anchoredPosition =
                new Vector2(pos, rt.anchoredPosition.y);
        }

        public static void SetAncPosY(RectTransform rt, float pos)
        {
            rt.anchoredPosition =
                new Vector2(rt.anchoredPosition.x, pos);
        }
    }
}
