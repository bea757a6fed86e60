/*
 * Holds the fields that JsonUtility fills from the CyteToConfig resource in CYDAVIKLog.LoadConfig,
 * which applies the flags and class list, then matches category tags against CategoriesOn and
 * Formats.
 */
namespace CYDAVIK.Core.Utils.V2
{
    // Allow json to be loaded into a class
    [System.Serializable]
    public class CYDAVIKLogConfigJson
    {
        public bool AllCategoriesOn;
        public bool AllClassesOn;
        public bool ShowIfClassANDCategory;
        public string[] CategoriesOn;
        public string[] ClassesOn;
        public CYDAVIKLogConfigFormat[] Formats;
    }

    // Basic class
    [System.Serializable]
    public class CYDAVIKLogConfigFormat
    {
        public string Prefix;
        public string Suffix;
        public string[] Categories;
        /// <summary>
        /// LoadConfig sets this from Prefix and Suffix, and keeps the entry only when Prefix,
        /// Suffix and Categories are all non-null.
        /// </summary>
        public CYDAVIKLogFormat LogFormat;
    }
}
