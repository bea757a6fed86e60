using UnityEngine;

namespace CYDAVIK.Core.Platforms.V1
{
    /// <summary>
    /// The platform name the web services expect.
    /// </summary>
    public static class PlatformInfo
    {
        /// <summary>
        /// "ios" on iPhone and iPad, "android" everywhere else (the editor asks for the Android
        /// content too).
        /// </summary>
        public static string GetPlatformAsString()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        }
    }
}
