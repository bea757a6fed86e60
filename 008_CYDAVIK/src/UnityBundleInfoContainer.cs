/*
 * Defines the JSON shape for bundle data: bundle_paths maps strings to strings, and bundle_info
 * maps an outer key to an inner key to a BundleManifest. m_info starts empty, so it stays non-null
 * even when the JSON omits it.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1.Network;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Bundles.V2;
using CYDAVIK.DalneTia.UserData;
using Object = System.Object;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

[System.Serializable]
public class UnityBundleInfoContainer
{
    [JsonProperty("bundle_paths")]
    public Dictionary<string, string> m_bundlePaths;

    [JsonProperty("bundle_info")]
    public Dictionary<string, Dictionary<string, BundleManifest>> m_info = new Dictionary<string, Dictionary<string, BundleManifest>>();
}
