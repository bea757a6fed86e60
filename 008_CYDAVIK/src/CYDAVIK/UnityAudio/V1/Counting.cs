/*
 * Turns an integer into the ordered list of clip configurations that speak it, one per spoken
 * part. On Awake it requests an asset group from the web service, and when the response arrives it
 * resolves every NUMBER_MAP entry to an asset value. GetOrderedNumber splits the number into
 * millions, thousands and the rest, and splits each group into a hundreds part and a 1-99 part.
 * AddNumber looks up each part and puts the CDN root domain in front of it to form the clip path.
 * Calls made before the response arrives get configs with no clip path.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.UnityAudio.V1
{
    public class Counting : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last Counting to wake is the one reached through it.
        /// </summary>
        public static Counting instance { get; private set; }

        private const string AMOUNT = "Amount";
        private const string TOKEN = "token";
        private const string ARGUMENTS = "arguments";
        /// <summary>
        /// Name of the asset group requested, and the key under which the response payload holds
        /// its assets.
        /// </summary>
        private const string ASSETS = "counting_audio";
        /// <summary>
        /// Appended to digit keys when useDaily is set, selecting the _daily entry of each pair in
        /// NUMBER_MAP.
        /// </summary>
        private const string DAILY = "_daily";
        /// <summary>
        /// Key passed to GetDomainWithKey to get the prefix for every clip path.
        /// </summary>
        private const string CDN_CONTENT_ROOT_URL = "cdn_content_root_url";

        /// <summary>
        /// Place values used to split a number into groups and parts.
        /// </summary>
        private const int MILLIONS = 1000000;
        private const int THOUSANDS = 1000;
        private const int HUNDREDS = 100;
        /// <summary>
        /// Scale words follow a group and are always looked up without the daily suffix.
        /// </summary>
        private const string MILLION = "million";
        private const string THOUSAND = "thousand";

        /// <summary>
        /// Lookup key to asset value, filled from the response; it stays empty until OnReceivedData
        /// runs, and AddNumber only reads it.
        /// </summary>
        private Dictionary<string, string> m_numberMap = new Dictionary<string, string>();

        /// <summary>
        /// Lookup key to asset name for 0-99, the hundreds 100-900, 1000 and the scale words; each
        /// numeric key also has a _daily variant. For numbers below one billion, GetOrderedNumber
        /// only produces 0-99, 100-900, million and thousand.
        /// </summary>
        private static readonly Dictionary<string, string> NUMBER_MAP = new Dictionary<string, string>()
        {
            {"0", "0" },
            {"0_daily", "0t" },
            {"1","1" },
            {"1_daily","1t" },
            {"2","2" },
            {"2_daily","2t" },
            {"3","3" },
            {"3_daily","3t" },
            {"4","4" },
            {"4_daily","4t" },
            {"5","5" },
            {"5_daily","5t" },
            {"6","6" },
            {"6_daily","6t" },
            {"7","7" },
            {"7_daily","7t" },
            {"8","8" },
            {"8_daily","8t" },
            {"9","9" },
            {"9_daily","9t" },
            {"10","10" },
            {"10_daily","10t" },
            {"11","11" },
            {"11_daily","11t" },
            {"12","12" },
            {"12_daily","12t" },
            {"13","13" },
            {"13_daily","13t" },
            {"14","14" },
            {"14_daily","14t" },
            {"15","15" },
            {"15_daily","15t" },
            {"16","16" },
            {"16_daily","16t" },
            {"17","17" },
            {"17_daily","17t" },
            {"18","18" },
            {"18_daily","18t" },
            {"19","19" },
            {"19_daily","19t" },
            {"20","20" },
            {"20_daily","20t" },
            {"21","21" },
            {"21_daily","21t" },
            {"22","22" },
            {"22_daily","22t" },
            {"23","23" },
            {"23_daily","23t" },
            {"24","24" },
            {"24_daily","24t" },
            {"25","25" },
            {"25_daily","25t" },
            {"26","26" },
            {"26_daily","26t" },
            {"27","27" },
            {"27_daily","27t" },
            {"28","28" },
            {"28_daily","28t" },
            {"29","29" },
            {"29_daily","29t" },
            {"30","30" },
            {"30_daily","30t" },
            {"31","31" },
            {"31_daily","31t" },
            {"32","32" },
            {"32_daily","32t" },
            {"33","33" },
            {"33_daily","33t" },
            {"34","34" },
            {"34_daily","34t" },
            {"35","35" },
            {"35_daily","35t" },
            {"36","36" },
            {"36_daily","36t" },
            {"37","37" },
            {"37_daily","37t" },
            {"38","38" },
            {"38_daily","38t" },
            {"39","39" },
            {"39_daily","39t" },
            {"40","40" },
            {"40_daily","40t" },
            {"41","41" },
            {"41_daily","41t" },
            {"42","42" },
            {"42_daily","42t" },
            {"43","43" },
            {"43_daily","43t" },
            {"44","44" },
            {"44_daily","44t" },
            {"45","45" },
            {"45_daily","45t" },
            {"46","46" },
            {"46_daily","46t" },
            {"47","47" },
            {"47_daily","47t" },
            {"48","48" },
            {"48_daily","48t" },
            {"49","49" },
            {"49_daily","49t" },
            {"50","50" },
            {"50_daily","50t" },
            {"51","51" },
            {"51_daily","51t" },
            {"52","52" },
            {"52_daily","52t" },
            {"53","53" },
            {"53_daily","53t" },
            {"54","54" },
            {"54_daily","54t" },
            {"55","55" },
            {"55_daily","55t" },
            {"56","56" },
            {"56_daily","56t" },
            {"57","57" },
            {"57_daily","57t" },
            {"58","58" },
            {"58_daily","58t" },
            {"59","59" },
            {"59_daily","59t" },
            {"60","60" },
            {"60_daily","60t" },
            {"61","61" },
            {"61_daily","61t" },
            {"62","62" },
            {"62_daily","62t" },
            {"63","63" },
            {"63_daily","63t" },
            {"64","64" },
            {"64_daily","64t" },
            {"65","65" },
            {"65_daily","65t" },
            {"66","66" },
            {"66_daily","66t" },
            {"67","67" },
            {"67_daily","67t" },
            {"68","68" },
            {"68_daily","68t" },
            {"69","69" },
            {"69_daily","69t" },
            {"70","70" },
            {"70_daily","70t" },
            {"71","71" },
            {"71_daily","71t" },
            {"72","72" },
            {"72_daily","72t" },
            {"73","73" },
            {"73_daily","73t" },
            {"74","74" },
            {"74_daily","74t" },
            {"75","75" },
            {"75_daily","75t" },
            {"76","76" },
            {"76_daily","76t" },
            {"77","77" },
            {"77_daily","77t" },
            {"78","78" },
            {"78_daily","78t" },
            {"79","79" },
            {"79_daily","79t" },
            {"80","80" },
            {"80_daily","80t" },
            {"81","81" },
            {"81_daily","81t" },
            {"82","82" },
            {"82_daily","82t" },
            {"83","83" },
            {"83_daily","83t" },
            {"84","84" },
            {"84_daily","84t" },
            {"85","85" },
            {"85_daily","85t" },
            {"86","86" },
            {"86_daily","86t" },
            {"87","87" },
            {"87_daily","87t" },
            {"88","88" },
            {"88_daily","88t" },
            {"89","89" },
            {"89_daily","89t" },
            {"90","90" },
            {"90_daily","90t" },
            {"91","91" },
            {"91_daily","91t" },
            {"92","92" },
            {"92_daily","92t" },
            {"93","93" },
            {"93_daily","93t" },
            {"94","94" },
            {"94_daily","94t" },
            {"95","95" },
            {"95_daily","95t" },
            {"96","96" },
            {"96_daily","96t" },
            {"97","97" },
            {"97_daily","97t" },
            {"98","98" },
            {"98_daily","98t" },
            {"99","99" },
            {"99_daily","99t" },
            {"100","100" },
            {"100_daily","100t" },
            {"200","200" },
            {"200_daily","200t" },
            {"300","300" },
            {"300_daily","300t" },
            {"400","400" },
            {"400_daily","400t" },
            {"500","500" },
            {"500_daily","500t" },
            {"600","600" },
            {"600_daily","600t" },
            {"700","700" },
            {"700_daily","700t" },
            {"800","800" },
            {"800_daily","800t" },
            {"900","900" },
            {"900_daily","900t" },
            {"1000","1000" },
            {"1000_daily","1000t" },
            {"hundred","hundred"},
            {"million","million1"},
            {"million1","million2"},
            {"million2","million3"},
            {"thousand","thousand"},
        };

        private void Awake()
        {
            instance = this;
            Initialize();
        }
        
        
        private void Initialize()
        {
            // The response arrives later through OnReceivedData; until then m_numberMap is empty.
            WebservicesAssets.Get<WebServices.V1.CYDAVIKWebServicesResponse<WebServices.V1.GetAssetsPayload>>(ASSETS, OnReceivedData, OnGetAssetsFailed);
        }

        /// <summary>
        /// In this class it only logs; m_numberMap stays empty, so every later AddNumber logs a
        /// missing-key warning and adds a config without a clip path.
        /// </summary>
        protected virtual void OnGetAssetsFailed()
        {
            Debug.LogError( "Failed to get assets for Counting" );
        }

        private void OnReceivedData(WebServices.V1.CYDAVIKWebServicesResponse<WebServices.V1.GetAssetsPayload> response)
        {
            // The indexer throws KeyNotFoundException if the payload lacks the group named by
            // ASSETS.
            Dictionary<string, string> assets = response.m_payload.m_assets[ASSETS];
            
            foreach (KeyValuePair<string, string> item in NUMBER_MAP)
            {
                // Every NUMBER_MAP value must be present in the assets, or the indexer throws and
                // the map is left partly filled; a second response would throw on Add for keys
                // already present.
                m_numberMap.Add(item.Key, assets[item.Value]);
            }
        }

        /// <summary>
        /// Example: 2,345,067 gives the parts 2, million, 300, 45, thousand, 67, in that order;
        /// with useDaily the numeric parts use their _daily keys, but million and thousand do not.
        /// </summary>
        public List<SoundConfigParamObject> GetOrderedNumber(int number, bool useDaily = false)
        {
            List<SoundConfigParamObject> configs = new List<SoundConfigParamObject>();

            string daily = string.Empty;
            if (useDaily)
            {
                daily = DAILY;
            }

            int num = number;
            // Zero is handled on its own because the splits below add nothing for it.
            if (num == 0)
            {
                AddNumber("0", configs, daily);
                return configs;
            }

            // Integer division; a negative number leaves every part at zero or below, so nothing
            // is added and the list comes back empty.
            int mil = num / MILLIONS;
            if (mil > 0)
            {
                num -= mil * MILLIONS;
                // The millions group goes through the same hundreds split, so a group above 999
                // can make a key that is not in the map, e.g. int.MaxValue gives 2147 and the key
                // "2100", which is logged and left without a path.
                GetOrderedNumberForHundreds(mil, configs, daily);
                AddNumber(MILLION, configs);
            }

            int thou = num / THOUSANDS;
            if (thou > 0)
            {
                num -= thou * THOUSANDS;
                GetOrderedNumberForHundreds(thou, configs, daily);
                AddNumber(THOUSAND, configs);
            }

            GetOrderedNumberForHundreds(num, configs, daily);

            return configs;
        }

        private void GetOrderedNumberForHundreds(int number, List<SoundConfigParamObject> configs, string daily)
        {
            // Splits a group into hundreds and remainder, so 305 gives 300 and 5, and 40 gives
            // only 40; the remainder is looked up whole because the map has every value from 1 to
            // 99.
            int huns = number / HUNDREDS;
            int tens = number % HUNDREDS;

            if (huns > 0)
            {
                huns *= HUNDREDS;
                AddNumber(huns.ToString(), configs, daily);
            }
            if (tens > 0)
            {
                AddNumber(tens.ToString(), configs, daily);
            }
        }

        /// <summary>
        /// Always adds a config, even when the key is missing, so the list keeps one entry per
        /// spoken part; an entry for a missing key has no clip path.
        /// </summary>
        private void AddNumber(string value, List<SoundConfigParamObject> configs, string daily = "")
        {
            SoundConfigParamObject config = new SoundConfigParamObject();
            config.m_isPlayOnLoad = false;
            config.m_isPlayOnAwake = false;
            // Each config is set not to play on load or awake, and to be destroyed after playing.
            config.m_destroyAfterPlaying = true;
            if (m_numberMap.ContainsKey(value + daily))
            {
                // The path is the domain returned for CDN_CONTENT_ROOT_URL followed directly by
                // the asset value, with no separator added here.
                config.m_pathToClip = WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(CDN_CONTENT_ROOT_URL) + m_numberMap[value + daily];
            }
            else
            {
                Debug.LogWarning("Counting number map does not contain key: " + value + daily);
            }
            config.m_isPlayOnAwake = false;

            configs.Add(config);
        }
    }
}
