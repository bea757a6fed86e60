/*
 * Loads and shows the Basics landing page. The static Create picks a market-specific prefab and
 * asks bundle storage for an instance. The callback parents that instance under the scene
 * container and keeps it hidden, then stores it as Instance. It then runs Initialize and starts
 * the Track coroutine. Initialize fetches a payload list keyed by language, falling back once to
 * the default language. LoadPayload then downloads the landing JSON from the CDN.
 * GetBasicsLandingInfoCompleted deserializes it, lets the subpage manager open a requested or
 * remembered subpage, fills both section rows, and reveals the page only if no subpage opened.
 * Track logs the first analytics page view once m_payload arrives.
 */
namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
    using Analytics.V1;
    using DalneTia.UserData;
    using Assets.V2;
    using BasicsLandingPage.V1.Payload;
    using BasicsSubpages.MonoMVC.V1;
    using global::Core.Localization.LinguaFranca.Runtime;
    using Core.Synapse.V1;
    using Core.V1.Scenes;
    using Core.V1.Utils;
    using UI.V1;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using WebServices.V1;
    using System;
    using TMPro;
    using Newtonsoft.Json;

    /*==========================================================================
     *     BasicsLandingPage: UI MonoBehaviour class for BasicsLandingPage
     *==========================================================================
     */
    public class BasicLandingPageManagerMVC : MonoBehaviour
    {
        public static readonly string BUNDLE_BASICS = "landingpage_basics_android.unity3d";

        /// <summary>
        /// Returned by GetAssetKey, which BasicsButtonBase uses as the localization context for
        /// rollover sounds on buttons under this page.
        /// </summary>
        public static readonly string ASSETS_KEY = "BasicMainMenu";

        /// <summary>
        /// Set in Awake from the current language. It is replaced by the default-language key when
        /// the localized list has no asset info, and comparing against that key ends the retry.
        /// </summary>
        private string m_payloadKey;

        private const string PREFAB_NAME_US = "landingpage_US_MVC_prefab_basicslandingpage";

        private const string PREFAB_NAME_INTERNACIONAL = "landingpage_INT_MVC_prefab_basicslandingpage";

        private const string BUNDLE_NAME = "BasicsUI";
        private const string INSTANCE_NAME = "BasicsLandingPage";
        private const string CONTAINER_NAME = "SceneController";

        private const string PAYLOAD = "landing_page_payload";
        private const string ES_US_PAYLOAD = "landing_page_es_US_payload";

        /// <summary>
        /// Static because Create and OnCallback are static and the callback receives only the
        /// loaded object, so the market chosen in Create is carried here until OnCallback passes it
        /// to Initialize.
        /// </summary>
        private static MarketLocation m_type;
        /// <summary>
        /// Assigned in OnCallback once the prefab is instantiated and cleared in OnDestroy, so it
        /// is null before loading completes and after the page is destroyed.
        /// </summary>
        public static BasicLandingPageManagerMVC Instance;

        //====================
        // Payload
        //====================
        protected BasicsLandingPageInfoPayload  m_payload;
        /// <summary>
        /// Name of the asset_info entry, and of the key inside it, that holds the landing JSON
        /// path: the es_US payload for the US market, the plain payload otherwise.
        /// </summary>
        private string m_payloadName;

        //====================
        //  Atributte
        //====================
        [SerializeField]
        [TranslationKeyIsValueInInspector("Basics Main Landing")]
        public TextMeshProUGUI m_txtSectionOne = null;

        [SerializeField]
        [TranslationKeyIsValueInInspector("Basics Main Landing")]
        public TextMeshProUGUI m_txtSectionTwo = null;

        /// <summary>
        /// Needs at least as many elements as the payload's first section has subpages; the nth
        /// subpage is handed to the UISubpageView on the nth object.
        /// </summary>
        public GameObject[] m_firstSectionActivities;
        public GameObject[] m_secondSectionActivities;

        /////////////////////////////////////////////////////////////////////////////////////////
        // Methods
        /////////////////////////////////////////////////////////////////////////////////////////

        /*===================================================
         *          Basic Configurations.
         *===================================================
         */

        private void Awake()
        {
            // For a language string L this yields "basics_payload_L". It must be set before
            // Initialize reaches LoadPayloadList.
            m_payloadKey = "basics_payload_"
                           + MarketAndLanguage.GetLocalizationLanguageString();
        }

        public string GetAssetKey()
        {
            return ASSETS_KEY;
        }
        
        /// <summary>
        /// Entry point called from MainController.LoadUI. The prefab load is asynchronous, so
        /// everything past it continues in OnCallback.
        /// </summary>
        public static  void Create(MarketLocation p_type)
        {
            m_type = p_type;
            string prefab;
            if (p_type == MarketLocation.US)
            {
                prefab = PREFAB_NAME_US;
            }
            else
            {
                prefab = PREFAB_NAME_INTERNACIONAL;
            }
            // Despite its name, this starts the bundle load rather than handling a finished one.
            OnPrefabLoaded(prefab);
            
            // Sent right after the load request, without waiting for the prefab to arrive.
            Transmitter.instance.Send(new ChangeShellPanelSC(true));
        }

        void OnDestroy()
        {
            Instance = null;
        }
        
       
        private static  void OnPrefabLoaded(string p_prefab)
        {
            BundleStorage.GetGameObjectCallback callback = OnCallback;
            BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_NAME, callback,p_prefab);
        }

        private static void OnCallback(bool isSuccess, GameObject assetLoaded,Assets.V2.AssetBundleRequest request)
        {
            // Parent the newly created game object to the scene container
            assetLoaded.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            assetLoaded.name = INSTANCE_NAME;
            // Hidden until GetBasicsLandingInfoCompleted decides no subpage is covering the page,
            // or until OnAllSubpagesClosed sets alpha back to 1.
            assetLoaded.GetComponent<CanvasGroup>().alpha = 0;
            
            Instance = assetLoaded.GetComponent<BasicLandingPageManagerMVC>();
            Instance.Initialize(m_type);
            // Tracking runs alongside payload loading and waits for its result rather than being
            // triggered by it.
            Instance.StartCoroutine(Instance.Track());
            
        }

        /// <summary>
        /// Polls once per frame until m_payload holds at least one page view. It then logs only the
        /// first entry. Unity stops the coroutine if the object is destroyed first.
        /// </summary>
        private IEnumerator Track()
        {
            while (m_payload==null || m_payload.analyticsPageView==null || m_payload.analyticsPageView.Count==0)
            {
                yield return null;    
            }
            ViewAnalyticsEvent dict = new ViewAnalyticsEvent( m_payload.analyticsPageView[0].url,m_payload.analyticsPageView[0].area, m_payload.analyticsPageView[0].page_detail);
            AnalyticsReceiver.instance.LogEvent(dict);
        }

        private void Initialize(MarketLocation p_type)
        {
            m_type = p_type;

            if (p_type == MarketLocation.US)
            {
                m_payloadName = ES_US_PAYLOAD;
            }
            else
            {
                m_payloadName = PAYLOAD;
            }

            LoadPayloadList();
        }

        /*===================================================
         *          Get Payloads.
         *===================================================
         */
        
        private void LoadPayloadList()
        {
            // On success this continues in OnPayloadListLoaded; on failure OnGetAssetsFailed only
            // logs an error.
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<BasicsPayload>>(m_payloadKey,OnPayloadListLoaded,OnGetAssetsFailed);
        }

        private void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for BasicLandingPageManagerMVC");
        }

        /// <summary>
        /// Falls back to the default-language key when the localized list carries no asset info. If
        /// the default list is also empty, this reports a failure.
        /// </summary>
        private void OnPayloadListLoaded(CYDAVIKWebServicesResponse<BasicsPayload> payload)
        {
            // fall back to the Default 
            if (payload.m_payload.m_assetInfo == null)
            {
                string defaultKey = "basics_payload_"
                                    + MarketAndLanguage.GetDefaultLanguageString();
                // Stops the retry loop. Example: localized key X misses, so the key switches to
                // default key D and the list is refetched; if D also misses, m_payloadKey already
                // equals D and failure is reported instead of fetching again.
                if (m_payloadKey == defaultKey)
                {
                    OnGetAssetsFailed();
                    return;
                }
                m_payloadKey = defaultKey;
                LoadPayloadList();
            }
            else
            {
                StartCoroutine(LoadPayload(payload, m_payloadName));    
            }
        }
        
        /// <summary>
        /// Chooses the inner dictionary named p_payloadName, or else the first one enumerated.
        /// Inside it, the same name is used as the key, falling back to PAYLOAD. For the US market,
        /// an inner dictionary lacking the es_US key resolves through "landing_page_payload". The
        /// value found is appended to the CDN root URL and downloaded.
        /// </summary>
        private IEnumerator LoadPayload(CYDAVIKWebServicesResponse<BasicsPayload> p_payload, string p_payloadName)
        {
            Dictionary<string, string> currentBasicsPayload=null;
            
            if (p_payload.m_payload.m_assetInfo == null || p_payload.m_payload.m_assetInfo.Count==0)
            {
                currentBasicsPayload = new Dictionary<string,string>();
                Debug.LogErrorFormat("Unable to load payload {0}. No asset info exists", p_payloadName);

            }
            else if (p_payload.m_payload.m_assetInfo.ContainsKey(p_payloadName))
            {
                currentBasicsPayload = p_payload.m_payload.m_assetInfo[p_payloadName];
            }
            else
            {
                Debug.LogWarningFormat("Unable to load payload {0}. Defaulting to first item in payload", p_payloadName);
                
                //Use the first item in the dict.
                currentBasicsPayload = System.Linq.Enumerable.First<KeyValuePair<string,Dictionary<string,string>>>(
                    p_payload.m_payload.m_assetInfo).Value;
            }

            string key = string.Empty;
            if(currentBasicsPayload.ContainsKey(p_payloadName))
                key = p_payloadName;
            else
                key = PAYLOAD;
            
            string cdnContentUrl = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
            string payloadPath = cdnContentUrl + currentBasicsPayload[key];

            WWW payloadLoader = new WWW(payloadPath);    // send an http request
            // Yielding the WWW suspends the coroutine until the download finishes, so its text is
            // read only after the response arrived.
            yield return payloadLoader;          // wait for the WWW response
            
            String response = payloadLoader.text;
            GetBasicsLandingInfoCompleted(response);
        }

        /*===================================================
         *          Configure Payload.
         *===================================================
         */
        

        private bool CheckSubpageOpened()
        {
            Boolean opened = false;
            // "subpage" takes precedence over "state" when both are present. The result is
            // whatever the subpage manager reports about having opened a page.
            // BasicSubpageManagerMVC.Instance must already exist, which
            // GetBasicsLandingInfoCompleted ensures by calling Create first.
            Dictionary<string, string> parameters = SceneLoader.instance.navigateParameters;
            if (parameters != null)
            {
                string value;
                if (parameters.TryGetValue("subpage", out value))
                {
                    opened = BasicSubpageManagerMVC.Instance.ShowSubpage(value);
                }
                else if (parameters.TryGetValue("state", out value))
                {
                    opened = BasicSubpageManagerMVC.Instance.ShowSubpageFromWebview(value);
                }
            }
            return opened;
        }

  
        private void GetBasicsLandingInfoCompleted(String response)
        {
        
            m_payload = JsonConvert.DeserializeObject<BasicsLandingPageInfoPayload>(response);

          
            // Show the Subpage if there is one on the URL argument.
            BasicSubpageManagerMVC.Create();

            // A subpage requested through the navigation parameters wins over restoring the last
            // subpage.
            bool shouldContinue = CheckSubpageOpened();

            if (!shouldContinue)
            {
                // The remembered subpage is restored only when arriving from a scene other than
                // the user's go-to location.
                if (SceneLoader.instance.LastSceneName !=
                    UserDataManager.instance.GetUserGoToLocation())
                {
                    shouldContinue = BasicSubpageManagerMVC.Instance.VerifyLastSubpage();
                }
            }

            // When a subpage did open, the page stays transparent underneath it until
            // OnAllSubpagesClosed.
            if (!shouldContinue)
            {
                gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }
            
            int irowOne1 = 0;
            int irowTwo1 = 0;
            
            
            // Expects at least two sections: sections[0] fills the first row, sections[1] the
            // second.
            m_txtSectionOne.text = m_payload.sections[0].sectionName;
            
            // The translation component is optional. When it is present, the new section name is
            // re-translated after being assigned.
            if (m_txtSectionOne.GetComponent<TextToTranslate_BasicsLandingPage>() != null)
            {
                m_txtSectionOne.GetComponent<TextToTranslate_BasicsLandingPage>().RefreshDumpKeyAndTranslate();
            }
            
            
            
            foreach (var item in m_payload.sections[0].subpages)
            {
                m_firstSectionActivities[irowOne1].GetComponent<UISubpageView>().Initialize(item);
                irowOne1++;
            }
            
            
            m_txtSectionTwo.text = m_payload.sections[1].sectionName;
            
            if (m_txtSectionTwo.GetComponent<TextToTranslate_BasicsLandingPage>() != null)
            {
                m_txtSectionTwo.GetComponent<TextToTranslate_BasicsLandingPage>().RefreshDumpKeyAndTranslate();
            }

           
            foreach (var item in m_payload.sections[1].subpages)
            {
                m_secondSectionActivities[irowTwo1].GetComponent<UISubpageView>().Initialize(item);
                irowTwo1++;
            }

            // The loading indicator is turned off one second after the rows are filled, not
            // immediately.
            StartCoroutine(waitThenTurnOffIndicator());
        }

        private IEnumerator waitThenTurnOffIndicator()
        {
            yield return new WaitForSeconds(1.0f);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Makes the landing page visible again once the subpage manager reports all subpages
        /// closed.
        /// </summary>
        public void OnAllSubpagesClosed()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
        }
    }
}
