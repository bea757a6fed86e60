/*
 * Wraps one BundledSystemManifest read from the "manifest" key.
 */
using CYDAVIK.Core.V1.Bundles;
using Newtonsoft.Json;


using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    public class BundleInfo
	{		
        [JsonProperty("manifest")]
        public BundledSystemManifest m_manifest;
    }
}
