/*
 * Json.NET data model for the AppDataConfig asset, where each JsonProperty attribute maps a JSON
 * key to a field. AppData reads an instance of it once per load. Nested InternationalData holds
 * the optional regional settings, and AdjustKeys holds the signInKey value.
 */
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.AppData
{
    public class AppDataJson
    {
        [JsonProperty("uri")]
        public string uri;
        [JsonProperty("fallbackApi")]
        public string fallbackApi;
        [JsonProperty("mobileConfigPath")]
        public string mobileConfigPath;
        [JsonProperty("proxyHost")]
        public string proxyHost;
        /// <summary>
        /// An int field, so a missing key deserializes to 0 rather than null.
        /// </summary>
        [JsonProperty("proxyPort")]
        public int proxyPort;
        [JsonProperty("platform")]
        public string platform;
        [JsonProperty("marketUri")]
        public string marketUri;
        [JsonProperty("appVersionAndroid")]
        public string appVersionAndroid;
        [JsonProperty("appVersionIOS")]
        public string appVersionIOS;
        [JsonProperty("clearDataBelowVersion")]
        public string clearDataBelowVersion;
        [JsonProperty("buildNumber")]
        public string buildNumber;
        [JsonProperty("versionNumber")]
        public string versionNumber;
        [JsonProperty("apiVersion")]
        public float apiVersion;

        [JsonProperty("store")]
        public string store;
        [JsonProperty("facebookAppID")]
        public string facebookAppID;
        /// <summary>
        /// The JSON key is "storesURL"; AppData parses each key as a StoreInfo name, so every key
        /// must match an enum member exactly.
        /// </summary>
        [JsonProperty("storesURL")]
        public Dictionary<string, string> storeURL;
        [JsonProperty("storesBundleID")]
        public Dictionary<string, string> storeBundleID;

        /// <summary>
        /// Optional; when it is absent this stays null and AppData keeps its US / en_US defaults.
        /// </summary>
        [JsonProperty("international")]
        public InternationalData international;

        /// <summary>
        /// Read from the JSON key "products", not from "iapProducts".
        /// </summary>
        [JsonProperty("products")]
        public List<string> iapProducts;

        [JsonProperty("internalAppName")]
        public string internalAppName;

        [JsonProperty("externalAppName")]
        public string externalAppName;

        [JsonProperty("adjustKeys")]
        public AdjustKeys adjustKeys;

        public class InternationalData
        {
            [JsonProperty("defaultLanguage")]
            public string defaultLanguage;
            [JsonProperty("localizedLanguage")]
            public string localizedLanguage;
            [JsonProperty("market")]
            public string market;
        }
    }

    /// <summary>
    /// Analytics partner keys
    /// </summary>
    public class AdjustKeys
    {
        /// <summary>
        /// Public parameterless constructor that Json.NET uses to create the object before filling
        /// signInKey.
        /// </summary>
        public AdjustKeys()
        {

        }

        /// <summary>
        /// Each partner app would potentially use different sign-in tokens
        /// Therefore we retrieve the key as part of app data configuration for setting it during SignInCommand 
        /// </summary>
        [JsonProperty("signInKey")]
        public string signInKey { get; protected set; }
    }
}
