/*
 * Exposes the asset info map inherited from AssetPathPayload through the read-only ASSET_INFO
 * property that the IAssetPayload interface asks for.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Payloads
{
    [Serializable]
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
