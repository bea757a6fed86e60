/*
 * Loads homepage assets by path, either from Unity's Resources folder or from a named bundle
 * package fetched through the bundle loading tool. The mode is a static property shared by all
 * callers, and the homepage uses Load to get its layout prefab.
 */
namespace CYDAVIK.StudentHomepage.V1 
{
    using UnityEngine;
    using CYDAVIK.Core.Bundles.V1B;
    using CYDAVIK.Core.V1.Bundles;

    public class ResourceLoader
    {
        public enum LoadingMode
        {
            RESOURCES,
            ASSET_BUNDLE
        }
        public static LoadingMode loadingMode { get; set; }

        private const string STUDENT_HOMEPAGE_BUNDLE_ASSETS_PACKAGE_NAME = "StudentHomepage.unity3d";

        static ResourceLoader()
        {
            loadingMode = LoadingMode.RESOURCES;
        }

        /// <summary>
        /// Load assigns RESOURCES to loadingMode before it switches, so its result is whatever
        /// Resources.Load returns for the path, or null.
        /// </summary>
        public static Object Load(string resourceName)
        {
            loadingMode = LoadingMode.RESOURCES;
            switch (loadingMode)
            {
                case LoadingMode.RESOURCES:
                    {
                        return Resources.Load(resourceName);
                    }
                case LoadingMode.ASSET_BUNDLE:
                    {
                        // Bundle assets are looked up by bare name. For example,
                        // "Views/Layouts/StudentHomepageLayoutUI" is cut after its last slash to
                        // "StudentHomepageLayoutUI", and a path with no slash is used as it is.
                        int index = resourceName.LastIndexOf("/");
                        if (index != -1)
                        {
                            resourceName = resourceName.Substring(index + 1);
                        }
                        BundlePackage studentHomepageAssets = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(STUDENT_HOMEPAGE_BUNDLE_ASSETS_PACKAGE_NAME);
                        if(studentHomepageAssets != null) {
                            Object asset = studentHomepageAssets.GetAsset(resourceName);
                            if(asset == null) {
                                Debug.Log("!!!!!!!!!!!!!!! " + resourceName + " is not found in bundle!");
                            }
                            return asset;
                        }
                        break;
                    }
            }
            // Reached when no bundle package was returned. An asset missing from a loaded package
            // returns null after the lighter log above.
            Debug.LogError("Assets bundle is not loaded correctly. Name = " + resourceName);
            return null;
        }
    }
}
