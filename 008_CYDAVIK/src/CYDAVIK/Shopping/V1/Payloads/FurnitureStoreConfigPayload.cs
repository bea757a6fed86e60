using CYDAVIK.Shopping.V1.Payloads.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.WebServices.V1;
using global::Store.Payloads;
using System;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Payloads
{
    /// <summary>
    /// This object is Serializable to provide access to the fields for debugging with the Unity Inspector.
    /// </summary>
    [Serializable]
    public class FurnitureStoreConfigPayload : Payload, IFurnitureStoreConfigPayload
    {
        /// <summary>
        /// JSON key the furniture store config is read from; the field stays default when the key
        /// is absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("STORE_FURNITURE")] public PlatformStorePayload m_platformStorePayload = default;

        public FurnitureStoreConfigPayload() : base() { }
        
        /// <summary>
        /// Returns the deserialized store block, which is null if the JSON lacked the key.
        /// </summary>
        public IPlatformStorePayload PlatformStorePayload() {
            return m_platformStorePayload; 
        }
    }
}
