using System;
using System.Collections.Generic;
using CYDAVIK.Store.Interface;
using CYDAVIK.WebServices.V1;

namespace Store.Payloads
{
    /// <summary>
    /// Object used to fill the response of the asset web service call.
    /// </summary>
    [Serializable]
    public class AssetPayload: AssetPathPayload, IAssetPayload
    {
        /// <summary>
        /// Exposes the inherited assetInfo table through the interface's property name.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> ASSET_INFO { get { return assetInfo; } }
    }

}
