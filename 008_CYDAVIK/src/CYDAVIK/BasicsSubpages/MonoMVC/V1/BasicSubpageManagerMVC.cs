/*
 * Shows the Basics subpages. A subpage type can be chosen directly, by name or by webview key; it
 * selects a JSON name, a bundle name and a webview cookie path. A coroutine then asks the web
 * service for the asset list in the current language, downloads or loads the subpage JSON, and
 * instantiates the matching prefab from the BasicsUI bundle. Opened pages form a stack in
 * m_pagesList, top last: the back button pops it, and an activity click saves it as JSON in
 * PlayerPrefs so VerifyLastSubpage can reopen the top page on return. A page-view analytics event
 * is logged each time a new payload with page-view data arrives, and the shown subpage object is
 * kept in a static field, replaced hidden and revealed after a short delay.
 */
using CYDAVIK;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Shell;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using CYDAVIK.BasicsLandingPage.V1.Payload;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;

namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
	public class BasicSubpageManagerMVC : MonoBehaviour
	{
		/// <summary>
		/// Chooses which language string GetBasicsPayload requests; OnPayloadListLoaded retries
		/// with DEFAULT_LANGUAGE only after a LOCALIZED_LANGUAGE request returns no asset info.
		/// </summary>
		private enum LanguageType
		{
			LOCALIZED_LANGUAGE,
			DEFAULT_LANGUAGE
		}

		/// <summary>
		/// UpdatePlayerPrefs stores these numeric values, since JSON.NET writes enums as numbers by
		/// default. A stack of ALPHABET then SHAPES is saved as [0,11], so renumbering members
		/// would make a saved stack reopen different pages.
		/// </summary>
		public enum BasicsSubpageTypes
		{
			NONE            = -1,
			ALPHABET        = 0,
			WORD_FAMILIES   = 1,
			SIGHT_WORDS     = 2,
			SIGHT_WORDS_BEGINNER = 3,
			SIGHT_WORDS_INTERMEDIATE = 4,
			SIGHT_WORDS_ADVANCED = 5,
			SIGHT_WORDS_2ND_GRADE = 6,
			BOOKS           = 7,
			NUMBERS_1_10    = 8,
			NUMBERS_11_20   = 9,
			NUMBERS_21_100  = 10,
			SHAPES          = 11,
			ANIMATIONS      = 12,
			MY_CARDS        = 13,
			GAMES           = 14,
			TOPICS          = 15,
			COLORS			= 16,
			NUMBERS			= 17,
			FAMILY			= 18,
			MUSIC			= 19,
			SPORTS			= 20,
			ENGLISH_SOUNDS	= 21,
			ACTIVIDADES_EN_ESPANOL = 22
		}

		/// <summary>
		/// Maps the lowercase state keys sent from the webview to subpage types. Lookup uses the
		/// default case-sensitive comparer, and types with no key here, such as BOOKS or TOPICS,
		/// cannot be opened from the webview.
		/// </summary>
		private static readonly Dictionary<string, BasicsSubpageTypes> WEBVIEW_TO_UNITY_ARGUMENT_MAP =
			new Dictionary<string, BasicsSubpageTypes>()
			{
				{"alphabet", BasicsSubpageTypes.ALPHABET},
				{"word_families", BasicsSubpageTypes.WORD_FAMILIES},
				{"sight_words", BasicsSubpageTypes.SIGHT_WORDS},
				{"1to10", BasicsSubpageTypes.NUMBERS_1_10},
				{"11to20", BasicsSubpageTypes.NUMBERS_11_20},
				{"21to100", BasicsSubpageTypes.NUMBERS_21_100},
				{"shapes", BasicsSubpageTypes.SHAPES},
				{"more_english_sounds", BasicsSubpageTypes.ENGLISH_SOUNDS},
				{"animations", BasicsSubpageTypes.ANIMATIONS},
				{"games", BasicsSubpageTypes.GAMES},
				{"colors", BasicsSubpageTypes.COLORS},
				{"family", BasicsSubpageTypes.FAMILY},
				{"music", BasicsSubpageTypes.MUSIC},
				{"sports", BasicsSubpageTypes.SPORTS},
				{"numbers", BasicsSubpageTypes.NUMBERS},
				{"actividades_en_espanol", BasicsSubpageTypes.ACTIVIDADES_EN_ESPANOL}
			};

	    private const string INSTANCE_NAME = "BasicSubpageManager";
	    private const string CONTAINER_NAME = "SceneController";

        /// <summary>
        /// Prefix of the server asset name; GetBasicsPayload appends the language string to it.
        /// </summary>
        private string PAYLOAD_KEY = "basics_payload_";

		private static BasicSubpageManagerMVC m_instance;
		/// <summary>
		/// Static, so the shown subpage object is shared by every manager instance and outlives a
		/// destroyed manager; OnPrefabLoaded replaces it and the back button destroys it once the
		/// stack is empty.
		/// </summary>
		private static GameObject m_subpageInstance;
        /// <summary>
        /// True from Awake and Start, so destroying the manager erases the saved stack;
        /// OnActivityWasClicked sets it false so the stack it saved is still there when
        /// VerifyLastSubpage runs on return.
        /// </summary>
        private bool m_shouldClearPrefs;

	    /// <summary>
	    /// NONE means no page is shown; it is never pushed onto the stack.
	    /// </summary>
	    private BasicsSubpageTypes m_currentPageType = BasicsSubpageTypes.NONE;
		/// <summary>
		/// Stack of opened pages, top last, with no duplicates because ShowSubpage only adds a type
		/// not already present.
		/// </summary>
		private List<BasicsSubpageTypes> m_pagesList = new List<BasicsSubpageTypes>();

		private string m_jsonName;
        private string m_payloadName;
		private string m_bundleName;
        private ISubpage m_currentSubPage;
		private CYDAVIK.Core.V1.Utils.Language m_changingToLang;
		private Coroutine m_changeLanguageCoroutine;
		/// <summary>
		/// Set by OnPayloadLoaded. CreateSubpageCoroutine waits until it differs from m_oldPayload,
		/// the payload it last logged, so each new payload yields one page-view event.
		/// </summary>
		private BasicsSubpageInfoPayload m_payload;
		private BasicsSubpageInfoPayload m_oldPayload;
		/// <summary>
		/// Language of the pending asset request, read by OnPayloadListLoaded to decide whether to
		/// retry.
		/// </summary>
		private LanguageType m_requestedLanguage;

		/// <summary>
		/// Scene that was active when the manager woke; the back button compares against it, and
		/// navigation requests target it.
		/// </summary>
		private string sceneName;

		public static BasicSubpageManagerMVC Instance
		{
			get { return m_instance; }
			set { m_instance = value; }
		}

		const string SUBPAGE_PLAYER_PREFS = "SUBPAGE_PLAYER_PREFS";

	    const string BUNDLE_NAME = "BasicsUI";
		const string ASSETS_ENDPOINT = "unity_get_assets";

		/// <summary>
		/// Needs an object named SceneController in the scene; the new manager object is parented
		/// to it and its component becomes Instance. Awake runs inside AddComponent, before
		/// Instance is assigned.
		/// </summary>
		public static void Create()
		{
			GameObject subpageManagerInstance = new GameObject();
			subpageManagerInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            subpageManagerInstance.name = INSTANCE_NAME;
			m_instance = subpageManagerInstance.AddComponent<BasicSubpageManagerMVC>();
		}

		/// <summary>
		/// Subscribes to activity clicks for the manager's lifetime; OnDestroy removes the handler.
		/// </summary>
		void Awake()
		{
			LandingPageIC.OnActivityWasClicked += OnActivityWasClicked;
			m_shouldClearPrefs = true;
			sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		void Start() 
		{
			m_shouldClearPrefs = true;
		}

		/// <summary>
		/// Unsubscribes, erases the saved stack unless an activity click asked to keep it, and
		/// stops any pending payload or reveal coroutines.
		/// </summary>
		void OnDestroy()
		{
			LandingPageIC.OnActivityWasClicked -= OnActivityWasClicked;
			if (m_shouldClearPrefs) 
			{
				PlayerPrefs.DeleteKey (SUBPAGE_PLAYER_PREFS);
				PlayerPrefs.Save ();
			}
			StopAllCoroutines();
		}

		/// <summary>
		/// Before leaving for an activity, marks the shell so VerifyLastSubpage will restore and
		/// keeps the prefs from being erased on destroy. It then saves the stack with the current
		/// page on top, unless that page is already in the list.
		/// </summary>
		void OnActivityWasClicked()
		{
			CYDAVIK.DalneTia.Shell.Shell.instance.m_cameFromShellBackButton = true;
			m_shouldClearPrefs = false;
			if (!m_pagesList.Contains (m_currentPageType) && m_currentPageType != BasicsSubpageTypes.NONE)
			{
				m_pagesList.Add (m_currentPageType);
			}
		    UpdatePlayerPrefs();
		}

		/// <summary>
		/// Restores the last stored page after a return via the shell back button. The flag is
		/// cleared first, so a second call without a new click returns false. The top entry is
		/// removed, then shown as if from the back button, which puts it back on top of the list.
		/// </summary>
		public bool VerifyLastSubpage()
		{
			if (CYDAVIK.DalneTia.Shell.Shell.instance.m_cameFromShellBackButton) 
			{
				CYDAVIK.DalneTia.Shell.Shell.instance.m_cameFromShellBackButton = false;
				if (PlayerPrefs.HasKey (SUBPAGE_PLAYER_PREFS)) 
				{
					// A stored string that is not a JSON list of subpage types leaves the list
					// null, and the else branch below logs it.
					try{
						m_pagesList = JsonConvert.DeserializeObject<List<BasicsSubpageTypes>> (PlayerPrefs.GetString (SUBPAGE_PLAYER_PREFS));
                    }catch{
                        m_pagesList = null;
                    }

                    if (m_pagesList != null)
                    {
                        if (m_pagesList.Count > 0)
                        {
                            BasicsSubpageTypes returnType = m_pagesList[m_pagesList.Count - 1];
                            m_pagesList.RemoveAt(m_pagesList.Count - 1);
                            ShowSubpage(returnType, true);
                            // A stored NONE is only logged by ShowSubpage and returns false; an
                            // empty stored list also returns false.
                            if (returnType != BasicsSubpageTypes.NONE)
                            {
                                return true;
                            }
                        }
					}else{
                        Debug.LogError(string.Format("Failed converting {0} to list of subpages names", PlayerPrefs.GetString(SUBPAGE_PLAYER_PREFS)));
                    }
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves a webview key, for example "1to10" to NUMBERS_1_10, then goes through the
		/// name-based overload so parse errors and exceptions are handled there; an unknown key
		/// returns false without logging.
		/// </summary>
		public bool ShowSubpageFromWebview(string state)
		{
			BasicsSubpageTypes basicSubpageType;
			if (WEBVIEW_TO_UNITY_ARGUMENT_MAP.TryGetValue(state, out basicSubpageType)) {
				return ShowSubpage(basicSubpageType.ToString());
			}
			return false;
		}

		/// <summary>
		/// Parses case-insensitively, so "shapes" and "SHAPES" both open SHAPES, and Enum.Parse
		/// also accepts numeric strings. Returns true once the type overload returns, and false on
		/// empty input, an unknown name, or any exception while showing, including the no-content
		/// exception raised for MY_CARDS.
		/// </summary>
		public bool ShowSubpage(string subpageName)
		{
			if (string.IsNullOrEmpty(subpageName)) {
				return false;
			}

			try
			{
				BasicsSubpageTypes subpageType = (BasicsSubpageTypes) Enum.Parse(typeof(BasicsSubpageTypes), subpageName, true);
				ShowSubpage(subpageType);
			}
			catch(ArgumentException argsException)
			{
				Debug.LogError("Invalid conversion from string to enum BasicSubpageManagerMVC.BasicsSubpageTypes. exception =" + argsException);
				return false;
			}
			catch(Exception e)
			{
				Debug.LogError(e.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sets the JSON and bundle names and sends the webview cookie path for the type, then
		/// pushes the type and starts loading. p_fromBackButton is true when restoring or popping
		/// the stack, and it skips registering the back handler again.
		/// </summary>
		public void ShowSubpage(BasicsSubpageTypes p_type, bool p_fromBackButton = false)
	    {
			// Every named case except NONE sets both names, so no page inherits the previous
			// page's names. MY_CARDS sets both to null and is rejected below after its cookie is
			// sent, and NONE logs and returns before any state changes.
			switch (p_type) {
			case BasicsSubpageTypes.ALPHABET:
				// Only ALPHABET first asks for the shell panel to be shown when the shell is not
				// active.
				PatchForSubPageQ ();
				m_jsonName = "alphabet_payload";
				m_bundleName = "alphabet_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_alphabet"));
				break;

			case BasicsSubpageTypes.WORD_FAMILIES:
				m_jsonName = "wordfamilies_payload";
				m_bundleName = "wordfamilies_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_wordfamily"));
				break;

			case BasicsSubpageTypes.SIGHT_WORDS:
				m_jsonName = "sightwords_payload_2ndgrade";
				m_bundleName = "sightwords_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_sightwords"));
				break;

			case BasicsSubpageTypes.SIGHT_WORDS_BEGINNER:
				m_jsonName = "sightwords_beginner_payload";
				m_bundleName = "sightwords_beginner_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_sightwords_beginner"));
				break;

			case BasicsSubpageTypes.SIGHT_WORDS_INTERMEDIATE:
				m_jsonName = "sightwords_intermediate_payload";
				m_bundleName = "sightwords_intermediate_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_sightwords_intermediate"));
				break;

			case BasicsSubpageTypes.SIGHT_WORDS_ADVANCED:
				m_jsonName = "sightwords_advanced_payload";
				m_bundleName = "sightwords_advanced_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_sightwords_advanced"));
				break;

			case BasicsSubpageTypes.SIGHT_WORDS_2ND_GRADE:
				m_jsonName = "sightwords_secondgrade_payload";
				m_bundleName = "sightwords_secondgrade_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_sightwords_secondgrade"));
				break;

			case BasicsSubpageTypes.BOOKS:
				m_jsonName = "books_payload";
				m_bundleName = "books_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_books"));
				break;

			case BasicsSubpageTypes.NUMBERS_1_10:
				m_jsonName = "num1to10_payload";
				m_bundleName = "numbers_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_1to10"));
				break;

			case BasicsSubpageTypes.NUMBERS_11_20:
				m_jsonName = "num11to20_payload";
				m_bundleName = "numbers_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_11to20"));
				break;

			case BasicsSubpageTypes.NUMBERS_21_100:
				m_jsonName = "num21to100_payload";
				m_bundleName = "numbers_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_21to100"));
				break;

			case BasicsSubpageTypes.SHAPES:
				m_jsonName = "shapes_payload";
				m_bundleName = "shapes_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_shapes"));
				break;

			case BasicsSubpageTypes.ANIMATIONS:
				m_jsonName = "animations_payload";
				m_bundleName = "animations_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_videos"));
				break;

			case BasicsSubpageTypes.MY_CARDS:
				m_jsonName = null;
				m_bundleName = null;
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_englishsounds"));
				break;

			case BasicsSubpageTypes.GAMES:
				m_jsonName = "games_payload";
				m_bundleName = "games_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_games"));
				break;

			case BasicsSubpageTypes.TOPICS:
				m_jsonName = "topics_payload";
				m_bundleName = "topics_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_topics"));
				break;

			case BasicsSubpageTypes.ENGLISH_SOUNDS:
				m_jsonName = "englishsounds_payload";
				m_bundleName = "english_sounds_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_englishsounds"));
				break;

			case BasicsSubpageTypes.COLORS:
				m_jsonName = "colors_payload";
				m_bundleName = "color_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_colors"));
				break;

			case BasicsSubpageTypes.NUMBERS:
				m_jsonName = "numbers_payload";
				m_bundleName = "numbers_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_numbers"));
				break;

			case BasicsSubpageTypes.FAMILY:
				m_jsonName = "family_payload";
				m_bundleName = "family_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/menu_family"));
				break;

			case BasicsSubpageTypes.MUSIC:
				m_jsonName = "music_payload";
				m_bundleName = "music_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/music"));
				break;

			case BasicsSubpageTypes.SPORTS:
				m_jsonName = "sports_payload";
				m_bundleName = "sports_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/sports"));
				break;

			case BasicsSubpageTypes.ACTIVIDADES_EN_ESPANOL:
				m_jsonName = "actividades_en_espanol_payload";
				m_bundleName = "actividadesenespanol_subpage_basics";
				Transmitter.instance.Send<SetWebviewCookieSC>(new SetWebviewCookieSC("/html5/abc/basics/actividades_en_espanol"));
				break;

			case BasicsSubpageTypes.NONE:
				Debug.LogError ("This SubpageType does not exist");
				return;
			}

			// Copies m_jsonName into m_payloadName, which LoadPayload later uses as the asset key.
			GetPayload (TranslationManager.instance.currentLanguage);

			// Among the named types only MY_CARDS reaches this throw, since every other case sets
			// both names.
			if (string.IsNullOrEmpty (m_bundleName) && string.IsNullOrEmpty (m_jsonName)) {
				throw new System.Exception ("No subpage content found");
			}

			// A new page, as opposed to a back step, registers OnBackButtonClicked with the shell,
			// unless the scene was opened with a "subpage" navigation parameter.
			if (!p_fromBackButton) {
				var urlParameters = SceneLoader.instance.navigateParameters;

				bool navigateParametersIsSet = false;
				if (urlParameters != null && urlParameters.ContainsKey ("subpage")) {
					navigateParametersIsSet = true;
				}

				if (!navigateParametersIsSet) {
					BasicSubpageManagerSC basicSubpageManagerSC = new BasicSubpageManagerSC(m_instance.OnBackButtonClicked);
					CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send<BasicSubpageManagerSC>(basicSubpageManagerSC);
				}
			}

			// A type already in the stack is not moved: with [ALPHABET, SHAPES], showing ALPHABET
			// leaves SHAPES on top, so the next back press removes SHAPES.
			if (!m_pagesList.Contains (p_type)) {
				m_pagesList.Add (p_type);
			} 

			// Unity's equality reports a destroyed component as null. When called on a destroyed
			// manager no coroutine can start, so the owning scene is requested again with the type
			// as its "subpage" parameter and m_doNotStack set.
			if (this!= null) {
				// StartCoroutine runs the coroutine up to its first yield immediately, so the
				// asset request is sent before m_currentPageType changes.
				StartCoroutine (CreateSubpageCoroutine (m_bundleName, m_payloadName));
				m_currentPageType = p_type;
			} else {
				string subpage = p_type.ToString ();
				Debug.Log ("mbf sceneName = " + sceneName + " subpage = " + subpage + " " + Time.time);
				Dictionary<string, string> dict = new Dictionary<string, string> ();
				dict.Add ("subpage", subpage);
				NavigationEventRequestedSC navEvent = new NavigationEventRequestedSC (sceneName, dict);
				navEvent.m_doNotStack = true;
				Transmitter.instance.Send<NavigationEventRequestedSC> (navEvent);
			}
	    }

		/// <summary>
		/// Builds the server asset name from PAYLOAD_KEY and the language string and requests it.
		/// Success goes to OnPayloadListLoaded, and failure is only logged.
		/// </summary>
		private void GetBasicsPayload(LanguageType language)
		{
			string languageStr = string.Empty;

			if (language == LanguageType.DEFAULT_LANGUAGE) {
				languageStr = MarketAndLanguage.GetDefaultLanguageString ();
			} else {
				languageStr = MarketAndLanguage.GetLocalizationLanguageString ();
			}

			m_requestedLanguage = language;
			string serverPayloadName = PAYLOAD_KEY + languageStr;
			WebservicesAssets.Get<CYDAVIKWebServicesResponse<BasicsPayload>> (  serverPayloadName,
				OnPayloadListLoaded, 
				OnGetAssetsFailed );
		}

		/// <summary>
		/// Sends the asset request, then waits frame by frame for the new payload and logs its page
		/// view using the first analyticsPageView entry. If no such payload arrives, it keeps
		/// waiting until OnDestroy stops all coroutines; bundleName is only logged and
		/// p_payloadName is not read.
		/// </summary>
		private IEnumerator CreateSubpageCoroutine(string bundleName, string p_payloadName)
        {
            Debug.Log("CreateSubpageCoroutine, bundleName = " + bundleName);
			GetBasicsPayload (LanguageType.LOCALIZED_LANGUAGE);
			// The reference check against m_oldPayload stops a payload already logged for an
			// earlier page from being logged again before the new one arrives.
			while( m_payload == null || 
				   m_payload.analyticsPageView == null || 
				   m_payload.analyticsPageView.Count == 0 ||
				   m_payload == m_oldPayload
			) {
				yield return null;
			}

			string url = m_payload.analyticsPageView[0].url;
			string area = m_payload.analyticsPageView[0].area;
			string page_detail = m_payload.analyticsPageView[0].page_detail;
			string pgIDMidfix = GetContentGradeLevelIfValid ();   //giving the grade level as the additional midfix

			CYDAVIK.Analytics.V1.ViewAnalyticsEvent dict = new CYDAVIK.Analytics.V1.ViewAnalyticsEvent (url, area, page_detail, false, pgIDMidfix);
			CYDAVIK.Analytics.V1.AnalyticsReceiver.instance.LogEvent (dict);

			// Remembered so the next run waits for a different payload object.
			m_oldPayload = m_payload;
		}

		void OnGetAssetsFailed()
		{
			Debug.LogError ("Failed to get assets for BasicSubpageManagerMVC");
		}

		private void OnPayloadListLoaded( CYDAVIKWebServicesResponse<BasicsPayload> payload )
		{
			// A response with no asset info for the learner's language retries once with the
			// default language string; if that also has none, the payload is loaded without asset
			// info and falls back to the bundled resource.
			if (payload.m_payload.m_assetInfo == null && m_requestedLanguage == LanguageType.LOCALIZED_LANGUAGE) {
				GetBasicsPayload (LanguageType.DEFAULT_LANGUAGE);
			} else {
				// Passes m_payloadName as it stands when the response arrives, which is the name
				// from the most recent ShowSubpage call.
				StartCoroutine (LoadPayload (payload, m_payloadName));
			}
		}

		/// <summary>
		/// Picks the asset map for the payload name, then gets the JSON from the CDN when the map
		/// has an entry for the name, or otherwise from a Resources text asset named by m_jsonName.
		/// The result is deserialized and handed to OnPayloadLoaded.
		/// </summary>
		private IEnumerator LoadPayload ( CYDAVIKWebServicesResponse<BasicsPayload> p_payload, string p_payloadName )
		{

			Dictionary< string, string > currentBasicsPayload = null;

			// There are three cases. No asset info gives an empty map, so the download is skipped;
			// a map keyed by the payload name is used directly; otherwise the first entry's map is
			// used, in dictionary order.
			if ( p_payload.m_payload.m_assetInfo == null || p_payload.m_payload.m_assetInfo.Count == 0 ) {
				currentBasicsPayload = new Dictionary<string, string> ();
				Debug.LogErrorFormat ( "Unable to load payload {0}. No asset info exists", p_payloadName );
			} else if ( p_payload.m_payload.m_assetInfo.ContainsKey (p_payloadName) ) {
				currentBasicsPayload = p_payload.m_payload.m_assetInfo [p_payloadName];
			} else {
				Debug.LogWarningFormat ( "Unable to load payload {0}. Defaulting to first item in payload", p_payloadName );

				currentBasicsPayload = p_payload.m_payload.m_assetInfo.First().Value;
			}


			string response = string.Empty;
			// The same name is looked up again inside the chosen map, and its relative path is
			// appended to the "cdn_content_root_url" domain; WWW yields until the download
			// finishes.
			if (currentBasicsPayload.ContainsKey (p_payloadName))
            {

				string payloadPath = WebServicesWrapper.instance.GetDomainWithKey( "cdn_content_root_url" ) + currentBasicsPayload [p_payloadName];

				WWW payloadLoader = new WWW (payloadPath);

				yield return payloadLoader;

				response = payloadLoader.text;
			}
				
			Debug.Log ("Loaded subpage json file with key '" + p_payloadName + "' and got text:\n" + response);

            // An empty or skipped download falls back to the bundled text asset; if that is
            // missing too, the response stays empty.
            if (string.IsNullOrEmpty(response))
            {
                TextAsset localAsset = Resources.Load<TextAsset>(m_jsonName);
                if(localAsset != null && !string.IsNullOrEmpty(localAsset.text))
                {
                    response = localAsset.text;
                }
            }

            BasicsSubpageInfoPayload payload = JsonConvert.DeserializeObject<BasicsSubpageInfoPayload>(response);
			OnPayloadLoaded (payload);
		}

		/// <summary>
		/// Storing m_payload releases the wait in CreateSubpageCoroutine. The prefab name is the
		/// subpage name plus a fixed suffix, so "shapes" becomes
		/// "shapespage_monoMVC_prefab_basicssubpages"; outside the US market, a name containing
		/// "sightwords" first gets "_INT", giving
		/// "sightwords_INTpage_monoMVC_prefab_basicssubpages".
		/// </summary>
		private void OnPayloadLoaded(BasicsSubpageInfoPayload p_payload)
		{
			
			m_payload = p_payload;

			string prefabName = m_payload.subpageName;

			if ( MarketAndLanguage.GetMarketLocation() != MarketLocation.US && m_payload.subpageName.Contains("sightwords"))
			{
				prefabName += "_INT";
				Debug.Log("Loading the sightwords main landing page for international version");
			}

			prefabName += "page_monoMVC_prefab_basicssubpages";
			Debug.Log ("m_payload.subpageName = " + m_payload.subpageName + "\nSubpage PrefabName = " + prefabName );

			BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_NAME, OnPrefabLoaded, prefabName, null, false );
		}

		/// <summary>
		/// Hides the progress indicator on success or failure; on failure the previous page stays
		/// as it was.
		/// </summary>
		void OnPrefabLoaded(bool isSuccess, GameObject assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (isSuccess)
            {
				// The previous page is kept until the new one is initialized, then destroyed.
				GameObject oldSubPageInstance = null;

				if (m_subpageInstance != null) {
					oldSubPageInstance = m_subpageInstance;
					m_subpageInstance = null;
				}

                m_subpageInstance = assetLoaded;
                m_subpageInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
                m_subpageInstance.name = m_payload.subpageType;

				string titleString = string.Empty;
				// The first Text found in the prefab's children supplies the title; without one,
				// the title is empty.
				if (m_subpageInstance.GetComponentInChildren<UnityEngine.UI.Text>()) {
					titleString = m_subpageInstance.GetComponentInChildren<UnityEngine.UI.Text>().text;
				}

				CanvasGroup cg = m_subpageInstance.GetComponent<CanvasGroup>();

				if (cg == null) {
					cg = m_subpageInstance.AddComponent<CanvasGroup>();
				}

				// Alpha 0 hides the new page while it is initialized; the ShowSubpage coroutine
				// sets it to 1 after 0.25 seconds.
				cg.alpha = 0.0f;

				// The prefab must carry an ISubpage component, which receives the payload, its
				// content and the title, in that order.
				ISubpage subpageInterface = (ISubpage) m_subpageInstance.GetComponent(typeof(ISubpage));
				subpageInterface.Initialize (m_payload);
				subpageInterface.SetContent(m_payload.content);
				subpageInterface.SetTitleString (titleString);

				if ( oldSubPageInstance != null ) {
					Destroy ( oldSubPageInstance );
				}

				StartCoroutine (ShowSubpage ());
            }
        }

		/// <summary>
		/// Reveals whatever page m_subpageInstance holds after the delay, so a page that replaced
		/// it in the meantime is the one made visible; a CanvasGroup is added again if the page
		/// lacks one.
		/// </summary>
		private IEnumerator ShowSubpage()
		{
			yield return new WaitForSeconds(0.25f);

			CanvasGroup cg = m_subpageInstance.GetComponent<CanvasGroup>();

			if (cg == null) {
				cg = m_subpageInstance.AddComponent<CanvasGroup>();
			}

			cg.alpha = 1.0f;
		}

		void OnBackButtonClicked()
		{
			Debug.Log ("m_pagesList.Count = " + m_pagesList.Count, this);
			// An empty list (all pages already closed) logs as empty.
			Debug.Log ("mbf m_pagesList = " + (m_pagesList.Count > 0 ? m_pagesList [m_pagesList.Count - 1].ToString() : "empty") + " " + Time.time);
			string activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			// In the owning scene the top page is removed and the previous one shown; an empty
			// list closes all subpages. In another scene, the top page, if any, is reopened by
			// navigating back with m_doNotStack set.
			if(sceneName == activeSceneName)
			{
				// No page is open once all were closed.
				if (m_subpageInstance != null)
				{
					m_subpageInstance.GetComponent<SubpageTitleSound>().Pause();
				}
				
				if (m_pagesList.Count > 0) 
				{
					m_pagesList.RemoveAt (m_pagesList.Count - 1);
				}

	            if (m_pagesList.Count > 0) {
					BasicsSubpageTypes type = m_pagesList [m_pagesList.Count - 1];
					// With true, the page below is not pushed again, as it is already in the list,
					// and no second back handler is registered.
					ShowSubpage (type, true);
				} else {
					Destroy (m_subpageInstance);
					m_subpageInstance = null;
					m_currentPageType = BasicsSubpageTypes.NONE;
					CYDAVIK.BasicsLandingPage.MonoMVC.V1.BasicLandingPageManagerMVC.Instance.OnAllSubpagesClosed();
				}

				// Saved after every back step in this scene, so the stored stack reflects pops as
				// well as pushes.
				UpdatePlayerPrefs();
			}else if (m_pagesList.Count > 0){
				BasicsSubpageTypes type = m_pagesList [m_pagesList.Count - 1];
				string subpage = type.ToString ();
				Debug.Log ("mbf sceneName = " + sceneName + " subpage = " + subpage + " " + Time.time);
				Dictionary<string, string> dict = new Dictionary<string, string> ();
				dict.Add ("subpage", subpage);
				NavigationEventRequestedSC navEvent = new NavigationEventRequestedSC (sceneName, dict);
				navEvent.m_doNotStack = true;
				Transmitter.instance.Send<NavigationEventRequestedSC> (navEvent);
			}

		}

        /// <summary>
        /// Writes the stack as a JSON array of enum numbers and flushes PlayerPrefs, so [ALPHABET,
        /// SHAPES] becomes "[0,11]".
        /// </summary>
        private void UpdatePlayerPrefs()
        {
	        PlayerPrefs.SetString(SUBPAGE_PLAYER_PREFS, JsonConvert.SerializeObject(m_pagesList));
			PlayerPrefs.Save();
        }

        void OnPrefabFail(string p_error)
        {
            Debug.Log("BasicSubpageManagerMVC, p_error = " + p_error);
        }

		/// <summary>
		/// The language argument is not read; the payload name is the JSON name set in ShowSubpage.
		/// </summary>
		void GetPayload(CYDAVIK.Core.V1.Utils.Language lang)
	    {
			m_payloadName = m_jsonName;
		}

		/// <summary>
		/// Sends a ChangeShellPanelSC message to show the shell panel only when the shell is not
		/// already active.
		/// </summary>
		void PatchForSubPageQ()
		{
			if ( !CYDAVIK.DalneTia.Shell.Shell.instance.isActive ) {
				Transmitter.instance.Send<ChangeShellPanelSC> (new ChangeShellPanelSC (true));
			}
		}

        /// <summary>
        /// Returns the content grade level if valid, to be used as the pgIDMidfix optional parameter of the CYDAVIK.Analytics.V1.ViewAnalyticsEvent instance. [Curriculum]
        /// </summary>
        /// <returns></returns>
        public string GetContentGradeLevelIfValid() 
	    {
			// An unloaded payload or a missing subpage name gives no grade. Matching is
			// case-insensitive and checks beginner, intermediate, advanced, then second, so
			// "sightwords_secondgrade" gives "second" and "shapes" gives an empty string.
			if ( m_payload == null || string.IsNullOrEmpty(m_payload.subpageName)) {
				return string.Empty;
			}

	        string gradeLevel = string.Empty;

	        if (m_payload.subpageName.ToLower().Contains("beginner"))
		        gradeLevel = "prek";
			else if (m_payload.subpageName.ToLower().Contains("intermediate"))
		        gradeLevel = "kindergarten";
			else if (m_payload.subpageName.ToLower().Contains("advanced"))
		        gradeLevel = "first";
			else if (m_payload.subpageName.ToLower().Contains("second"))
		        gradeLevel = "second";

	        return gradeLevel;
	    }
	}
}
