/*
 * Marks a field or property for ViewInjector to fill with a loaded asset; the constructor used
 * decides whether the asset comes from Resources or from an asset bundle.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using System;

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AssetReferenceAttribute : Attribute
    {
        public string BundleKey;

        /// <summary>
        /// ViewInjector first looks this up as a key in the view factory's inject config, and uses
        /// it as the path only when no entry exists.
        /// </summary>
        public string AssetPathOrKey;

        public string ContainerCategory;

        public AssetReferenceType ReferenceType;

        public AssetReferenceAttribute(string resourcePathOrKey)
        {
            this.AssetPathOrKey = resourcePathOrKey;
            this.ReferenceType = AssetReferenceType.Resources;
        }

        public AssetReferenceAttribute(string bundleKey, string assetPathOrKey)
        {
            this.BundleKey = bundleKey;
            this.AssetPathOrKey = assetPathOrKey;
            this.ReferenceType = AssetReferenceType.AssetBundle;
        }
    }
}
