/*
 * Payload whose "asset_info" key maps each string to a string-to-string dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// For GetAssetPaths WS
    /// </summary>
    public class AssetPathPayload : Payload
    {
        [JsonProperty("asset_info")]
        public Dictionary<string, Dictionary<string, string>> assetInfo;
    }
}
