/*
 * Maps the platform, site area, required flag and storage priority keys. Keys absent from the JSON
 * keep the C# defaults: zero and false.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;


namespace CYDAVIK.Core.V1.Bundles
{   
    [Serializable]
    public class BundledSystemMetadata
    {

        [JsonProperty("platform")]
        public Platform m_platform;

        [JsonProperty("site_area")]
        public uint m_siteArea;

        [JsonProperty("is_required")]
        public bool m_isRequired;

        [JsonProperty("storage_priority")]
        public int m_storagePriority;
    }
}
