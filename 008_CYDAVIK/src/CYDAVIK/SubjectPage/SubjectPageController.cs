/*
 * Builds a subject page from local category maps, session parameters and web service responses,
 * then tracks the download of each page's activities until the page is ready. Awake reads the
 * bundled JSON maps and starts LoadControlData. That coroutine settles the subject key and
 * parameters through the SessionManager, requests the navigation build, loads the UI prefab and
 * asks for the audio path group. Once both the navigation payload and the UI prefab are in,
 * LoadPageText derives the classroom key, raises PageLoaded and walks the navigation tree in
 * GetActivityIcons, sending one HTTP request per page file. Each request adds its page id to
 * m_loadingPageIDs and its response removes it; when that list drains, DataLoaded requests play
 * counts, raises UpdateActivities, and AssignPlayCounts writes the counts back and logs the load
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.SubjectPage.ActivityGroup;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using BestHTTP;
using System.Text.RegularExpressions;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Assets.V2;
using System;

namespace CYDAVIK.SubjectPage
{
    public class SubjectPageController : MonoBehaviour 
    {
        private const string SUBJECT_PAGES_ASSETS_BUNDLE_KEY = "subject_page-ui-prefab";
        private const string SUBJECT_PAGE_PREFAB = "SubjectPage";
        private const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
        
        /// <summary>
        /// Activity ids from every activity group received, gathered in arrival order and sent in
        /// one play-count request by DataLoaded.
        /// </summary>
        private List<int> m_idsForPlaycount = new List<int>();

        [SerializeField]
        private string m_apiKeyLocal = "en-tk-re-kind";
        private static string s_apiKeyLocal;
        private Dictionary<string, string> m_localJSONKeys;
        /// <summary>
        /// Asset group name used both to request audio paths and to pick that group out of the
        /// response, built as AUDIO_GROUP_KEY, an underscore and a language string;
        /// PrepareAudioPaths finds nothing if the response lacks an entry under this exact key.
        /// </summary>
        private string m_audioGroupKey;
        private const string AUDIO_GROUP_KEY = "SBP_Audio";

        /// <summary>
        /// Last audio asset payload received, kept so that a failed later request can apply it
        /// again.
        /// </summary>
        private AssetPathPayload m_assetPathPayload;
        private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// The backing map is static, so the formatted-name to audio-path entries are shared by
        /// every controller instance and outlive this object; the property hands out that same
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> audioPaths { get {return m_audioPaths; } }
        private static Dictionary<string, string> m_audioPaths = new Dictionary<string,string>();

        /// <summary>
        /// Endpoint keys go to WebServicesWrapper.ApiRequestWithEndpoint, domain keys to
        /// GetDomainWithKey.
        /// </summary>
        private const string GET_PLAYS_KEY = "stats_activity_plays";
        private const string GET_NAVIGATION_BUILD = "get_navigation_build";
        private const string APIDomainKey = "api_domains";
        private const string CDNContentRootURLKey = "cdn_content_root_url";
        private const string CDNRootURLkey = "real_cdn_root_url";
        /// <summary>
        /// Resource paths for Resources.Load, relative to a Resources folder and given without a
        /// file extension.
        /// </summary>
        private const string SubjectPageCategoriesMapFile = "Categories/SubjectPageCategories";
        private const string SubjectPageSubCategoriesMapFile = "Categories/SubjectPageSubCategories";
        /// <summary>
        /// PlayerPrefs key under which SetSelectedNode stores the serialized node.
        /// </summary>
        public const string SELECTED_NODE_KEY = "selectedNode";
        public const string SELECTED_SUB_NODE_KEY = "selectedSubNode";

        /// <summary>
        /// Raised by DataLoaded once every pending page request has resolved.
        /// </summary>
        public event System.Action UpdateActivities;
        /// <summary>
        /// Raised by LoadPageText with the navigation payload and m_navigationId after a successful
        /// navigation response; an error is logged when nothing is subscribed.
        /// </summary>
        public event System.Action<SubjectPagesPayload, string> PageLoaded;

        private const string CATEGORY_DEFINITIONS_FILE = "Categories/CategoryDefinitions";
        
        public const string FREE_DRAW_FIRST_GRADE_ID = "en-fi-free-draw";
        public const string FREE_DRAW_KINDERGARTEN_ID = "en-tk-free-draw-kind";
        public const string FREE_DRAW_PRESCHOOL_ID = "en-tk-free-draw-pres";
        public const string FREE_DRAW_PREK_ID = "en-tk-free-draw-prek";
        public const string MUSIC_KINDERGARTEN = "en-tk-mu-kind";
        public const string MUSIC_PRESCHOOL = "en-tk-mu-pres";
        public const string MUSIC_PREK = "en-tk-mu-prek";
        public const string MUSIC_FIRST_GRADE = "en-fi-mu-firs";
        public const string KEYBOARD_FIRST_GRADE_ID = "en-fi-mu-kb-firs";
        public const string KEYBOARD_KINDERGARTEN_ID = "en-tk-mu-kb-kind";
        public const string KEYBOARD_PRESCHOOL_ID = "en-tk-mu-kb-pres";
        public const string KEYBOARD_PREK_ID = "en-tk-mu-kb-prek";
        public const string ART_AND_COLORS_KINDERGARTEN = "en-tk-ar-kind";
        public const string ART_AND_COLORS_PRESCHOOL = "en-tk-ar-pres";
        public const string ART_AND_COLORS_PREK = "en-tk-ar-prek";
        public const string ART_AND_MUSIC_FIRST_GRADE = "en-fi-ar-firs";
        
        /// <summary>
        /// Values that LoadPageText stores in m_classroomKey.
        /// </summary>
        public const string KINDERGARTEN_CLASSROOM_ID = "T-K Classroom";
        public const string FIRST_AND_SECOND_GRADE_CLASSROOM_ID = "1st & 2nd Grade Classroom";
        public const string KINDERGARTEN_LIBRARY_ID = "T-K Classroom Libraries";
        public const string FIRST_GRADE_LIBRARY_ID = "1st & 2nd Grade Classroom Library";
        /// <summary>
        /// Grade labels that LoadPageText looks for as case-sensitive substrings of each
        /// m_gradeLevelInfo entry.
        /// </summary>
        public const string PRESCHOOL_ID = "Preschool";
        public const string PRE_K_ID = "Pre-k";
        public const string KINDERGARTEN_ID = "Kindergarten";
        public const string FIRST_GRADE_ID = "1st Grade";
        public const string SECOND_GRADE_ID = "2nd Grade";

        public const string PRESCHOOL_PREFIX = "pres";
        public const string PRE_K_PREFIX = "prek";
        public const string KINDERGARTEN_PREFIX = "kind";
        public const string FIRST_GRADE_PREFIX = "firs";
        public const string SECOND_GRADE_PREFIX = "seco";

        /// <summary>
        /// Suffixes that GetInternationalGroupKey appends to the language code.
        /// </summary>
        public const string FREE_DRAW_ID_SUFFIX = "-tk-free-draw-uniq";
        public const string KEYBOARD_ID_SUFFIX = "-tk-mu-kb-uniq";
        public const string SPEAK_ENGLISH_CATEGORY_SUFFIX = "-tk-sp";
        public const string SPEAK_ENGLISH_ALL_SUFFIX = "-tk-sp-al-uniq";
        public const string MUSIC_AND_SONGS_SUFFIX = "-tk-mu";
        public const string ART_AND_COLORS_SUFFIX = "-tk-ar-uniq";

        public string ApiKeyLocal { get { return m_apiKeyLocal; } }

        /// <summary>
        /// Navigation build payload. It stays null until LoadPageText accepts a successful
        /// response, and GetActivityIcons, FetchPageData and GetPageHash all read it.
        /// </summary>
        private SubjectPagesPayload m_subjectPagePayload;
        private string m_cdnContentRootURL;
        private string m_cdnRootURL;
        private SubjectPageCategoryData[] m_subjectCategoryData;
        private SubjectPageSubcategoryData[] m_subjectSubcategoryData;

        /// <summary>
        /// Subject page key read from the session in LoadSubjectArgs; GetActivityIcons expands only
        /// the root navigation node whose key equals it.
        /// </summary>
        protected string m_navigationId;

        /// <summary>
        /// Holds the one DataLoaded coroutine. Every completion path starts DataLoaded only while
        /// this is null, and nothing here sets it back to null, so a single wait loop serves all
        /// page requests.
        /// </summary>
        private Coroutine m_loadingRoutine;

        /// <summary>
        /// Ids of pages whose HTTP requests have been sent but not yet resolved. FetchPageData adds
        /// to it, the response handlers and OnPageDataFailed remove from it, and DataLoaded waits
        /// until it is empty.
        /// </summary>
        private List<string> m_loadingPageIDs;

        /// <summary>
        /// Classroom label derived from grade levels in LoadPageText; it is null until then.
        /// </summary>
        private string m_classroomKey;
        public string classroomKey { get { return m_classroomKey; } }
        /// <summary>
        /// Root navigation node matched in GetActivityIcons; after the loop it holds the matched
        /// node, or the last node examined when none matched.
        /// </summary>
        private NavigationNode m_currentNavigationNode;

        public Language m_language;
        /// <summary>
        /// Fourth element of the session's subject page params, set in LoadSubjectArgs.
        /// </summary>
        private string m_gradeKey;
        public string gradeKey { get { return m_gradeKey; } }

        private List<CategoryMapping> m_categoryMappings;

        /// <summary>
        /// Most recently parsed activity group; each page response overwrites it.
        /// </summary>
        private ActivityGroupInfoPayload m_groupPayload;

        /// <summary>
        /// Set in OnDestroy so that the DataLoaded wait loop exits instead of going on after the
        /// object is gone.
        /// </summary>
        private bool m_destroyed;
        /// <summary>
        /// Gate polled every frame by LoadPageText before it touches the navigation payload.
        /// </summary>
        private bool m_uiPrefabLoaded;

        public string navigationId { get { return m_navigationId; } }

        /// <summary>
        /// Page id chosen for display from the saved category or subcategory selection; see
        /// GetActivityIcons.
        /// </summary>
        private string m_loadedPageID;

        /// <summary>
        /// Found by type in LoadControlData; it is null until that coroutine's first frame has
        /// passed.
        /// </summary>
        private SessionManager m_sessionManager;

        /// <summary>
        /// Builds a group id from the current localization language code followed by a subject
        /// suffix; a code of "en" with KEYBOARD_INTERNATIONAL_ID gives "en-tk-mu-kb-uniq". A
        /// subject not listed in the switch leaves the suffix empty, so only the code is returned.
        /// </summary>
        public string GetInternationalGroupKey(InternationalSubject Subject)
        {
            string sufix = string.Empty;
            string prefix = LanguageConverter.ToCydavikCode(MarketAndLanguage.GetLocalizationLanguage());

            switch (Subject)
            {
                case InternationalSubject.ART_AND_COLORS_INTERNATIONAL:  sufix = ART_AND_COLORS_SUFFIX;     break;
                case InternationalSubject.FREE_DRAW_INTERNATIONAL_ID:    sufix = FREE_DRAW_ID_SUFFIX;        break;
                case InternationalSubject.KEYBOARD_INTERNATIONAL_ID:     sufix = KEYBOARD_ID_SUFFIX;         break;
                case InternationalSubject.MUSIC_AND_SONGS_INTERNATIONAL: sufix = MUSIC_AND_SONGS_SUFFIX;     break;
                case InternationalSubject.SPEAK_ENGLISH_ALL:             sufix = SPEAK_ENGLISH_ALL_SUFFIX;   break;
                case InternationalSubject.SPEAK_ENGLISH_CATEGORY:        sufix = SPEAK_ENGLISH_CATEGORY_SUFFIX; break;
            }

            return (prefix + sufix);
        }

        //Loads text assets with the category mappings.
        private void LoadTextAssets()
        {
            // Each of these resources must exist: Resources.Load returns null otherwise, and
            // reading .text then throws inside Awake.
            TextAsset categoryDefinitions = Resources.Load(CATEGORY_DEFINITIONS_FILE, typeof(TextAsset)) as TextAsset;
            m_categoryMappings = JsonConvert.DeserializeObject<List<CategoryMapping>>(categoryDefinitions.text);

            //Loading the Encapsulated Mappings
            TextAsset subjectPageCategoryMap = Resources.Load(SubjectPageCategoriesMapFile, typeof(TextAsset)) as TextAsset;
            // Regex.Unescape turns escape sequences in the raw text, such as \" or \n, into the
            // characters themselves before the JSON parse, so the parser sees the unescaped form
            // of both subject page maps.
            string s = Regex.Unescape(subjectPageCategoryMap.text);
            m_subjectCategoryData = JsonConvert.DeserializeObject<SubjectPageCategoryData[]>(s);

            TextAsset subjectPageSubCategoryMap = Resources.Load(SubjectPageSubCategoriesMapFile, typeof(TextAsset)) as TextAsset;
            string ss = Regex.Unescape(subjectPageSubCategoryMap.text);
            m_subjectSubcategoryData = JsonConvert.DeserializeObject<SubjectPageSubcategoryData[]>(ss);


        }

        void Awake()
        {
            // The pending list must exist before any page request runs. The category mappings must
            // be loaded before LoadControlData's call to ProcessNavigationData reads them a frame
            // later.
            m_loadingPageIDs = new List<string>();

            ActivityManager.Instance.Initalize();
            LoadTextAssets();
            // Runs over several frames; its first yield defers the SessionManager lookup and all
            // setup after it.
            StartCoroutine(LoadControlData());
            UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
            TimeTracker.Start ("subjectPage");


        }

        private void LoadSubjectArgs()
        {
            string[] deserializd = null;
            // Reads the key and params that LoadControlData or ProcessNavigationData stored in the
            // session.
            m_navigationId = m_sessionManager.GetSubjectPageKey();
            string subjectPageParams = m_sessionManager.GetSubjectPageParams();

            try
            {
                // The params are a JSON string array whose fourth element is the grade key, so
                // ["a","b","c","kind"] sets m_gradeKey to "kind". Fewer than four elements,
                // malformed JSON or a null string all throw and are logged below, leaving
                // m_gradeKey unchanged.
                deserializd = JsonConvert.DeserializeObject<string[]>(subjectPageParams);

                if (deserializd != null)
                {
                    m_gradeKey = deserializd[3];
                }
                else
                {
                    Debug.LogError("could not load args neither from gate or from local file.");
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Wraps a JSON argument string as the single "arguments" field that both the navigation
        /// build request and the play-count request send.
        /// </summary>
        private Dictionary<string, string> ConstructApiParams(string arguments)
        {
            return new Dictionary<string, string>
            {
                {"arguments", arguments}
            };
        }

        /// <summary>
        /// Lets navigate parameters replace the session's subject page. An "id" entry selects one
        /// mapping exactly; without it, a "category" entry selects by substring. Either way the
        /// session is cleared, then given the mapping's database key and API parameters, which
        /// LoadSubjectArgs and the navigation request read next. Null data, or data with neither
        /// key, leaves the session as LoadControlData set it.
        /// </summary>
        private void ProcessNavigationData(Dictionary<string,string> navigationData)
        {
            if( navigationData == null)
            {
                Debug.Log("[SubjectPageController:] Navigation data is null");
                return;
            }

            MarketLocation market;
            Language language;
            // Refreshes and reads the current market, which forms part of every mapping id.
            MarketAndLanguage.Initialize(out market, out language);

            Debug.Log("Subject Pages: Attempting to load subject pages using external navigation data");
            if (navigationData.ContainsKey("id"))
            {
                Debug.Log("Subject Pages: id " + navigationData["id"]);

                // The exact mapping id is the navigation id, a dash and the lowercase market name;
                // an id of "math" in market CA gives "math-ca".
                string key = navigationData["id"] + "-" + market.ToString().ToLower();
    
                // When several mappings share the id, Find returns the first one.
                if (m_categoryMappings.Exists(e => e.m_id == key ))
                {
                    CategoryMapping data = m_categoryMappings.Find(e => e.m_id == key );
                    SessionManager.ClearSessionData();
                    m_sessionManager.SetSubjectPageKey(data.m_dbKey);
                    m_sessionManager.SetSubjectPageParams(data.m_apiParameters);
                }
                else
                {
                    Debug.LogError("The id " + navigationData["id"] + " was not found in the category definitions. Cannot load subject page");
                }

            }
            else if(navigationData.ContainsKey("category"))
            {
                Debug.Log("Subject Pages: category " + navigationData["category"]);
                Debug.Log("Subject Pages: market " + market.ToString());
                Debug.Log("Subject Pages: grade " + GetGradeKey());
                List<CategoryMapping> catMappings = m_categoryMappings;
                // Candidates must contain both the category text and the lowercase market name as
                // substrings anywhere in their id, so a category of "art" matches any id that
                // contains "art".
                catMappings = catMappings.FindAll(e => e.m_id.Contains(navigationData["category"]) && e.m_id.Contains(market.ToString().ToLower()));

                if (catMappings.Count == 0)
                {
                    Debug.LogError("[SubjectPageController]: No category data found for category: " + navigationData["category"] + " and market: " + market.ToString().ToLower());
                    return;
                }

                CategoryMapping data;
                // A single candidate is used directly. With several, the one whose id contains the
                // GetGradeKey result is preferred, and the first candidate is the fallback when
                // that search yields the default value.
                if (catMappings.Count == 1)
                    data = catMappings[0];
                else
                {
                    data = catMappings.Find(e => e.m_id.Contains(GetGradeKey()));
                    if (data.Equals(default(CategoryMapping)))
                    {
                        Debug.LogError("Can't find category data for grade: " + GetGradeKey());
                        data = catMappings[0];
                    }
                }
                SessionManager.ClearSessionData();
                m_sessionManager.SetSubjectPageKey(data.m_dbKey);
                m_sessionManager.SetSubjectPageParams(data.m_apiParameters);
            }
        }

        /// <summary>
        /// A path level above 6 maps to "first" and anything else to "tk", so level 7 gives "first"
        /// and level 6 gives "tk"; ProcessNavigationData only substring-matches these against
        /// mapping ids.
        /// </summary>
        private string GetGradeKey()
        {
            return UserDataManager.instance.GetUserPathLevel() > 6 ? "first" : "tk";
        }

        private IEnumerator LoadControlData()
        {
            // Yields one frame, so the SessionManager lookup and the rest of the setup run after
            // every Awake in the loaded scene.
            yield return null;
            m_sessionManager = FindObjectOfType<SessionManager>();

            if (m_sessionManager == null)
            {
                Debug.LogError("Session Manager referenece not found! GameObject: " + this.name);
                // Without the session manager nothing further loads: no navigation request, no UI
                // prefab and no audio.
                yield break;
            }

            string subjectPageKeyName = m_sessionManager.GetSubjectPageKeyStringName();
            string subjectPageParamsKeyName = m_sessionManager.GetSubjectPageParamsStringName();

            //Session manager will get generic keys from Navigate Parameters:
            if (SceneLoader.instance.navigateParameters.ContainsKey(subjectPageKeyName))
            {
                // Both keys must be present; a key without its params only logs an error and
                // leaves the session unchanged.
                if (SceneLoader.instance.navigateParameters.ContainsKey(subjectPageKeyName) && SceneLoader.instance.navigateParameters.ContainsKey(subjectPageParamsKeyName))
                {
                    SessionManager.SetSubjectPageIdAndParams(SceneLoader.instance.navigateParameters[subjectPageKeyName], SceneLoader.instance.navigateParameters[subjectPageParamsKeyName]);
                }
                else
                {
                    Debug.LogError("SUBJECT_PAGE_KEY or SUBJECT_PAGE_JSON_PARAMS is not attached to SubjectPageMain command");
                }
            }

            // Runs after the generic keys, so an id or category in the same parameters replaces
            // what was just stored.
            ProcessNavigationData(SceneLoader.instance.navigateParameters);

            m_cdnContentRootURL = WebServicesWrapper.instance.GetDomainWithKey(CDNContentRootURLKey);
            m_cdnRootURL = WebServicesWrapper.instance.GetDomainWithKey(CDNRootURLkey);
            // ActivityManager builds icon URLs from the CDN root.
            ActivityManager.Instance.IconURLPath = m_cdnRootURL;

            // Must follow the session writes above, since it reads the final key and params.
            LoadSubjectArgs();

            string jsonParams = m_sessionManager.GetSubjectPageParams();

            // The session params JSON is sent as the "arguments" field. The response arrives in
            // OnNavigationDataLoaded, which waits for the UI prefab before using it.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload>>(GET_NAVIGATION_BUILD, ConstructApiParams(jsonParams), OnNavigationDataLoaded, null, null, 2);

            LoadUIPrefab();

            // Outside the CA market the audio group follows the current language; in CA it always
            // uses the default language string, giving "SBP_Audio_" followed by that string.
            if (MarketAndLanguage.GetMarketLocation() != MarketLocation.CA)
            {
                m_audioGroupKey = AUDIO_GROUP_KEY + "_" + MarketAndLanguage.GetLanguageString();
            }
            else
            {
                m_audioGroupKey = AUDIO_GROUP_KEY + "_" + MarketAndLanguage.GetDefaultLanguageString();
            }

            RequestAudioInfo();
        }

        /// <summary>
        /// Rebuilds the audio group key with the same market rule as LoadControlData and requests
        /// it again. The paths are cleared first, so category sounds resolve to nothing until the
        /// new response arrives.
        /// </summary>
        public void LanguageToggleAudio(Language language)
        {
            m_audioPaths.Clear();
            if (MarketAndLanguage.GetMarketLocation() != MarketLocation.CA)
            {
                m_audioGroupKey = AUDIO_GROUP_KEY + "_" + MarketAndLanguage.GetLanguageString();
            }
            else
            {
                m_audioGroupKey = AUDIO_GROUP_KEY + "_" + MarketAndLanguage.GetDefaultLanguageString();
            }
            RequestAudioInfo();
        }

        private void LoadUIPrefab()
        {
            LoadAssetFromBundleStorage();
        }

        /// <summary>
        /// Instantiates the SubjectPage prefab and then SpriteStoragePrefab from Resources.
        /// m_uiPrefabLoaded becomes true only when both are found; if either is missing,
        /// LoadPageText keeps waiting.
        /// </summary>
        private void LoadUIFromResources()
        {
            GameObject subjectPagePrefab = Resources.Load<GameObject>(SUBJECT_PAGE_PREFAB);

            if (subjectPagePrefab == null)
            {
                Debug.LogError("Could not find SubjectPage prefab under resources folder.");
                return;
            }

            Instantiate(subjectPagePrefab);

            GameObject spriteStoragePrefab = Resources.Load<GameObject>("SpriteStoragePrefab");

            if (spriteStoragePrefab == null)
            {
                Debug.LogError("Could not find SpriteStoragePrefab prefab under resources folder.");
                return;
            }

            Instantiate(spriteStoragePrefab);

            m_uiPrefabLoaded = true;
        }

        private void LoadAssetFromBundleStorage()
        {
            // The callback sets m_uiPrefabLoaded whatever status it reports, so LoadPageText goes
            // on once the bundle request completes, whether or not it succeeded.
            BundleStorage.instance.GetInstantiatedGameObject
                (
                    SUBJECT_PAGES_ASSETS_BUNDLE_KEY
                    , (status, go, bundleRequest)=>
                    {
                        m_uiPrefabLoaded = true;
                    }, SUBJECT_PAGE_PREFAB
                );
        }

        private void RequestAudioInfo()
        {
            // Success goes to OnRequestCompleteAudioAssetInfo and failure to OnGetAssetsFailed;
            // both end in PrepareAudioPaths.
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPathPayload>>(m_audioGroupKey, OnRequestCompleteAudioAssetInfo, OnGetAssetsFailed);
        }

        /// <summary>
        /// Applies the last payload received again, if there is one. Paths come back only when that
        /// payload holds an entry for the current group key.
        /// </summary>
        protected virtual void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for SubjectPageController");
            PrepareAudioPaths(m_assetPathPayload);
        }

        /// <summary>
        /// Adapter for a raw BestHTTP callback. The body is parsed only for a finished, successful
        /// request; otherwise an empty string is parsed, and the handler below keeps the stored
        /// payload whenever the result is null.
        /// </summary>
        public void OnRequestCompleteAudioAssetInfoStandalone(HTTPRequest request, HTTPResponse httpResponse)
        {
            string s = string.Empty;
            if (request.State == HTTPRequestStates.Finished && httpResponse.IsSuccess)
            {
                s = httpResponse.DataAsText;
            }
            OnRequestCompleteAudioAssetInfo(JsonConvert.DeserializeObject<CYDAVIKWebServicesResponse<AssetPathPayload>>(s));
        }

        private void OnRequestCompleteAudioAssetInfo(CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload)
        {
            CYDAVIKWebServicesResponse<AssetPathPayload> p = jsonPayload;
            // A null response keeps the previous payload rather than clearing it.
            if (p != null)
            {
                m_assetPathPayload = p.m_payload;
            }
            PrepareAudioPaths(m_assetPathPayload);
        }

        private void PrepareAudioPaths(AssetPathPayload p_assetPathPayload)
        {
            if (p_assetPathPayload == null)
            {
                return;
            }

            Dictionary<string, Dictionary<string, string>> assetInfo = p_assetPathPayload.assetInfo;
            // Only the entry for the current group key is copied, and a payload without it leaves
            // m_audioPaths untouched. The map is cleared before copying, so names absent from the
            // new group stop resolving.
            if (assetInfo != null && assetInfo.ContainsKey(m_audioGroupKey))
            {
                m_audioPaths.Clear();
                foreach (KeyValuePair<string, string> kvp in assetInfo[m_audioGroupKey])
                {
                    m_audioPaths[kvp.Key] = kvp.Value;
                }
            }
        }

        /// <summary>
        /// Polls once per frame until every requested page has resolved, then does the end-of-load
        /// work. If the object is destroyed while waiting, it stops without requesting play counts
        /// or raising UpdateActivities.
        /// </summary>
        IEnumerator DataLoaded()
        {
            if (m_loadingPageIDs != null)
            {
                while (m_loadingPageIDs.Count != 0)
                {
                    if (m_destroyed)
                        yield break;

                    yield return null;
                }

                // All gathered activity ids go out in one request. The loading indicator is hidden
                // here and again when play counts finish or fail.
                StartCoroutine(GetActivityPlayCount(m_idsForPlaycount.ToArray()));

                UpdateActivities();

                Debug.Log("Download completed!");

                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }

        IEnumerator PlayCountQueue()
        {
            yield return null;
        }

        void OnDestroy()
        {
            m_destroyed = true;

            // GetActivityIcons runs through Timing rather than StartCoroutine, so it is stopped
            // here explicitly; this call stops every Timing coroutine, not only this object's.
            MovementEffects.Timing.KillAllCoroutines();
        }

        /// <summary>
        /// Resolves a sub category's sound through its formatted name in m_audioPaths and plays it
        /// from the CDN content root. A null sub category, or a name with no stored path, logs an
        /// error and plays nothing.
        /// </summary>
        public void PlaySubCategorySound(SubjectPageSubCategory subCategory)
        {
            if (subCategory == null)
            {
                Debug.LogError("Cannot play sound for null sub category.");
                return;
            }

            string audioCategory = GetAudioAssetFromSubCategory(subCategory);

            if (string.IsNullOrEmpty(audioCategory))
            {
                Debug.LogError("Could not retrieve sound name for category " + subCategory.SubcategoryName);
                return;
            }

            // The stored value is appended to the domain with no separator added.
            string audioPath = WebServicesWrapper.instance.GetDomainWithKey(CDNContentRootURLKey) + audioCategory;
            PlayAudioAtController(audioPath);
        }

        public void PlayAudio(string sound)
        {
            if (string.IsNullOrEmpty(sound) || sound.Trim().Length == 0)
            {
                Debug.LogError("Cannot play sound with empty name");
                return;
            }

            // A sound of "/a.mp3" yields the CDN root followed by "/artwork/a.mp3"; no separator
            // is inserted before the sound name. Empty and whitespace-only names were rejected
            // above.
            string audioPath = m_cdnRootURL + "/artwork" + sound;

            PlayAudioAtController(audioPath);
        }

        private void PlayAudioAtController(string audioPath)
        {
            if (string.IsNullOrEmpty(audioPath))
            {
                Debug.LogError("Cannot play sound for empty audio path.");
                return;
            }

            // The path also serves as the unique id, and the sound object is destroyed after it
            // plays.
            SoundConfigParamObject configObject = new SoundConfigParamObject
            {
                m_isPlayOnAwake = false,
                m_groupType     = AudioGroupType.ROLLOVER_AUDIO,
                m_pathToClip    = audioPath,
                m_uniqueId      = audioPath,
                m_destroyAfterPlaying = true
            };

            UnityAudioPlayerController.instance.PlaySound(configObject);
        }

        /// <summary>
        /// Category counterpart of PlaySubCategorySound, with the same lookup through the formatted
        /// name and the same CDN content root.
        /// </summary>
        public void PlayAudio(SubjectPageCategory category)
        {
            if (category == null)
            {
                Debug.LogError("Cannot play sound for an empty category.");
                return;
            }

            string audioCategory = GetAudioAssetFromCategory(category);

            if (string.IsNullOrEmpty(audioCategory))
            {
                Debug.LogError("Could not retrieve sound name for category " + category.CategoryName);
                return;
            }

            string audioPath = WebServicesWrapper.instance.GetDomainWithKey(CDNContentRootURLKey) + audioCategory;

            PlayAudioAtController(audioPath);
        }

        /// <summary>
        /// Downloads a clip with WWW, caches it in m_clips under its path and plays it in the
        /// rollover group; when no clip comes back, nothing is cached or played.
        /// </summary>
        private IEnumerator DownloadAudioStandalone(string audioPath)
        {
            WWW request = new WWW(audioPath);
            yield return request;

            if (request.GetAudioClip() != null)
            {
                m_clips.Add(audioPath, request.GetAudioClip());
                SoundConfigParamObject configObject = new SoundConfigParamObject
                {
                    m_isPlayOnAwake = false,
                    m_groupType = AudioGroupType.ROLLOVER_AUDIO,
                    m_pathToClip = audioPath,
                    m_uniqueId = null
                };

                UnityAudioPlayerController.instance.PlaySound(configObject);
            }
        }

        /// <summary>
        /// Turns a display name into the key format of the audio map: newlines become dashes,
        /// "&amp;" becomes "And", everything is lowercased, stray symbols are stripped and spaces
        /// become dashes. "Art &amp; Colors" becomes "art and colors" and then "art-and-colors".
        /// </summary>
        private string FormatCategoryName(string name)
        {
            string s = name.Replace('\n', '-')
                          .Replace("&", "And")
                          .ToLower();

            // Removes any non-word character unless a lowercase letter and then a word character
            // follow it. Spaces and dashes before words survive, but in "let's go" the apostrophe
            // is followed by "s" and a space, so it goes, giving "lets go" and finally "lets-go".
            Regex rgx = new Regex(@"\W(?![a-z]\w)");
            s = rgx.Replace(s, string.Empty);

            return s.Replace(' ', '-');
        }

        /// <summary>
        /// Returns the path stored under the category's formatted name; an empty name, or a name
        /// absent from the map, returns null.
        /// </summary>
        public string GetAudioAssetFromCategory(SubjectPageCategory audioCategory)
        {
            if (string.IsNullOrEmpty(audioCategory.CategoryName))
            {
                Debug.LogError("Cannot retrive sound name on a null category name. " + audioCategory.AnalyticsID);
                return null;
            }

            string formatCategoryName = FormatCategoryName(audioCategory.CategoryName);

            return RetrieveAudioNameFromDict(formatCategoryName, audioCategory.APIKey);
        }

        public string GetAudioAssetFromSubCategory(SubjectPageSubCategory audioCategory)
        {
            if (string.IsNullOrEmpty(audioCategory.SubcategoryName))
            {
                Debug.LogError("Cannot retrive sound name on a null category name. " + audioCategory.AnalyticsID);
                return null;
            }

            string formatCategoryName = FormatCategoryName(audioCategory.SubcategoryName);

            return RetrieveAudioNameFromDict(formatCategoryName, audioCategory.APIKey);
        }

        /// <summary>
        /// Lookup is by the exact formatted key and returns null when the key is absent.
        /// </summary>
        private string RetrieveAudioNameFromDict(string audioKey, string apiKey)
        {
            if (m_audioPaths == null)
            {
                return null;
            }

            if (m_audioPaths != null && m_audioPaths.ContainsKey(audioKey))
            {
                return m_audioPaths[audioKey];
            }

            return null;
        }

        /// <summary>
        /// Walks the tree under the root whose key equals m_navigationId and starts one
        /// FetchPageData per leaf: a category with children is fetched only through its
        /// subcategories, and a category without children is fetched itself. It also picks
        /// m_loadedPageID from the session's saved selection and yields a Timing frame after each
        /// fetch, so requests spread over frames.
        /// </summary>
        IEnumerator<float> GetActivityIcons()
        {
            if (m_subjectPagePayload != null)
            {
                string categoryPageKey = "";
                string subcategoryPageKey = "";
                if (m_sessionManager != null)
                {
                   
                    // Saved selection for this navigation id; empty keys mean nothing was
                    // selected.
                    SessionData sessionData = m_sessionManager.LoadSessionData(navigationId);
                    if(sessionData != null)
                    {
                        categoryPageKey = sessionData.SelectedCategory;
                        subcategoryPageKey = sessionData.SelectedSubcategory;
                    }
                }

                if (m_subjectPagePayload.m_navigationNodes != null && m_subjectPagePayload.m_navigationNodes.Length > 0)
                {
                    for (int i = 0; i < m_subjectPagePayload.m_navigationNodes.Length; i++)
                    {
                        m_currentNavigationNode = m_subjectPagePayload.m_navigationNodes[i];
                        if (m_currentNavigationNode != null
                            && m_currentNavigationNode.m_childNodes != null
                            && m_currentNavigationNode.m_key == m_navigationId)
                        {
                            for (int j = 0; j < m_currentNavigationNode.m_childNodes.Count; j++)
                            {
                                NavigationNode categoryNode = m_currentNavigationNode.m_childNodes[j];
                                if (categoryNode != null)
                                {
                                    string categoryPageId = categoryNode.m_pageId;


                                    // The category id is taken while none has been chosen yet, or
                                    // at every category when a subcategory was saved; with no
                                    // saved category, the first category wins. With a saved
                                    // category "c2" and no subcategory, "c1" is skipped, "c2" sets
                                    // m_loadedPageID and later categories leave it alone.
                                    if ( string.IsNullOrEmpty(m_loadedPageID) || (!string.IsNullOrEmpty(subcategoryPageKey)))
                                    {
                                        if (string.IsNullOrEmpty(categoryPageKey) || categoryNode.m_key == categoryPageKey)
                                            m_loadedPageID = categoryPageId;
                                    }

                                    if (categoryNode.m_childNodes != null && categoryNode.m_childNodes.Count > 0)
                                    {
                                        for (int k = 0; k < categoryNode.m_childNodes.Count; k++)
                                        {
                                            NavigationNode subcategoryNode = categoryNode.m_childNodes[k];
                                            if (subcategoryNode != null)
                                            {
                                                string subcategoryPageId = subcategoryNode.m_pageId;
                                                // A matching saved subcategory overrides whatever
                                                // category id was chosen above.
                                                if (!string.IsNullOrEmpty(subcategoryPageKey) && subcategoryNode.m_key == subcategoryPageKey)
                                                {
                                                    m_loadedPageID = subcategoryPageId;
                                                }
                                                StartCoroutine(FetchPageData(subcategoryPageId, k));
                                                yield return 0.0f;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        StartCoroutine(FetchPageData(categoryPageId, j));
                                        yield return 0.0f;
                                    }
                                }
                            }

                            // When nothing matched, an error is logged for the saved selection,
                            // with the subcategory checked first.
                            if (string.IsNullOrEmpty(m_loadedPageID))
                            {
                                if (!string.IsNullOrEmpty(subcategoryPageKey))
                                {
                                    Debug.LogError("There was a subcategory selected but it was not found." + subcategoryPageKey);
                                }else if (!string.IsNullOrEmpty(categoryPageKey) )
                                {
                                    Debug.LogError("There was a category selected but it was not found." + categoryPageKey);
                                }
                            }

                            // Only the first root carrying the navigation key is processed.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the GET for one page file and registers its id as pending. A page id missing from
        /// the page files, or a missing category map, only logs a warning and adds nothing pending.
        /// </summary>
        IEnumerator FetchPageData(string pageId, int index)
        {
            if (string.IsNullOrEmpty(pageId) || m_subjectCategoryData == null || m_subjectPagePayload.m_pageFiles == null || !m_subjectPagePayload.m_pageFiles.ContainsKey(pageId))
            {
                Debug.LogWarning("the page files did not contain id " + pageId);
            }
            else
            {
                PageFile pageFile = m_subjectPagePayload.m_pageFiles[pageId];

                // The page URL is relative to the CDN content root.
                string currentPageLoadURL = m_cdnContentRootURL + pageFile.m_pageUrl;
                // Added before sending, so the id is already pending when the response is handled.
                m_loadingPageIDs.Add(pageId);

                HTTPRequest r = new HTTPRequest(new System.Uri(currentPageLoadURL), HTTPMethods.Get, (req, resp) =>
                {
                    // If the handler did not shrink the pending list (a failed status, an
                    // unparsable body, an exception, or a payload whose page id was not pending),
                    // the request's own id is removed through OnPageDataFailed so that
                    // DataLoaded's wait can still end.
                    int pendingBefore = m_loadingPageIDs.Count;
                    try
                    {
                        OnPageDataLoaded(req, resp);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                    if (m_loadingPageIDs.Count == pendingBefore)
                    {
                        OnPageDataFailed(pageId);
                    }
                });
                r.Send();
            }
            // Returns after one frame; the response is handled in the callback, not by this
            // coroutine.
            yield return null;
        }

        /// <summary>
        /// Drops a page that produced no payload and, like a successful load, starts the single
        /// DataLoaded wait if none is running yet.
        /// </summary>
        private void OnPageDataFailed(string pageId)
        {
            m_loadingPageIDs.Remove(pageId);
            if (m_loadingRoutine == null)
            {
                m_loadingRoutine = StartCoroutine(DataLoaded());
            }
        }

        /// <summary>
        /// Stores the node as JSON under SELECTED_NODE_KEY and writes PlayerPrefs to disk at once
        /// with Save.
        /// </summary>
        public void SetSelectedNode(NavigationNode node)
        {
            string nodeJson = JsonConvert.SerializeObject(node);
            PlayerPrefs.SetString(SELECTED_NODE_KEY, nodeJson);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns null when nothing was saved; a stored value that is not valid JSON makes the
        /// parser throw.
        /// </summary>
        public NavigationNode GetSelectedNode()
        {
            NavigationNode outNode = null;
            if (PlayerPrefs.HasKey(SELECTED_NODE_KEY))
            {
                string nodeJson = PlayerPrefs.GetString(SELECTED_NODE_KEY);
                outNode = JsonConvert.DeserializeObject<NavigationNode>(nodeJson);
            }

            return outNode;
        }

        /// <summary>
        /// Linear search of the page files for an exact URL match. It returns the first hash found,
        /// or an empty string when the payload is not loaded or nothing matches.
        /// </summary>
        public string GetPageHash(string url)
        {
            string hash = string.Empty;
            if(m_subjectPagePayload != null && m_subjectPagePayload.m_pageFiles != null)
            {
                foreach (KeyValuePair<string, PageFile> pageFilesPair in m_subjectPagePayload.m_pageFiles)
                {
                    if (pageFilesPair.Value.m_pageUrl == url)
                    {
                        hash = pageFilesPair.Value.m_pageHash;
                        break;
                    }
                }
            }

            return hash;
        }

        /// <summary>
        /// Returns the label of the first category entry whose m_apiKeys equals the key exactly, or
        /// an empty string.
        /// </summary>
        public string GetCategoryName(string apiKey)
        {
            string output = string.Empty;
            if (m_subjectCategoryData != null && m_subjectCategoryData.Length > 0)
            {
                for (int i = 0; i < m_subjectCategoryData.Length; i++)
                {
                    SubjectPageCategoryData categoryData = m_subjectCategoryData[i];
                    if (categoryData != null && categoryData.m_apiKeys == apiKey)
                    {
                        output = categoryData.m_label;
                        break;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Same search as GetCategoryName, returning the entry itself or null.
        /// </summary>
        public SubjectPageCategoryData GetCategoryData(string apiKey)
        {
            SubjectPageCategoryData output = null;
            if (m_subjectCategoryData != null && m_subjectCategoryData.Length > 0)
            {
                for (int i = 0; i < m_subjectCategoryData.Length; i++)
                {
                    SubjectPageCategoryData categoryData = m_subjectCategoryData[i];
                    if (categoryData != null && categoryData.m_apiKeys == apiKey)
                    {
                        output = categoryData;
                        break;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Same exact-key search over the subcategory map, returning the entry or null.
        /// </summary>
        public SubjectPageSubcategoryData GetSubCategoryData(string apiKey)
        {
            SubjectPageSubcategoryData output = null;
            if (m_subjectSubcategoryData != null && m_subjectSubcategoryData.Length > 0)
            {
                for (int i = 0; i < m_subjectSubcategoryData.Length; i++)
                {
                    SubjectPageSubcategoryData subCategoryData = m_subjectSubcategoryData[i];
                    if (subCategoryData != null && subCategoryData.m_apiKeys == apiKey)
                    {
                        output = subCategoryData;
                        break;
                    }
                }
            }

            return output;
        }


        /// <summary>
        /// Hands the response to a coroutine because it must wait for the UI prefab flag.
        /// </summary>
        void OnNavigationDataLoaded(SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload> loadedPageText)
        {
            StartCoroutine(LoadPageText(loadedPageText));
        }

        IEnumerator LoadPageText(SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload> loadedPageText)
        {
            SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload> loadedNavigationData = null;
            loadedNavigationData = loadedPageText;



            // Waits one frame at a time for the UI prefab flag, so PageLoaded subscribers get the
            // payload only after the prefab load has reported back.
            while (!m_uiPrefabLoaded) {
                yield return null;
            }
            // An unsuccessful response leaves m_subjectPagePayload as it was, and GetActivityIcons
            // below does nothing while it is still null.
            if (loadedNavigationData == null || loadedNavigationData.m_payload == null || !loadedNavigationData.m_success)
            {
                Debug.LogError("Navigation Data could not be loaded! GameObject: " + this.name);
            }
            else
            {
                m_subjectPagePayload = loadedNavigationData.m_payload;

                //Get the classroom type based on grade level.
                if (m_subjectPagePayload.m_gradeLevelInfo.Length > 0)
                {
                    // A preschool, pre-k or kindergarten label selects the T-K classroom and ends
                    // the search. A first grade label sets the 1st and 2nd grade classroom but
                    // keeps looking, so ["1st Grade", "Kindergarten"] ends as
                    // KINDERGARTEN_CLASSROOM_ID. Labels matching neither leave the key unchanged.
                    foreach(string gradeLevel in m_subjectPagePayload.m_gradeLevelInfo)
                    {
                        if (gradeLevel.Contains(PRESCHOOL_ID) || gradeLevel.Contains(PRE_K_ID) || gradeLevel.Contains(KINDERGARTEN_ID))
                        {
                            m_classroomKey = KINDERGARTEN_CLASSROOM_ID;
                            break;
                        }
                        else if (gradeLevel.Contains(FIRST_GRADE_ID))
                        {
                            m_classroomKey = FIRST_AND_SECOND_GRADE_CLASSROOM_ID;
                        }
                    }
                }
                else
                {
                    m_classroomKey = string.Empty;
                }
                
                if (PageLoaded != null)
                {
                    PageLoaded(m_subjectPagePayload, m_navigationId);
                }
                else
                {
                    Debug.LogError("no PageLoaded callback registered!!");
                }
            }

            // Runs through Timing, and runs even after a failed load.
            MovementEffects.Timing.RunCoroutine(GetActivityIcons());
        }

        /// <summary>
        /// Applies an activity group JSON string the same way OnPageDataLoaded applies a response
        /// body. Its ids join the play-count list, its page id leaves the pending list, the payload
        /// is added to ActivityManager, and the DataLoaded wait starts if it is not already
        /// running.
        /// </summary>
        private void ProcessActivityGroupPayload(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                Debug.LogError("Could not process data");
                return;
            }

            m_groupPayload = JsonConvert.DeserializeObject<ActivityGroupInfoPayload>(data);
            if (m_groupPayload != null)
            {
                m_idsForPlaycount.AddRange(m_groupPayload.m_acitvityIds);
                if (m_loadingPageIDs.Contains(m_groupPayload.m_pageId))
                {
                    m_loadingPageIDs.Remove(m_groupPayload.m_pageId);
                }

                Debug.Log("Group: " + m_groupPayload.m_pageId + " Loaded (" + m_groupPayload.m_acitvityIds.Length + ")");

                ActivityManager.Instance.ActivityGroupPayloads.Add(m_groupPayload);

                if (m_loadingRoutine == null)
                {
                    m_loadingRoutine = StartCoroutine(DataLoaded());
                }
            }
            else
            {
                Debug.LogError("Could not get the Activity Group Info from the response! GameObject: " + this.name);
            }
        }

        /// <summary>
        /// Response handler for FetchPageData; only a finished, successful request with a parsable
        /// body changes state. The pending entry removed is the payload's own page id, not the
        /// requested one; FetchPageData handles the case where no entry was removed.
        /// </summary>
        void OnPageDataLoaded(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response != null)
            {
                if (originalRequest != null)
                {
                    if (originalRequest.State == HTTPRequestStates.Finished && response.IsSuccess && m_loadingPageIDs != null)
                    {
                        m_groupPayload = JsonConvert.DeserializeObject<ActivityGroupInfoPayload>(response.DataAsText);
                        if (m_groupPayload != null)
                        {
                            m_idsForPlaycount.AddRange(m_groupPayload.m_acitvityIds);
                            if (m_loadingPageIDs.Contains(m_groupPayload.m_pageId))
                            {
                                m_loadingPageIDs.Remove(m_groupPayload.m_pageId);
                            }

                            ActivityManager.Instance.ActivityGroupPayloads.Add(m_groupPayload);

                            if (m_loadingRoutine == null)
                            {
                                m_loadingRoutine = StartCoroutine(DataLoaded());
                            }
                        }
                        else
                        {
                            Debug.LogError("Could not get the Activity Group Info from the response! GameObject: " + this.name);
                        }
                    }
                    else
                    {
                        Debug.LogError("Request state isn't valid! GameObject: " + this.name + " state: " + originalRequest.State + " code: " + response.StatusCode);
                    }
                }
                else
                {
                    Debug.LogError("original request is null! GameObject: " + this.name);
                }
            }
            else
            {
                Debug.LogError("Request is null! GameObject: " + this.name);
            }
        }


        /// <summary>
        /// The ids are wrapped in an outer array, so ids 1, 2 and 3 go out as the arguments string
        /// "[[1,2,3]]", and the response goes to OnGetPlaysComplete. With no ids, nothing is
        /// requested and the indicator is hidden.
        /// </summary>
        IEnumerator GetActivityPlayCount(int[] activityIDs)
        {
            if (activityIDs != null && activityIDs.Length > 0)
            {
                int[][] sending = {activityIDs};

                WebServicesWrapper.instance.ApiRequestWithEndpoint<GetPlaysCYDAVIKWebServicesResponse>(GET_PLAYS_KEY, ConstructApiParams( JsonConvert.SerializeObject( sending ) ), OnGetPlaysComplete, null, null, 2);
            }
            else
            {
                Debug.Log("Invalid activity ids when attempting to get play count!");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }

            yield return null;
        }

        /// <summary>
        /// A missing or empty count map skips assignment and only hides the indicator, so the
        /// analytics load event in AssignPlayCounts is not logged.
        /// </summary>
        void OnGetPlaysComplete(GetPlaysCYDAVIKWebServicesResponse payload)
        {
            GetPlaysCYDAVIKWebServicesResponse finalPayload = null;
            finalPayload = payload;

            if (finalPayload != null && finalPayload.m_payload != null && finalPayload.m_payload.Count > 0)
            {
                StartCoroutine(AssignPlayCounts(finalPayload.m_payload));
            }
            else
            {
                Debug.LogError("There was something wrong or missing from the returned payload");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }

        /// <summary>
        /// Counts are keyed by activity id string. Each group entry with a matching key receives
        /// its count, and entries without one keep theirs.
        /// </summary>
        IEnumerator AssignPlayCounts(Dictionary<string, int> playCounts)
        {
            for (int i = 0; i < ActivityManager.Instance.ActivityGroupPayloads.Count; i++)
            {
                ActivityGroupInfoPayload payload = ActivityManager.Instance.ActivityGroupPayloads[i];
                foreach (KeyValuePair<string, ActivityGroupInfo> infoPair in payload.m_activityInfo)
                {
                    if (playCounts.ContainsKey(infoPair.Key))
                    {
                        // Writing a field of the existing value leaves the dictionary's keys
                        // unchanged, so the foreach can go on enumerating.
                        payload.m_activityInfo[infoPair.Key].m_playCount = playCounts[infoPair.Key];
                    }
                }
            }

            // One frame passes before the indicator is hidden and the load event is logged.
            yield return null;

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            

            // The event records the area name and the current subject page key.
            var data = new Dictionary<string, object>()
            {
                {"area", SUBJECT_PAGE_PREFAB},
                {"subPage", m_sessionManager.GetSubjectPageKey()}
            };

            Debug.Log(m_sessionManager.GetSubjectPageKey());

            UnityAnalyticsHandler.LogLoadEvent("areaLoaded", "subjectPage", data);
        }
    }
}
