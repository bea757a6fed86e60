/*
 * Serializable asset payload that exposes the inherited assetInfo map, nested by two string keys,
 * through the read-only ASSET_INFO property.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.LearningPath.V2.Payloads
{
    [System.Serializable]
    public class AssetPayload : AssetPathPayload, IAssetPayload
    {
        public Dictionary<string, Dictionary<string, string>> ASSET_INFO
        {
            get
            {
                return assetInfo;
            }
        }
    }
}
