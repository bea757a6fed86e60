/*
 * Lists the FAQs for the selected parent language as tappable question buttons and forwards a
 * chosen FAQ to the content page. Start builds the back-button action map and finds the scroll
 * content. It then requests the question prefab for the current device type. When the prefab
 * loads, one question element is instantiated per FAQ, and a FaqContainer holding a copy of that
 * FAQ is attached to it. The static SetContentPage(Faq) fills the content page held in a static
 * field and logs a click. It then sends LoadPageSC for the content page. A view event is logged in
 * Awake and again on every LoadPageSC naming the main page.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentFAQsMainPage : GroupedPage
    {
        private const string ASSETS_KEY = "ParentsHome";
        /** Actions for tapped child objects, keyed by child name */
        private Dictionary<string, System.Action> m_childActions;
        /** Content page axis area (scroll view) reference */
        private Transform m_contentTransform;
        /** Question texts container prefab */
        private GameObject m_questionPrefab;
        private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";
        private const string QUESTION_PREFAB_BASE = "CustomerSupport_FAQ_Question_";
        private const string QUESTION_BUTTON_PATH = "GroupedPageButton/QuestionButton";
        private const string QUESTION_TEXT_PATH = "GroupedPageButton/QuestionButton/TextPanel/Text";
        private const string FAQ_CONTENT_PAGE = "ParentFAQsContainer";
        /// <summary>
        /// This field is static, so it is shared by every instance. It is written by the instance
        /// SetContentPage, which the loader calls, so the static SetContentPage(Faq) can reach the
        /// content page without a reference. It is null until that call, and SetContentPage(Faq)
        /// dereferences it.
        /// </summary>
        private static ParentFAQsContentPage m_contentPage = null;

        /** audio asset names for this page */
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        /**
         * Show the given faq on the content page and open it
         */
        public static void SetContentPage(Faq p_data)
        {
            // Load Question Content page
            m_contentPage.SetFAQ(p_data);

            // The click event tags the FAQ by its analyticsId, for example "...native faq " +
            // "q12" for an id of "q12".
            AnalyticsReceiver.instance.LogClickEvent("native parents:native customer support:native faqs:native faq " + p_data.analyticsId);
            // This name equals ParentFAQsLoader.FAQS_CONTENT, so the content page's HandleSC logs
            // its view event. SetFAQ runs first so that the event already carries this FAQ's id.
            Transmitter.instance.Send<LoadPageSC>(new LoadPageSC(FAQ_CONTENT_PAGE));
        }

        /// <summary>
        /// Callback to handle asset key results for this page
        /// </summary>
        /// <param name="data">getAssetsList data object from Web Blob. On loading failure, a default object with no data is received.</param>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            // A null payload keeps the empty dictionary from the field initializer, and
            // PreloadAudioButtons still runs.
            if (data.m_payload != null) 
            {
                GetAssetsPayload payload = data.m_payload;
                // An asset entry that is null leaves m_audioAssets null, which PreloadAudioButtons
                // then reports.
                m_audioAssets = payload.m_assets[ASSETS_KEY];

            } else {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            this.PreloadAudioButtons();
        }

        /**
         * Unity Message | void|Awake()
         */
        protected override void Awake()
        {
            // The first view event is logged here, before base.Awake. Later openings are logged by
            // HandleSC.
            ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent("native member::native parents::native customer support::native faq", "native member::native parents", "native member::native parents::native customer support::native faq");
            AnalyticsReceiver.instance.LogEvent(analyticsEvent);

            // The listener added here is removed in OnDestroy.
            Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
            base.Awake();
        }

        /**
         * Unity Message | void|Start()
         */
        protected override void Start()
        {
            // SetupPointerEventHandler reads this map without a null check, so the map must exist
            // before that method runs.
            m_childActions = new Dictionary<string, System.Action>()
            {
                { "BackButton", OnBackButtonClicked },
            };

            this.SetupObjectReferences();
            base.Start();
        }
    
        /**
        * Setup object references
        */
        private void SetupObjectReferences()
        {
            // Question content container
            Transform ttranslate = this.transform.Find(CONTENT_PATH);
            // If the path is not found, m_contentTransform stays null. Instantiate with a null
            // parent then places question elements at the scene root.
            if (ttranslate != null)
            {
                this.m_contentTransform = ttranslate;
            }
            
            // The base name gets a device suffix, for example "CustomerSupport_FAQ_Question_Phone"
            // on a phone. OnPrefabLoaded receives the result.
            BundleStorage.instance.GetInstantiatedGameObject(GetPlatformPrefabName(QUESTION_PREFAB_BASE), OnPrefabLoaded, null, this);
        }
        /** Callback when prefab loadeded */
        private void OnPrefabLoaded(bool success, GameObject go, AssetBundleRequest request)
        {
            // If the load fails, no questions are added, but the loading indicator is still hidden
            // below.
            if (success)
            {
                m_questionPrefab = go;
                GetFaqData();
            }
            
            LoadingIndicatorHandler.instance.ShowProgressIndicator( false, "ParentFAQs" );
        }
        /**
        * Clear out any references, event listeners, avoid null checks 
        */
        protected override void OnDestroy()
        {
            // GameObject references
            m_questionPrefab = null;
            
            // Remove SC listeners
            Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
            
            base.OnDestroy();
        }
        
        /// <summary>
        /// Builds the device-specific name, for example "CustomerSupport_FAQ_Question_" becomes
        /// "CustomerSupport_FAQ_Question_Tablet" on a non-phone device.
        /// </summary>
        private string GetPlatformPrefabName(string value)
        {
            StringBuilder stringBuilder = new StringBuilder();
            
            stringBuilder.Append(value);
            stringBuilder.Append(QualityManager.GetDeviceType() == HandheldType.PHONE ? "Phone" : "Tablet");
            
            return stringBuilder.ToString();
        }

        /** Read the faq data for the selected language and add a question element for each faq */
        private void GetFaqData()
        {
            GetFAQContent faqData;

            // Only the exact string "en" selects the default-language data. Every other value uses
            // the localized data.
            if (UserDataManager.instance.MasterUserData.SelectedParentLangauge == "en") 
            {
                faqData = UserDataManager.instance.MasterUserData.GetDefaultLanguageFAQContentData;
            } else {
                faqData = UserDataManager.instance.MasterUserData.GetLocalizedLanguageFAQContentData;
            }
            
            // FAQs are added in list order, so the question order on screen follows the data.
            if (faqData != null && faqData.faqs != null) 
            {
                for (int i = 0; i < faqData.faqs.Count; i++) 
                {
                    AddFaq (faqData.faqs [i]);
                }
            } else {
                Debug.LogError("Couldn't load FAQ data.");
            }
            // The prefab reference is cleared once the list is built, so AddFaq depends on being
            // called only inside the loop above.
            m_questionPrefab = null;
        }

        /** Add question element using the supplied faq in the prefab */
        private void AddFaq(Faq p_faq)
        {
            // Passing false places the element under the content container in its local layout
            // rather than keeping its world position.
            GameObject questionElement = GameObject.Instantiate (m_questionPrefab, m_contentTransform, false);

            // SetupData is called before m_data is read, and the FAQ is copied into m_data. The
            // button and the text then use that copy rather than p_faq.
            FaqContainer container = questionElement.AddComponent<FaqContainer> ();
            container.SetupData();
            container.m_data.CopyDataFromSource(p_faq);

            // add component and ond clicked event config
            Transform buttonNode = questionElement.transform.Find(QUESTION_BUTTON_PATH);
            if (buttonNode != null) 
            {
                UnityEngine.UI.Button button = buttonNode.GetComponent<UnityEngine.UI.Button>();
                // Tapping the question calls OnFaqClicked on the data copy owned by this element's
                // container.
                button.onClick.AddListener(container.m_data.OnFaqClicked);
            }

            // setup text - faq question message
            buttonNode = questionElement.transform.Find(QUESTION_TEXT_PATH);
            if (buttonNode != null) 
            {
                TextMeshProUGUI textComponent = buttonNode.GetComponent<TextMeshProUGUI>();

                if (textComponent != null) 
                {
                    textComponent.text = container.m_data.questionTx;

                    TextToTranslate_ParentDashboard translate = textComponent.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                    if (translate != null)
                    {
                        // The translation is refreshed after the text is set, so that it works on
                        // the new question text.
                        translate.RefreshDumpKeyAndTranslate();
                    }
                }
            }
        }

        /// <summary>
        /// This instance method writes the static field. The page passed most recently is the one
        /// every SetContentPage(Faq) call uses.
        /// </summary>
        public void SetContentPage(ParentFAQsContentPage p_contentPage)
        {
            m_contentPage = p_contentPage;
        }

        private void OnBackButtonClicked()
        {
            // Back on this page only sends the event. Unlike the content page, it logs no
            // breadcrumb analytics.
            Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
        }

        /**
         * Unity Message | void|SetupPointerEventHandler() on GroupedPage
         */
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action callback;
            // Only children whose name is a key in m_childActions get a tap handler. Here that is
            // just "BackButton".
            if (m_childActions.TryGetValue(child.name, out callback))
            {
                pointerEventHandler.OnTapAction += callback;
            }
        }

        private void PreloadAudioButtons()
        {
            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// SC event callback to send analytics when the page is opened
        /// </summary>
        /// <param name="command">command</param>
        public void HandleSC(LoadPageSC command)
        {
            // Matching on FAQS_MAIN logs a view event each time the main page is loaded again, in
            // addition to the one from Awake.
            if (command.m_page == ParentFAQsLoader.FAQS_MAIN)
            {
                ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent("native member::native parents::native customer support::native faq", "native member::native parents", "native member::native parents::native customer support::native faq");
                AnalyticsReceiver.instance.LogEvent(analyticsEvent);
            }
        }
    }
}
