/*
 * Holds the parameters of one asset-bundle load as settable properties, built either from loose
 * names or from a BundleManifest. Both constructors fill a missing assetName from the last segment
 * of bundleName through the static ExtractDefaultAssetName, which AssetBundleVariantSelector also
 * calls. The manifest constructor also copies the manifest's crc, permanence, required flag, key,
 * version and url into a new BundleDescription and the matching properties. The name-based
 * constructor leaves bundleDescriptionWhenBuild null.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Bundles.V2;
using UnityEngine;

namespace CYDAVIK.Assets.V2
{
    public class AssetBundleRequest
    {
        //if bundleName has big path localRes we need to find path to assset after last '/'
        public AssetBundleRequest(string bundleName, string assetName, AssetSourceType recomendedAssetBundleSource, System.Object sender)
        {
            this.bundleName = bundleName;
            this.assetName = assetName;

            // A null assetName is derived from bundleName, e.g. "ui/shop/Banner" gives "Banner";
            // bundleName must then be non-null, since ExtractDefaultAssetName calls Contains on
            // it.
            if (assetName == null)
                this.assetName = ExtractDefaultAssetName(bundleName);

            this.recomendedAssetBundleSource = recomendedAssetBundleSource;

            this.sender = sender;
        }

        /// <summary>
        /// Takes the bundle name from manifest.Name and leaves recomendedAssetBundleSource and
        /// sender at their default values.
        /// </summary>
        public AssetBundleRequest(BundleManifest manifest, string assetName)
        {
            bundleDescriptionWhenBuild = new BundleDescription();
            bundleName = manifest.Name;

            this.assetName = assetName;

            if (assetName == null)
                this.assetName = ExtractDefaultAssetName(bundleName);

            bundleDescriptionWhenBuild.crc = manifest.Crc;
            bundleDescriptionWhenBuild.isPermanent = manifest.isPermanent;
            bundleDescriptionWhenBuild.isRequired = manifest.IsRequired;
            bundleDescriptionWhenBuild.key = manifest.Key;
            bundleDescriptionWhenBuild.version = manifest.Version;

            // The version is kept both inside the description and here, so callers can read it
            // without going through bundleDescriptionWhenBuild.
            bundleVersionCode = manifest.Version;

            bundleUrl = manifest.Url;
        }

        #region ================== PUBLIC INTERFACE =======================
        #region setters getters
        public BundleDescription bundleDescriptionWhenBuild { get; set; }

        public string bundleUrl { get; set; }

        public string variant { get; set; }

        public string fullPath { get; set; }

        public string bundleName { get; set; }

        public string assetName { get; set; }

        public string perfectMatch { get; set; }

        public AssetSourceType recomendedAssetBundleSource { get; set; }

        public AssetSourceType targetAssetBundleSource { get; set; }

        public System.Object sender { get; set; }

        public bool inBackground { get; set; }

        public bool loadBundleOnlyDoNotInstantiate { get; set; }

        public bool keepTheBundleReturnReferenceToIt { get; set; }

        public AssetBundle bundleReference { get; set; }

        public int bundleVersionCode { get; set; }
        #endregion setters getters
        #endregion ==============================================================

        #region ================ PRIVATE METHODS ================================

        #region ============ helper methods ==========================
        /// <summary>
        /// Returns the text after the last '/', or the whole name when there is none: "Banner"
        /// stays "Banner", "a/b/Banner" gives "Banner", and a trailing slash as in "a/b/" gives an
        /// empty string.
        /// </summary>
        public static string ExtractDefaultAssetName(string bundleName)
        {
            string assetName;
            if (!bundleName.Contains("/"))
            {
                assetName = bundleName;
            }
            else
            {
                string[] splitPath = bundleName.Split('/');
                assetName = splitPath[splitPath.Length - 1];
            }

            return assetName;
        }
        #endregion
        #endregion =============================================================
    }
}
