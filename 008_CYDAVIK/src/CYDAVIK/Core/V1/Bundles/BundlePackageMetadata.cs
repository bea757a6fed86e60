/*
 * Per-package settings stored in public fields with no JsonProperty names.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Bundles
{
    [System.Serializable]
    public class BundlePackageMetadata
    {
        public string m_packageName;

        public string m_url;

        public bool m_isRequired;

        public bool m_loadAsync;

        public int m_priority;
        public int m_version;
        public uint m_crc;
        public PackageType m_packageType;

        public BundledContentType m_bundleType;

        /// <summary>
        /// Json.NET runs this constructor before filling fields, so missing keys keep these
        /// defaults: required, async, zero priority, version and crc, PERMANENT, MIXED.
        /// </summary>
        public BundlePackageMetadata()
        {
            m_packageName = string.Empty;
            m_url = string.Empty;
            m_isRequired = true;
            m_loadAsync = true;
            m_priority = 0;
            m_version = 0;
            m_crc = 0;
            m_packageType = PackageType.PERMANENT;
            m_bundleType = BundledContentType.MIXED;
        }
    }
}
