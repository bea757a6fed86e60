/*
 * Json.NET shape holding a "manifest" and a "metadata" object. BundleUtility deserializes it and
 * passes both parts to BundledSystem.Initialize.
 */
using Newtonsoft.Json;
using UnityEngine;


namespace CYDAVIK.Core.V1.Bundles
{
    [System.Serializable]
    public class BundledSystemContainer
    {

        [JsonProperty("manifest")]
        public BundledSystemManifest m_manifest;

        [JsonProperty("metadata")]
        public BundledSystemMetadata m_metadata;

        public void Initialize(BundledSystemManifest manifest, BundledSystemMetadata metadata)
        {
            m_manifest = manifest;
            m_metadata = metadata;
        }
    }
}
