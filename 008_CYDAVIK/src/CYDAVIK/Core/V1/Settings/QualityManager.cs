/*
 * Classifies the running device from screen size, camera aspect and model string. GetDisplaySize
 * estimates the diagonal in inches, and GetDeviceType splits phones from tablets at 5.7 inches.
 * GetAspect and GetTrueAspect bucket the camera aspect with a 0.02 tolerance. IsWidePhone caches,
 * once per process, whether the model name or the true aspect marks a wide phone, and
 * GetTrueAspect reads IsWidePhone in turn. GetSafeAreaMarginsForWebviews returns fixed non-zero
 * margins only for the 19:9 bucket.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Settings
{
    public class QualityManager : MonoBehaviour
    {
        public List<QualitySetting> m_qualitySettings = new List<QualitySetting>();

        /// <summary>
        /// Recomputes the result through GetDeviceType on every read, so it follows the current
        /// Screen size and dpi.
        /// </summary>
        public static string DeviceTypeString
        {
            get {
                string phone = "Phone";
                string tablet = "Tablet";
                HandheldType deviceType = GetDeviceType();
                return deviceType == HandheldType.TABLET ? tablet : phone;
            }
        }

        /// <summary>
        /// Diagonal in inches at or above which GetDeviceType reports a tablet; exactly 5.7 already
        /// counts as a tablet.
        /// </summary>
        private const float PHONE_MAX_SIZE = 5.7f;
        private const float RATIO_18half_9 = 2.0f; // iPhone X rough ratio
        private const float RATIO_16_9 = 1.7777778f;
        private const float RATIO_16_10 = 1.6f;
        private const float RATIO_3_2 = 1.5f;
        private const float RATIO_4_3 = 1.3333334f;
        /// <summary>
        /// The ratio constants are tested from widest to narrowest in GetAspect and GetTrueAspect,
        /// each accepting values up to 0.02 below the constant.
        /// </summary>
        private const float RATIO_19_9 = 2.111f;  // iPhone X native ratio

        /// <summary>
        /// Maps raw identifiers from SystemInfo.deviceModel to readable names; GetRealDeviceName
        /// returns the raw value for any identifier not listed.
        /// </summary>
        private static Dictionary<string, string> m_iOSDeviceNames = new Dictionary<string, string>()
        {
            {"iPhone1,1", "iPhone1G GSM"},
            {"iPhone1,2", "iPhone3G GSM"},
            {"iPhone2,1", "iPhone3GS GSM"},
            {"iPhone3,1", "iPhone4 GSM"},
            {"iPhone3,2", "iPhone4 GSM Rev A"},
            {"iPhone3,3", "iPhone4 CDMA"},
            {"iPhone4,1", "iPhone4S"},
            {"iPhone5,1", "iPhone5"},
            {"iPhone5,2", "iPhone5 "},
            {"iPhone5,3", "iPhone5C"},
            {"iPhone5,4", "iPhone5C"},
            {"iPhone6,1", "iPhone5S"},
            {"iPhone6,2", "iPhone5S"},
            {"iPhone7,1", "iPhone6 Plus"},
            {"iPhone7,2", "iPhone6"},
            {"iPhone8,1", "iPhone6s Plus"},
            {"iPhone8,2", "iPhone6s"},
            {"iPhone8,4", "iPhoneSE"},
            {"iPhone9,1", "iPhone7 (A1660/A1779/A1780)" },
            {"iPhone9,2", "iPhone7 Plus (A1661/A1785/A1786)" },
            {"iPhone9,3", "iPhone7 (A1778)" },
            {"iPhone9,4", "iPhone7 Plus (A1784)" },
            {"iPhone10,1", "iPhone8 (A1863/A1906/A1907)" },
            {"iPhone10,4", "iPhone8 (A1905)" },
            {"iPhone10,2", "iPhone8 Plus (A1864/A1898/A1899)" },
            {"iPhone10,5", "iPhone8 Plus (A1897)" },
            {"iPhone10,3", "iPhone X (A1865/A1902)" },
            {"iPhone10,6", "iPhone X (A1901)" },
            {"iPod1,1", "iPod 1G"},
            {"iPod2,1", "iPod 2G"},
            {"iPod3,1", "iPod 3G"},
            {"iPod4,1", "iPod 4G"},
            {"iPod5,1", "iPod 5G"},
            {"iPod7,1", "iPod 6G"},
            {"iPad1,1", "iPad WiFi"},
            {"iPad2,1", "iPad2 WiFi"},
            {"iPad2,2", "iPad2 GSM"},
            {"iPad2,3", "iPad2 CDMAV"},
            {"iPad2,4", "iPad2 CDMAS"},
            {"iPad2,5", "iPad Mini WiFi"},
            {"iPad2,6", "iPad Mini WiFi + Cellular"},
            {"iPad2,7", "iPad Mini WiFi + Cellular MM"},
            {"iPad3,1", "iPad3 WiFi"},
            {"iPad3,2", "iPad3 CDMA"},
            {"iPad3,3", "iPad3 GSM"},
            {"iPad3,4", "iPad4 WiFi"},
            {"iPad3,5", "iPad4 GSM"},
            {"iPad3,6", "iPad4 GSM+CDMA"},
            {"iPad4,1", "iPad Air WiFi"},
            {"iPad4,2", "iPad Air Cellular"},
            {"iPad4,4", "iPad Mini Wifi Retina"},
            {"iPad4,5", "iPad Mini Cellular Retina"},
            {"iPad4,6", "iPad Mini 3 China"},
            {"iPad5,1", "iPad Mini 4 Wifi"},
            {"iPad5,2", "iPad Mini 4 LTE"},
            {"iPad5,3", "iPad Air 2 Wifi"},
            {"iPad5,4", "iPad Air 2 LTE"},
            {"iPad6,7", "iPad Pro Wifi"},
            {"iPad6,8", "iPad Pro Wifi + Cellular"},
        };

        private QualityDetectionMode m_qualityDetectionMode;

        /// <summary>
        /// Null until IsWidePhone is first read; after that the stored result is reused for the
        /// rest of the process.
        /// </summary>
        private static bool? _isWidePhone;

        public static bool IsWidePhone
        {
            get
            {
                if (_isWidePhone == null)
                {
                    string deviceName = GetRealDeviceName().ToLower();
                    // The name result is stored before GetTrueAspect runs, because GetTrueAspect
                    // reads IsWidePhone for aspects near 19:9; the stored non-null value keeps
                    // that read from re-entering this branch.
                    _isWidePhone = deviceName.Contains("iphone x");
                    // The || short-circuits, so GetTrueAspect is only called when the name test is
                    // false.
                    _isWidePhone = _isWidePhone.Value || GetTrueAspect() == AspectRatio.WIDE_18half_9;
                }

                return _isWidePhone.Value;
            }
        }

        /// <summary>
        /// Returns 0 whatever mode is passed.
        /// </summary>
        public static int GetQualityIndex(QualityDetectionMode mode = QualityDetectionMode.DPI)
        {
            // dpi evaluation has been removed
            // moving forward only one quality version will be used
            return 0;
        }

        /// <summary>
        /// For a 1080x1920 screen at 440 dpi, aspect 1.78 gives the 16:9 bucket and both scale
        /// factors are 1. The diagonal is about 2203 pixels and the size about 5.0 inches, which
        /// makes it a phone.
        /// </summary>
        public static float GetDisplaySize()
        {
            // portrait width and height reference
            float portraitWidth = Mathf.Min(Screen.width, Screen.height);
            float portraitHeight = Mathf.Max(Screen.width, Screen.height);

            // find aspect ratio dimensions from devices
            Vector2 aspect = GetAspectRatioDimensions(GetTrueAspect());
            float deviceWidthRatio = Mathf.Min(aspect.x, aspect.y);
            float deviceHeightRatio = Mathf.Max(aspect.x, aspect.y);

            // localized to 16:9
            // find desired-case display dimensions
            Vector2 localao = GetAspectRatioDimensions(AspectRatio.WIDE_16_9);
            float wideWidthRatio = Mathf.Min(localao.x, localao.y);
            float wideHeightRatio = Mathf.Max(localao.x, localao.y);

            // Rescales each side to 16:9 proportions; on a 1125x2436 screen in the 19:9 bucket the
            // width stays 1125 while the height becomes 2436*16/19, about 2051.
            float currentWidth = portraitWidth * wideWidthRatio / deviceWidthRatio;
            float currentHeight = portraitHeight * wideHeightRatio / deviceHeightRatio;

            // calculate diagonal of device for display size
            float diagonal = Mathf.Sqrt(Mathf.Pow(currentWidth, 2.0f) + Mathf.Pow(currentHeight, 2.0f));

            float xdpi = Screen.dpi;
            // Screen.dpi is in dots per inch, so dividing the pixel diagonal by it gives inches.
            float displaySize = diagonal / xdpi;

            return displaySize;
        }

        public static string GetRealDeviceName()
        {
            string deviceModel = SystemInfo.deviceModel;
            if (m_iOSDeviceNames.ContainsKey(deviceModel))
            {
                deviceModel = m_iOSDeviceNames[deviceModel];
            }
            return deviceModel;
        }

        public static HandheldType GetDeviceType()
        {
            HandheldType deviceType = HandheldType.PHONE;

            float displaySize = GetDisplaySize();

            if (displaySize >= PHONE_MAX_SIZE)
            {
                deviceType = HandheldType.TABLET;
            }

            return deviceType;
        }

        /// <summary>
        /// Same buckets as GetTrueAspect, except that ratios from about 1.98 up which miss the 19:9
        /// bucket report WIDE_16_9 instead of WIDE_18half_9.
        /// </summary>
        public static AspectRatio GetAspect(Camera camera = null)
        {
            Camera useCam = camera;
            if (useCam == null)
            {
                useCam = Camera.main;
            }

            float cameraAspect = useCam.aspect;
            // Portrait aspects are inverted so both orientations compare long side over short
            // side; 0.5625 becomes about 1.7778.
            if(cameraAspect < 1)
            {
                cameraAspect = 1.0f / cameraAspect;
            }

            // The 19:9 bucket needs both an aspect of at least about 2.091 and IsWidePhone;
            // otherwise even a very wide screen falls through to the next test.
            if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_19_9) && IsWidePhone)
            {
                return AspectRatio.WIDE_19_9;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_18half_9))
            {
                return AspectRatio.WIDE_16_9;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_16_9))
            {
                return AspectRatio.WIDE_16_9;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_16_10))
            {
                return AspectRatio.WIDE_16_10;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_3_2))
            {
                return AspectRatio.STANDARD_3_2;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_4_3))
            {
                return AspectRatio.STANDARD_4_3;
            }

            // Aspects below about 1.313 match no bucket.
            return AspectRatio.UNKNOWN;
        }

        /// <summary>
        /// Like GetAspect, but aspects from about 1.98 up that miss the 19:9 bucket keep
        /// WIDE_18half_9; IsWidePhone and GetDisplaySize use this version.
        /// </summary>
        public static AspectRatio GetTrueAspect(Camera camera = null)
        {
            Camera useCam = camera;
            if (useCam == null)
            {
                useCam = Camera.main;
            }

            float cameraAspect = useCam.aspect;
            if(cameraAspect < 1)
            {
                cameraAspect = 1.0f / cameraAspect;
            }

            if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_19_9) && IsWidePhone)
            {
                return AspectRatio.WIDE_19_9;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_18half_9))
            {
                return AspectRatio.WIDE_18half_9;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_16_9))
            {
                return AspectRatio.WIDE_16_9;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_16_10))
            {
                return AspectRatio.WIDE_16_10;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_3_2))
            {
                return AspectRatio.STANDARD_3_2;
            }
            else if (RoughlyGreaterThanOrEqual(cameraAspect, RATIO_4_3))
            {
                return AspectRatio.STANDARD_4_3;
            }

            return AspectRatio.UNKNOWN;
        }
        
        /// <summary>
        /// True only above about 1.353, the 4:3 ratio plus the 0.02 margin; 3:2 qualifies while
        /// exact 4:3 does not.
        /// </summary>
        public static bool IsWideScreen()
        {
            float ratio = GetAspectRatio();  // landscape

            bool isWide = RoughlyGreaterThan(ratio, RATIO_4_3);
            return isWide;
        }

        /// <summary>
        /// Uses Screen pixel sizes rather than the camera, and always divides the longer side by
        /// the shorter, so orientation does not change the result.
        /// </summary>
        public static float GetAspectRatio()
        {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);

            return longSide / shortSide;
        }

        /// <summary>
        /// Returns (long, short) pairs; UNKNOWN maps to (0, 0).
        /// </summary>
        public static Vector2 GetAspectRatioDimensions(AspectRatio aspectRatio)
        {
            switch(aspectRatio)
            {
                case AspectRatio.WIDE_19_9:
                    return GetDimensionsFromValues(19.0f, 9.0f);
                case AspectRatio.WIDE_16_9:
                    return GetDimensionsFromValues(16.0f, 9.0f);
                case AspectRatio.WIDE_16_10:
                    return GetDimensionsFromValues(16.0f, 10.0f);
                case AspectRatio.STANDARD_3_2:
                    return GetDimensionsFromValues(3.0f, 2.0f);
                case AspectRatio.STANDARD_4_3:
                    return GetDimensionsFromValues(4.0f, 3.0f);
                case AspectRatio.WIDE_18half_9:
                    return GetDimensionsFromValues(18.5f, 9.0f);
                default:
                    return GetDimensionsFromValues(0.0f, 0.0f);
            }
        }
        
        private static Vector2 GetDimensionsFromValues(float first, float second)
        {
            // ("first", "second") can be switched (ie GetDimensionsFromValues(16,9) or GetDimensionsFromValues(9,16))

            float w = Mathf.Max(first, second);
            float h = Mathf.Min(first,second);

            return new Vector2(w,h);
        }

        /// <summary>
        /// Strict test: a must exceed b by more than epsilon.
        /// </summary>
        private static bool RoughlyGreaterThan(float a, float b, float epsilon = 0.02f)
        {
            return a > b + epsilon;
        }

        /// <summary>
        /// Lenient test: a may fall up to epsilon below b, so 1.76 counts as at least 16:9 because
        /// 1.76 &gt;= 1.7778 - 0.02.
        /// </summary>
        private static bool RoughlyGreaterThanOrEqual(float a, float b, float epsilon = 0.02f)
        {
            return a >= b - epsilon;
        }

        /// <summary>
        /// Margins stay zero unless GetAspect reports WIDE_19_9; orientations not tested below,
        /// such as portrait upside down, also keep zero.
        /// </summary>
        public static Vector4 GetSafeAreaMarginsForWebviews()
        {
            Vector4 margins = Vector4.zero;

            AspectRatio ratio = GetAspect();
            if (ratio != AspectRatio.WIDE_19_9)
                return margins;

            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                margins = new Vector4(0, 44, 0, 44);
            }
            // These were the landscape tests
            else if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                     Screen.orientation == ScreenOrientation.Landscape ||
                     Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                margins = new Vector4(44, 0, 44, 23);
            }
            return margins;
        }
    }

    /// <summary>
    /// Serializable so Unity can store these entries in the component's m_qualitySettings list.
    /// </summary>
    [System.Serializable]
    public class QualitySetting
    {
        public string m_identifier = string.Empty;
        public int m_minDpi = 0;
        public int m_maxDpi = 1;
    }
}
