/*
 * Extension method that turns a StoreInfo value into the store label used for analytics. Regional
 * variants share one label, and values with no label map to an empty string.
 */
using CYDAVIK.Core.V1.AppData;

namespace CYDAVIK.Core.V1.AppData
{
    public static class EnumStoreString
    {

        /// <summary>
        /// Example: GOOGLE, GOOGLE_JP and GOOGLE_TW all return "Google Play Store", and every IOS_
        /// value returns "Apple App Store".
        /// </summary>
        public static string StringForAnalytics(this StoreInfo storeInfo)
        {
            switch (storeInfo)
            {
                case StoreInfo.AMAZON:
                    return "Amazon App Store";
                case StoreInfo.BAIDU_CN:
                    return "Baidu";
                case StoreInfo.GOOGLE:
                    return "Google Play Store";
                case StoreInfo.SAMSUNG:
                    return "Samsung App Store";
                case StoreInfo.STORE360_CN:
                    return "360";
                case StoreInfo.TENCENT_CN:
                    return "Tencent";
                case StoreInfo.WANDOUJIA_CN:
                    return "Wandoujia";
                case StoreInfo.XIAOMI_CN:
                    return "Xiaomi";
                case StoreInfo.AMAZON_JP:
                case StoreInfo.AMAZON_TW:
                    return "Amazon App Store";
                case StoreInfo.GOOGLE_JP:
                case StoreInfo.GOOGLE_TW:
                    return "Google Play Store";
                case StoreInfo.SAMSUNG_JP:
                case StoreInfo.SAMSUNG_TW:
                    return "Samsung App Store";
                case StoreInfo.IOS_US:
                case StoreInfo.IOS_CN:
                case StoreInfo.IOS_TW:
                case StoreInfo.IOS_JP:
                    return "Apple App Store";
                
                // WINDOWS has no label of its own and falls through to default, so it returns an
                // empty string like any value not listed.
                case StoreInfo.WINDOWS:

                default:
                    return string.Empty;
            }
        }
    }
}
