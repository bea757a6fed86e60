/*
 * Loads the app's JSON configuration from the Resources text asset named AppDataConfig and
 * deserializes it with Json.NET into AppDataJson. It then copies the values into static fields
 * that read-only properties expose to the whole process. LoadLocalConfigFile runs
 * LoadConfigWithoutEvent and then broadcasts AppDataLoadedSC through Transmitter, while
 * LoadConfigWithoutEvent alone loads without any broadcast. UpdateDataUsingJson does the copying
 * and parses the store, market and language strings into enums, so those config values must match
 * the enum names exactly. Until a load succeeds the properties return their field defaults, mostly
 * null, and storeBundleIDs starts a load itself if the bundle IDs are still missing.
 */
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.AppData
{
    public class AppData
    {
        /// <summary>
        /// Resources.Load takes the asset path without extension, so the file must sit under a
        /// Resources folder and be imported as a TextAsset.
        /// </summary>
        private const string JSON_FILE_NAME = "AppDataConfig";

        // Whether the appConfig has been loaded
        private static bool m_isConfigLoaded = false;

        private static string m_serverURI;
        private static string m_uri;
        private static string m_platform;
        private static string m_marketURI;
        private static string m_proxyHost;
        /// <summary>
        /// Stays 0 until a config is loaded or ProxyPort is set; a JSON file without proxyPort also
        /// leaves it at 0.
        /// </summary>
        private static int m_proxyPort = 0;
        /// <summary>
        /// Starts empty rather than null, but a loaded config that omits the key replaces it with
        /// null.
        /// </summary>
        private static string m_clearDataBelowVersion = string.Empty;
        private static string m_buildNumber;
        private static string m_versionCode;
        private static float m_apiVersion = 0f;
        private static string m_facebookAppID;
        /// <summary>
        /// The market and both languages keep these US / en_US defaults when the config has no
        /// international block.
        /// </summary>
        private static MarketInfo m_market = MarketInfo.US;
        private static StoreInfo m_store;
        private static Language m_defaultLanguage = Language.en_US;
        private static Language m_localizedLanguage = Language.en_US;
        /// <summary>
        /// Null until the first successful load, so StoreURL returns null before then; each load
        /// replaces the dictionary rather than adding to it.
        /// </summary>
        private static Dictionary<StoreInfo, string> m_storeURL = null;
        private static Dictionary<StoreInfo, string> m_storeBundleID;
        private static List<string> m_iapProducts;
        /// <summary>
        /// Read from Unity's SystemInfo when the class is first initialised, not from the config,
        /// so reloading never changes it.
        /// </summary>
        private static string m_osVersion = SystemInfo.operatingSystem;

        private static string m_internalAppName;
        private static string m_externalAppName;

        private static AdjustKeys m_Adjusteys;
        private static string m_mobileConfigPath;

        public static bool IsConfigLoaded
        {
            get { return m_isConfigLoaded; }
        }

        /// <summary>
        /// A value set here is overwritten by the next config load, which reassigns m_serverURI
        /// from the JSON.
        /// </summary>
        public static string ServerURI
        {
            get { return m_serverURI; }
            set { m_serverURI = value; }
        }

        public static string Uri
        {
            get { return m_uri; }
        }

        public static string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }

        public static int ProxyPort
        {
            get { return m_proxyPort; }
            set { m_proxyPort = value; }
        }

        public static float ApiVersion
        {
            get { return m_apiVersion; }
        }

        public static string ClearDataBelowVersion
        {
            get { return m_clearDataBelowVersion; }
        }


        public static string MarketURI
        {
            get { return m_marketURI; }
        }


        public static string BuildNumber
        {
            get { return m_buildNumber; }
        }

        public static string VersionCode
        {
            get { return m_versionCode; }
        }

        public static MarketInfo Market
        {
            get { return m_market; }
        }

        public static StoreInfo Store
        {
            get { return m_store; }
        }

        public static string FacebookAppID
        {
            get { return m_facebookAppID; }
        }

        public static Language DefaultLanguage
        {
            get { return m_defaultLanguage; }
        }

        public static Language LocalizedLanguage
        {
            get { return m_localizedLanguage; }
        }

        public static Dictionary<StoreInfo, string> StoreURL
        {
            get { return m_storeURL; }
        }


        public static Dictionary<StoreInfo, string> StoreID
        {
            get { return m_storeBundleID; }
        }

        public static string OSVersion
        {
            get { return m_osVersion; }
        }

        public static string Platform
        {
            get { return m_platform; }
        }

        public static List<string> IapProducts
        {
            get { return m_iapProducts; }
        }

        public static string InternalAppName
        {
            get { return m_internalAppName; }
        }
        public static string ExternalAppName
        {
            get { return m_externalAppName; }
        }

        public static AdjustKeys AdjustKeys
        {
            get { return m_Adjusteys; }
        }

        public static string MobileConfigPath
        {
            get { return m_mobileConfigPath; }
        }

        /// <summary>
        /// The broadcast also happens when the asset is missing or fails to parse, because those
        /// cases are only logged; an exception rethrown from UpdateDataUsingJson propagates and
        /// skips the broadcast.
        /// </summary>
        public static void LoadLocalConfigFile()
        {
            LoadConfigWithoutEvent();
            Transmitter.instance.Send<AppDataLoadedSC>(new AppDataLoadedSC());
        }


        public static void LoadConfigWithoutEvent(bool refreshDatabase = false)
        {
            TextAsset appDataConfig = Resources.Load<TextAsset>(JSON_FILE_NAME);
            if (appDataConfig != null)
            {
                AppDataJson appDataJson = null;
                try
                {
                    // A malformed file is logged here and leaves appDataJson null, which the
                    // branch below reports instead of throwing.
                    appDataJson = JsonConvert.DeserializeObject<AppDataJson>(appDataConfig.text);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }

                if (appDataJson != null)
                {
                    UpdateDataUsingJson(appDataJson);
                    // Set only after every field was copied without an exception, so a rethrown
                    // failure leaves the flag as it was.
                    m_isConfigLoaded = true;
                }
                else
                {
                    Debug.Log("Invalid parse for app data");
                }
            }
            else
            {
                Debug.LogError("AppData: AppDataConfig file not found!");
            }
        }

        /// <summary>
        /// Overwrites all static fields from the parsed JSON in order, so a failure partway leaves
        /// the earlier fields updated and the later ones unchanged.
        /// </summary>
        private static void UpdateDataUsingJson(AppDataJson appDataJson)
        {
            try
            {
                m_serverURI = appDataJson.uri;

                // In debug builds a stored APIServer preference overrides ServerURI, while Uri
                // below always keeps the value from the file.
                if (UnityEngine.Debug.isDebugBuild && PlayerPrefs.HasKey("APIServer"))
                {
                    m_serverURI = PlayerPrefs.GetString("APIServer");
                }
                m_uri = appDataJson.uri;
                m_mobileConfigPath = appDataJson.mobileConfigPath;
                m_proxyHost = appDataJson.proxyHost;
                m_proxyPort = appDataJson.proxyPort;
                m_platform = appDataJson.platform;
                m_clearDataBelowVersion = appDataJson.clearDataBelowVersion;
                m_buildNumber = appDataJson.buildNumber;
                m_versionCode = appDataJson.versionNumber;
                m_apiVersion = appDataJson.apiVersion;
                m_facebookAppID = appDataJson.facebookAppID;

                // Filling up Store Urls
                m_storeURL = new Dictionary<StoreInfo, string>();
                // Enum.Parse is case-sensitive and throws on a key that is not a StoreInfo name,
                // and a missing storesURL object makes this foreach throw; both reach the catch
                // below.
                foreach (var item in appDataJson.storeURL)
                {
                    StoreInfo key = (StoreInfo)System.Enum.Parse(typeof(StoreInfo), item.Key);
                    string value = item.Value;

                    m_storeURL.Add(key, value);
                }

                m_storeBundleID = new Dictionary<StoreInfo, string>();
                foreach (var item in appDataJson.storeBundleID)
                {
                    StoreInfo key = (StoreInfo)System.Enum.Parse(typeof(StoreInfo), item.Key);
                    string value = item.Value;

                    m_storeBundleID.Add(key, value);
                }

                // The store value must also be a key of storesURL, because the market URI is
                // looked up there next and a missing key throws KeyNotFoundException.
                m_store = (StoreInfo)System.Enum.Parse(typeof(StoreInfo), appDataJson.store);

                //Assign Market Url
                m_marketURI = m_storeURL[m_store];

                // By default all Intl configuration will be Us
                if (appDataJson.international != null)
               {
                    // When present, the block must hold all three fields with valid enum names; a
                    // null or unknown value throws and ends the copy.
                    m_market = (MarketInfo)System.Enum.Parse(typeof(MarketInfo), appDataJson.international.market);
                    m_defaultLanguage = (Language)System.Enum.Parse(typeof(Language), appDataJson.international.defaultLanguage);
                    m_localizedLanguage = (Language)System.Enum.Parse(typeof(Language), appDataJson.international.localizedLanguage);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                // The bare throw keeps the original stack trace, so the caller sees the exception
                // after it has been logged.
                throw;
            }

            // Initialize with default. Jumpstart will update it.
            m_iapProducts = appDataJson.iapProducts;

            // Missing app names become empty strings, so these two properties never return null
            // after a load.
            m_internalAppName = appDataJson.internalAppName ?? string.Empty;
            m_externalAppName = appDataJson.externalAppName ?? string.Empty;

            // Null when the JSON has no adjustKeys object, so AdjustKeys callers must handle null.
            m_Adjusteys = appDataJson.adjustKeys;
        }


        /// <summary>
        /// Returns a new list with the bundle ID values on each call, so changing it does not
        /// affect the stored map. A first call before any load runs LoadLocalConfigFile, which also
        /// broadcasts AppDataLoadedSC. If loading fails, the call logs an error and returns an
        /// empty list.
        /// </summary>
        public static List<string> storeBundleIDs()
        {
            List<string> mStoreBundleIDs = new List<string>();
            if (m_storeBundleID == null)
            {
                LoadLocalConfigFile();
            }
            if (m_storeBundleID != null)
            {
                foreach (string item in m_storeBundleID.Values)
                {
                    mStoreBundleIDs.Add(item);
                }
            }
            else
            {
                Debug.LogError("JSON NOT LOADED");
            }
            return mStoreBundleIDs;
        }

        /// <summary>
        /// Picks a domain suffix from the loaded Market, for example CN gives "cn". JP, US and any
        /// unlisted market give "com".
        /// </summary>
        public static string GetURLExtension()
        {
            switch (Market)
            {
                case MarketInfo.US:
                    return "com";
                case MarketInfo.CN:
                    return "cn";
                case MarketInfo.JP:
                    return "com";
                case MarketInfo.TW:
                    return "tw";
                case MarketInfo.KR:
                    return "kr";
                default:
                    return "com";
            }
        }
    }
}
