/*
 * Lists package metadata under "packages". The constructor's empty list lets AddPackage append
 * without a null check.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;



namespace CYDAVIK.Core.V1.Bundles

{
    [System.Serializable]
    public class BundledSystemManifest
    {

        [JsonProperty("packages")]
        public List<BundlePackageMetadata> m_packages;

        public BundledSystemManifest()
        {
            m_packages = new List<BundlePackageMetadata>();
        }
    }
}
