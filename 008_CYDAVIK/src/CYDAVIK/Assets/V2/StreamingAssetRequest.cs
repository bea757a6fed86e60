/*
 * Carries one streaming asset lookup: the asset name, the suggested source and the requester, plus
 * fields for the resolved bundle, variant, paths and target source.
 */
using UnityEngine;
using CYDAVIK.Bundles.V2;

namespace CYDAVIK.Assets.V2 
{
    public class StreamingAssetRequest
    {
        public BundleDescription bundleDescriptionWhenBuild {get; set;} 
        public string variant {get; set;}
        public string fullPath {get; set;} 
        public string bundleName { get; set;} 
        public string assetName { get; set; } 
        public string perfectMatch {get; set;} 

        public StreamingAssetsSource recomendedAssetBundleSource {get; set;}
        public StreamingAssetsSource targetAssetBundleSource {get; set;}
        public object sender {get; set;}

        /// <summary>
        /// Only the name, suggested source and sender are set here; every other property stays null
        /// until a caller assigns it.
        /// </summary>
        public StreamingAssetRequest(string assetName, StreamingAssetsSource recomendedAssetBundleSource, object sender)
        {
            this.assetName = assetName;
            this.recomendedAssetBundleSource = recomendedAssetBundleSource;
            this.sender = sender;

        }
    }
}
