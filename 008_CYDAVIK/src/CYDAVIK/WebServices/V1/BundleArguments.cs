/*
 * Request arguments naming a bundle key and variant, stamped with the current platform string when
 * constructed.
 */
using System;
using CYDAVIK.Core.Platforms.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    [Serializable]
    public class BundleArguments
    {
        [SerializeField]
        [JsonProperty("bundle_key")]
        public string m_bundleKey;

        [SerializeField]
        [JsonProperty("variant")]
        public string m_variant;

        [JsonProperty("platform")]
        public string m_platform;

        public BundleArguments(string bundleKey, string variant)
        {
            m_bundleKey = bundleKey;
            // A null or empty variant becomes "NoVariant", so the field is never empty after this
            // constructor.
            m_variant = string.IsNullOrEmpty(variant) ? "NoVariant" : variant;
            m_platform = PlatformInfo.GetPlatformAsString();
        }

        /// <summary>
        /// Leaves key and variant null; only the platform is filled.
        /// </summary>
        public BundleArguments()
        {
            m_platform = PlatformInfo.GetPlatformAsString();
        }
    } // BundleArguments
} // CYDAVIK.WebServices.V1
