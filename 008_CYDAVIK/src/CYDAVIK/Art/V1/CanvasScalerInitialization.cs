/*
 * Sets the reference resolution of the CanvasScaler on the given object to 940×540 on phones and
 * 940×768 on every other device type, and logs an error when the object has no CanvasScaler.
 */
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1
{
    public class CanvasScalerInitialization
    {
        private static float m_heightTablet = 768f;
        private static float m_heightPhone = 540f;

        private static float m_widthTablet = 940f;
        private static float m_widthPhone = 940f;

        public static void Init(GameObject container)
        {
            float width = m_widthTablet;
            float height = m_heightTablet;

            CanvasScaler canvas = container.GetComponent<CanvasScaler>();

            // Any device type other than PHONE keeps the tablet values set above.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                width = m_widthPhone;
                height = m_heightPhone;
            }

            if (canvas != null)
            {
                canvas.referenceResolution = new Vector2(width, height);
            }
            else
            {
                Debug.LogError("CanvasScaler was not found in UILayer");
            }

        }
    }

}
