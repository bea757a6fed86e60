/*
 * Reports the platform name, which is always the string "android".
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using UnityEngine;

    public static class PlatformHelper
    {
        public static string PlatformName
        {
            get
            {
				return "android";
            }
        }

    }
}
