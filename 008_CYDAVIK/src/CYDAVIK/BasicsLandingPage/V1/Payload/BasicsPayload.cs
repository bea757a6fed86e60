namespace CYDAVIK.BasicsLandingPage.V1.Payload
{
    using Core.V1.Utils;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Collections.Generic;

    /// <summary>
    /// Deserialized object representing a list of payloads.
    /// </summary>
    public class BasicsPayload
    {
        /// <summary>
        /// Outer key is the payload name, such as "landing_page_payload". The inner map goes from a
        /// name to a path relative to the CDN root.
        /// </summary>
        [JsonProperty("asset_info")]
        public Dictionary<string, Dictionary<string, string>> m_assetInfo;
    }
}
