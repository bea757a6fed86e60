using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	/// <summary>
	/// Page that shows one FAQ answer. SetFAQ rebuilds its body from the given Faq, and the page
	/// reports its view and back navigation to analytics using that Faq's analyticsId.
	/// </summary>
	public class ParentFAQsContentPage : GroupedPage
	{
		private const string ASSETS_KEY = "ParentsHome";
		private const string QUESTION_SUBHEADER_TEXT_PATH = "Content/UIPanel/SubHeader/TextPanel/Text";
		private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";

		/// <summary>
		/// The platform suffix "Phone" or "Tablet" is added by GetPlatformPrefabName, e.g.
		/// "CustomerSupport_FAQ_Element_Video_Tablet".
		/// </summary>
		private const string VIDEO_PREFAB_BASE = "CustomerSupport_FAQ_Element_Video_";
		private const string TEXT_PREFAB_BASE = "CustomerSupport_FAQ_Element_Text_";
		private const string PLAYER_PAGE_NAME = "ParentFAQsVideoPlayer";
		private const string TIMING_PATH = "ImageBG/TextBackground/VideoTimingText";
		private const string VIDEO_TITLE_PATH = "Text";

		private const string WEBSITE_URL = "http://www.company.example/";
		private const string ABOUTUS_URL = "http://www.company.example/about-us/";
		
		/** Prefab: video element prefab reference */
		private GameObject m_videoPrefab;
		/** Prefab: text element prefab reference */
		private GameObject m_textPrefab;
		/** Question text translated object reference */
		private TextMeshProUGUI m_questionSubheaderText;
		/** Content page axis area (scroll view) reference */
		private Transform m_contentTransform;
		/** Camera used to detect taps on links in the content text */
		private Camera m_contentCamera;
		/** Actions for tapped child objects, keyed by child name */
		private Dictionary<string, System.Action> m_childActions;

		/** current faq id to be used with analytics when being destroyed, in order to send the analytics event */
		private string m_currentFaqID = string.Empty;

		/** audio asset names for this page */
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		/// <summary>
		/// Callback to handle asset key results for this page
		/// </summary>
		/// <param name="data">getAssetsList data object from Web Blob. On loading failure, a default object with no data is received.</param>
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			// On a failed download the payload is null and m_audioAssets keeps its previous
			// dictionary. The indexer throws if the payload has no ASSETS_KEY entry.
			if (data.m_payload != null) {
				GetAssetsPayload payload = data.m_payload;
				m_audioAssets = payload.m_assets[ASSETS_KEY];

			} else {
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}

			// Runs on both paths, so the progress indicator is hidden even when the asset list
			// failed.
			this.PreloadAudioButtons();
		}

		/**
		 * Unity Message | void Awake()
		 */
		protected override void Awake()
		{
			base.Awake();

			// Both handlers stay registered for the life of the object, including while the page
			// is hidden. They are removed in OnDestroy.
			Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
			Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
		}

		/**
		 * Unity Message | void Start()
		 */
		protected override void Start()
		{
			// Built before base.Start(), because SetupPointerEventHandler reads this map and would
			// throw on a null dictionary if called first.
			m_childActions = new Dictionary<string, System.Action>()
			{
				{ "BackButton", OnBackButtonClickedEvent },
			};

			SetupObjectReferences();

			base.Start();
		}

		/// <summary>
		/// Appends "Phone" on phone devices and "Tablet" otherwise, e.g.
		/// "CustomerSupport_FAQ_Element_Text_" becomes "CustomerSupport_FAQ_Element_Text_Phone".
		/// </summary>
		private string GetPlatformPrefabName(string value)
		{
			StringBuilder stringBuilder = new StringBuilder(value);
			stringBuilder.Append(QualityManager.GetDeviceType() == HandheldType.PHONE ? "Phone" : "Tablet");
			
			return stringBuilder.ToString();
		}

		/**
		 * Clear page and destroy containers including text and video containers.
		 */
		private void ClearPage()
		{
			if (m_contentTransform != null) {
				// Iterates from the last child down to index 0. Destroy is deferred until the end
				// of the frame, so childCount stays the same during the loop.
				for (int currentChildIndex = m_contentTransform.childCount -1; currentChildIndex >= 0; currentChildIndex--) {
					GameObject.Destroy(m_contentTransform.GetChild(currentChildIndex).gameObject);
				}
			}
		}

		/**
		 * Clear out any references, event listeners, avoid null checks 
		 */
		protected override void OnDestroy()
		{
			// Remove SC listeners
			Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
			// The same HandleSC method group is used for both removals. Overload resolution picks
			// each removal by its message type.
			Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);

			// GameObject references
			m_videoPrefab = null;
			m_textPrefab = null;

			base.OnDestroy();
		}
		
		/// <summary>
		/// Clears the previous answer before checking p_data. A null Faq therefore leaves an empty
		/// page, and m_currentFaqID keeps the old id.
		/// </summary>
		public void SetFAQ(Faq p_data)
		{
			if (m_contentTransform != null && m_contentTransform.childCount > 0) 
			{
				ClearPage();
			}

			if (p_data == null) 
			{
				Debug.LogError("Faq was null");
				return;
			}

			// Stored for the back-navigation and page-view analytics, which fire after this call.
			m_currentFaqID = p_data.analyticsId;

			if (m_questionSubheaderText != null && !string.IsNullOrEmpty(p_data.questionTx)) 
			{
				m_questionSubheaderText.text = p_data.questionTx;

				TextToTranslate_ParentDashboard translate = m_questionSubheaderText.GetComponent<TextToTranslate_ParentDashboard>();
				if (translate != null)
				{
					// Called after setting .text so the translator uses the new text as its key.
					translate.RefreshDumpKeyAndTranslate();
				}
			}

			if (p_data.elements != null) 
			{
				for (int i = 0; i < p_data.elements.Count; i++) 
				{
					// Elements are added in list order. Null elements and unknown elementType
					// values are skipped, as are TEXT elements with an empty body.
					if (p_data.elements [i] != null) 
					{
						if (p_data.elements [i].elementType == "TEXT" && !string.IsNullOrEmpty (p_data.elements [i].bodyTx)) 
						{
							// Both prefabs come from asynchronous loads started in Start. Until
							// they arrive, m_textPrefab and m_videoPrefab are null.
							GameObject textElement = GameObject.Instantiate(m_textPrefab, m_contentTransform, false);

							TextMeshProUGUI bodyText = textElement.GetComponentInChildren<TextMeshProUGUI> (); 
							if (bodyText != null) 
							{
								// Set text 
								bodyText.text = p_data.elements [i].bodyTx;

								TextToTranslate_ParentDashboard translate = bodyText.GetComponent<TextToTranslate_ParentDashboard>();
								if (translate != null)
								{
									translate.RefreshDumpKeyAndTranslate();
								}
							}
							
							// Add component and listener
							UnityEngine.UI.Button button = textElement.AddComponent<UnityEngine.UI.Button>();
							// The whole text block becomes one button. Link hit-testing happens in
							// OnContentSectionClicked.
							button.onClick.AddListener(OnContentSectionClicked);
						}

						if (p_data.elements [i].elementType == "VIDEO" && p_data.elements [i].videoContent != null) 
						{
							// Video - instantiate element
							GameObject videoElement = GameObject.Instantiate(m_videoPrefab, m_contentTransform, false);

							// Video - set length text
							Transform videoLengthNode = videoElement.transform.Find (TIMING_PATH);
							if (videoLengthNode != null) 
							{
								TextMeshProUGUI textComponent = videoLengthNode.GetComponent<TextMeshProUGUI>();

								// Video - length is available, set text
								if (textComponent != null && 
									p_data.elements [i] != null && 
									p_data.elements [i].videoContent != null && 
									!string.IsNullOrEmpty (p_data.elements [i].videoContent.length)) 
								{
									textComponent.text = p_data.elements [i].videoContent.length;
								}
							}
							
							// Video - set video title text
							videoLengthNode = videoElement.transform.Find (VIDEO_TITLE_PATH);
							if (videoLengthNode != null) 
							{
								TextMeshProUGUI textComponent = videoLengthNode.GetComponent<TextMeshProUGUI>();

								// Video - title is available, set text
								if (textComponent != null && 
									p_data.elements [i] != null && 
									p_data.elements [i].videoContent != null && 
									!string.IsNullOrEmpty (p_data.elements [i].videoContent.title)) 
								{
									textComponent.text = p_data.elements [i].videoContent.title;

									TextToTranslate_ParentDashboard translate = textComponent.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
									if (translate != null)
									{
										translate.RefreshDumpKeyAndTranslate();
									}
								}

								// Video - handle click (being lazy, this is in the text section)
								ParentHowToVideosButtonHandler videoHandler = videoElement.GetComponent<ParentHowToVideosButtonHandler>();
								// Tapping the tile is wired up only when the title node exists,
								// because this block sits inside the title check.
								if (videoHandler != null && p_data.elements [i] != null && p_data.elements [i].videoContent != null) 
								{
									// need to find english version
									string englishVideoTitle = string.Empty;
									// Takes the title from the default-language FAQ with the same
									// analyticsId. This relies on the element at index i being the
									// same video in both languages, and a match is skipped if that
									// element or its videoContent is missing. When several FAQs match, the
									// last match wins. When none matches, the title stays empty.
									List<Faq> faqs = UserDataManager.instance.MasterUserData.GetDefaultLanguageFAQContentData.faqs;
									foreach (Faq faq in faqs)
									{
										if (faq.analyticsId == p_data.analyticsId && faq.elements != null && i < faq.elements.Count &&
											faq.elements[i] != null && faq.elements[i].videoContent != null)
										{
											englishVideoTitle = faq.elements[i].videoContent.title;
										}
									}

									// The video URL and thumbnail are localized, while the title
									// passed on is the default-language one.
									videoHandler.SetParams(PLAYER_PAGE_NAME, p_data.elements [i].videoContent.url, p_data.elements [i].videoContent.thumbnailUrl, p_data.analyticsId, englishVideoTitle);
								}
							}
						}
					}
				}
			}
		}
		
		/**
		* Setup object references
		*/
		private void SetupObjectReferences()
		{
			Transform ttranslate;

			// Each lookup runs only while its field is unset, so repeated calls keep the
			// references found first.
			if (this.m_questionSubheaderText == null) {
				ttranslate = this.transform.Find (QUESTION_SUBHEADER_TEXT_PATH);
				if (ttranslate != null) {
					this.m_questionSubheaderText = ttranslate.GetComponent<TextMeshProUGUI> ();
				}
			}

			if (this.m_contentTransform == null) {
				ttranslate = this.transform.Find (CONTENT_PATH);
				if (ttranslate != null) {
					this.m_contentTransform = ttranslate;
				}
			}

			// Loads run asynchronously, passing this page as owner. A failed load leaves the
			// prefab null and produces no log.
			BundleStorage.instance.GetInstantiatedGameObject(GetPlatformPrefabName( TEXT_PREFAB_BASE ), OnTextPrefabLoaded, null, this);
			BundleStorage.instance.GetInstantiatedGameObject(GetPlatformPrefabName( VIDEO_PREFAB_BASE ), OnVideoPrefabLoaded, null, this);
		}
	
		/** Callback when text prefab loadeded */
		private void OnTextPrefabLoaded(bool success, GameObject go, AssetBundleRequest request)
		{
			if (success)
			{
				m_textPrefab = go;
			}
		}
	
		/** Callback when video prefab loadeded */
		private void OnVideoPrefabLoaded(bool success, GameObject go, AssetBundleRequest request)
		{
			if (success)
			{
				m_videoPrefab = go;
			}
		}

		/**
		 * Back button event handler received from Unity UI
		 */
		private void OnBackButtonClickedEvent()
		{
			this.OnBackButtonClicked();
		}

		/**
		 * Clicked action callback
		 * @param sendEvent Enables event to be sent - Set 'false' accordingly to avoid unnecessary loop by 'NativeBackButtonPressedSC' 'HandleSC()' e.g after native back is clicked don't send SC event to be received so that
		 * 		HandleSC() is not received and the wrong value is sent to analytics. We need analytics to get sent correctly coming from native back button in order to identify
		 * 		the right amount of steps back for historical navigation. Defaults to 'true'
		 * @param sendAnalytics Enables analytics to be sent, we need this to avoid duplicated event in parent FAQs main page. We need analytics sent once the event has been received but
		 * 		not when the event has been clicked because then it will duplicate as we will send it off also when native back button is clicked. Defaults to 'false'
		 */
		private void OnBackButtonClicked(bool sendEvent = true, bool sendAnalytics = false)
		{
			// Analytics is sent only on the native-back path (sendAnalytics true) and only once an
			// FAQ has been shown.
			if (!string.IsNullOrEmpty(this.m_currentFaqID) && sendAnalytics)
			{
				AnalyticsReceiver.instance.LogClickEvent("native parents:native breadcrumb interaction:native faq " + m_currentFaqID + ":native back");
			}

			// sendEvent is false when this is called from HandleSC. Re-sending
			// NativeBackButtonPressedSC there would call HandleSC again and loop.
			if (sendEvent)
			{
				Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
			}
		}

		/**
		 * SC Event: Native back button event handler
		 */
		public void HandleSC(NativeBackButtonPressedSC command)
		{
			// Every listener gets the back message. IsShowing limits logging to the page that is
			// visible.
			if (IsShowing)
			{
				this.OnBackButtonClicked(false, true);
			}
		}

		/**
		 * Unity Message | void|SetupPointerEventHandler() on GroupedPage
		 */
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			System.Action callback;
			// Only children named in m_childActions get a tap action, and each call adds a
			// callback. Calling this twice for one child would fire that callback twice.
			if (m_childActions.TryGetValue(child.name, out callback))
			{
				pointerEventHandler.OnTapAction += callback;
			}
		}

		private void PreloadAudioButtons()
		{
			// Hides the indicator with a null key. The loader shows the indicator with the key
			// "ParentFAQs".
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);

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
			// Fires for every LoadPageSC with the content page name. The main page calls SetFAQ
			// before sending that message, so m_currentFaqID is already set.
			if (command.m_page == ParentFAQsLoader.FAQS_CONTENT)
			{
				ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent("native member::native customer support::native faq::native faq " + m_currentFaqID, "native member::native parents", "native member::native customer support::native faq::native faq " + m_currentFaqID);
				AnalyticsReceiver.instance.LogEvent(analyticsEvent);
			}
		}

		/**
		* Content section clicked event
		*/
		public void OnContentSectionClicked()
		{
			// The camera is looked up on the first tap and kept afterwards.
			if (m_contentCamera == null && transform.Find("ContentCamera") != null) {
				m_contentCamera = transform.Find("ContentCamera").GetComponent<Camera>();
			}

			if (m_contentCamera != null) {
				Transform contentBodyTr = this.transform.Find (CONTENT_PATH);
				if (contentBodyTr) {
					// Only the first TextMeshProUGUI under the content root is tested for links.
					// Links in later text elements are not hit.
					TextMeshProUGUI contentBodyText = contentBodyTr.GetComponentInChildren<TextMeshProUGUI> ();
					if (contentBodyText != null) {
						// Returns -1 when the pointer is over no link.
						int linkTappedIndex = TMP_TextUtilities.FindIntersectingLink (contentBodyText, Input.mousePosition, m_contentCamera);
						if (linkTappedIndex != -1) // was a link successfully tapped?
						{
							TMP_LinkInfo linkInfo = contentBodyText.textInfo.linkInfo [linkTappedIndex];
							// Unknown link ids are ignored.
							switch (linkInfo.GetLinkID ()) {
							case "website_link":
								OnWebsiteLinkClicked ();
								break;
								
							case "bugreport_link":
								OnBugReportLinkClicked ();
								break;
								
							case "aboutUs_link":
								OnAboutUsLinkClicked ();
								break;
							}
						}
					}
				}
			}
		}

		/**
		* Website link clicked
		*/
		public void OnWebsiteLinkClicked()
		{
			string url = WEBSITE_URL;
			
			if (string.IsNullOrEmpty(url))
			{
				Debug.LogError("CYDAVIKUrl Url not set");
				return;
			}
			
			Application.OpenURL(url);
		}

		/**
		* Aout us link clicked
		*/
		public void OnAboutUsLinkClicked()
		{
			string url = ABOUTUS_URL;
			
			if (string.IsNullOrEmpty(url))
			{
				Debug.LogError("AboutUs Url not set");
				return;
			}
			
			Application.OpenURL(url);
		}

		/**
		* Bug report email link clicked
		*/
		public void OnBugReportLinkClicked()
		{
			// Load contact us popup
			ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.CONTACT_US, true);
		}
	}
}
