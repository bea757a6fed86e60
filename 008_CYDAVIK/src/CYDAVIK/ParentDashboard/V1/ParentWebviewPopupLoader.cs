/*
 * Opens parent-dashboard web pages in a webview popup and plays parent videos in a separate video
 * popup. Load turns a ParentWebviewPopups value into a relative page path, mostly picked per
 * market through MarketAndLanguage. It appends optional arguments and the dashboard language, then
 * passes the prefab path, the URL and an optional redirect cookie value to the base loader. Load
 * also records an analytics label that OnBackButtonClicked later puts into its click event. While
 * enabled, the component listens for ShowVideoParentDashboardSC: HandleSC stores the video path
 * and requests the player prefab, and the instantiation callback sets up the player and broadcasts
 * HideWebViewSC.
 */
using System;
using System.Collections.Generic;

using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;

using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentWebviewPopupLoader : WebviewPopupLoader
	{
		public enum ParentWebviewPopups
		{
			PROGRESS_TRACKER,
			TUTOR_IQ,
			CONTACT_US,
			TERMS_AND_CONDITIONS,
			PRIVACY_POLICY,
			CANCELLATION_POLICY,
			EXTEND,
			UPGRADE,
			REINSTATE_PAUSED,
			REINSTATE_MONTHLY,
			REINSTATE_ANNUALLY,
			REACTIVATE,
			ASSESSMENTS_PURCHASE_URL,
			ADD_CHILD,
			PAYPAL
		}

		/// <summary>
		/// Asset name that HandleSC passes to BundleStorage to instantiate the video player popup.
		/// </summary>
		private const string VIDEO_POPUP_PREFAB_NAME_PREFIX = "VideoPlayer_HowToVideos";

		/// <summary>
		/// Load picks one of these two prefab paths from its p_horizontalPrefab flag, which
		/// defaults to the horizontal one.
		/// </summary>
		private    readonly string HORIZONTAL_PREFAB = "Webview/WebviewTemplate_horizontal";
		private    readonly string VERTICAL_PREFAB = "Webview/WebviewTemplate_vertical";

		/// <summary>
		/// Load appends this to every URL it builds, after any page arguments, followed by the
		/// language code from LanguageAppendToURL.
		/// </summary>
		private    readonly string LANGUAGE_PARAM = "?no_frame=0&parent_lang=";
		private    readonly string PROGRESS_TRACKER_URL = "/html5#parents/progress_tracking_noframe?no_frame=1";
		private    readonly string TUTOR_IQ_URL = "/download-tutor-app";

		/// <summary>
		/// Load indexes these per-market tables with MarketAndLanguage.GetMarketInfo(), and every
		/// table it reads has entries for CN, US, TW and JP. A market missing from a table makes
		/// the indexer throw KeyNotFoundException; there is no fallback path.
		/// </summary>
		private readonly Dictionary<MarketInfo, string> TERMS_AND_CONDITIONS_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/html5/tandc_cn.php" },
			{ MarketInfo.US, "/html5/tandc?no_frame=1"        },
			{ MarketInfo.TW, "/html5/tandc?no_frame=1"        },
			{ MarketInfo.JP, "/html5/tandc?no_frame=1"        },
		};

		private readonly Dictionary<MarketInfo, string> PRIVACY_POLICY_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/html5/privacy_cn.php" },
			{ MarketInfo.US, "/html5/privacy?no_frame=1"        },
			{ MarketInfo.TW, "/html5/privacy?no_frame=1"        },
			{ MarketInfo.JP, "/html5/privacy?no_frame=1"        },
		};

		private readonly Dictionary<MarketInfo, string> CANCELLATION_POLICY_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/html5/cancel_start_cn" },
			{ MarketInfo.US, "/html5/cancel-start?no_frame=1"        },
			{ MarketInfo.TW, "/html5/cancel-start?no_frame=1"        },
			{ MarketInfo.JP, "/html5/cancel-start?no_frame=1"        },
		};

		private readonly Dictionary<MarketInfo, string> CONTACT_US_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/html5/customer_support_zhs" },
			{ MarketInfo.US, "/html5/customer_support?no_frame=1"        },
			{ MarketInfo.TW, "/html5/customer_support?no_frame=1"        },
			{ MarketInfo.JP, "/html5/customer_support?no_frame=1"        },
		};

		private readonly Dictionary<MarketInfo, string> EXTEND_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/html5/parents/myaccount_cn_parents/my_account.php" },
			{ MarketInfo.US, "/html5/parents/myaccount_cn_parents/my_account.php" },
			{ MarketInfo.TW, "/html5/parents/myaccount_cn_parents/my_account.php" },
			{ MarketInfo.JP, "/html5/parents/myaccount_cn_parents/my_account.php" },
		};

		private readonly Dictionary<MarketInfo, string> REINSTATE_PAUSED_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/subscription_cn" },
			{ MarketInfo.US, "/html5/abc/popup?no_frame=1&popup=1&args=unqueue_pause_queue.php?no_frame=1"        },
			{ MarketInfo.TW, "/html5/abc/popup?no_frame=1&popup=1&args=unqueue_pause_queue.php?no_frame=1"        },
			{ MarketInfo.JP, "/html5/abc/popup?no_frame=1&popup=1&args=unqueue_pause_queue.php?no_frame=1"        },
		};

		/// <summary>
		/// Passed as the redirect argument for the three reinstate pages; every other page passes
		/// null.
		/// </summary>
		private readonly string REINSTATE_ACCOUNT_REDIRECT_COOKIE_VALUE = "1";

		private readonly Dictionary<MarketInfo, string> REINSTATE_MONTHLY_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/subscription_cn" },
			{ MarketInfo.US, "/html5/abc/popup?args=reinstate_monthly.php&no_frame=1"        },
			{ MarketInfo.TW, "/html5/abc/popup?args=reinstate_monthly.php&no_frame=1"        },
			{ MarketInfo.JP, "/html5/abc/popup?args=reinstate_monthly.php&no_frame=1"        },
		};

		private readonly Dictionary<MarketInfo, string> REINSTATE_ANNUALLY_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/subscription_cn" },
			{ MarketInfo.US, "/html5/abc/popup?args=reinstate_annually.php&no_frame=1"        },
			{ MarketInfo.TW, "/html5/abc/popup?args=reinstate_annually.php&no_frame=1"        },
			{ MarketInfo.JP, "/html5/abc/popup?args=reinstate_annually.php&no_frame=1"        },
		};

		private readonly Dictionary<MarketInfo, string> UPGRADE_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.CN, "/html5/parents/myaccount_cn_parents/upgrade.php" },
			{ MarketInfo.US, "/html5/abc/popup?no_frame=1&popup=1&args=upgrade.php?no_frame=1"        },
			{ MarketInfo.TW, "/html5/abc/popup?no_frame=1&popup=1&args=upgrade.php?no_frame=1"        },
			{ MarketInfo.JP, "/html5/abc/popup?no_frame=1&popup=1&args=upgrade.php?no_frame=1"        },
		};

		// **ALL**
		private readonly string ASSESSMENTS_PURCHASE_URL     = "/html5/popups/assessment_purchase?no_frame=1";
		/// <summary>
		/// ADD_CHILD_URL percent-encodes the ? and &amp; inside its nested args value as %3F and
		/// %26, whereas the other popup paths embed a raw ? after args=.
		/// </summary>
		private readonly string ADD_CHILD_URL                = "/html5/abc/popup?no_frame=1&popup=1&args=settings_create_child.php%3Fno_frame=1%26popup=1";
		private readonly string REACTIVATE_URL               = "/html5/abc/popup?no_frame=1&popup=1&args=reactivate_acnts.php?no_frame=1";
		private readonly string PAYPAL_URL                   = "/html5/paypal/";

		private readonly Dictionary<MarketInfo, string> CURRICULUM_OVERVIEW_URL_DICT = new Dictionary<MarketInfo, string>
		{
			{ MarketInfo.US, "/html5/parents/curriculum_overview?no_frame=1"        },
			{ MarketInfo.TW, "/html5/parents/curriculum_overview?no_frame=1"        },
			{ MarketInfo.JP, "/html5/parents/curriculum_parents?no_frame=1"         },
		};

		/// <summary>
		/// Set by Awake and never cleared here, so instance is null until the first Awake and
		/// afterwards refers to the most recently awakened loader.
		/// </summary>
		private static ParentWebviewPopupLoader m_instance = null;

		public static ParentWebviewPopupLoader instance
		{
			get
			{
				return m_instance;
			}
		}

		/// <summary>
		/// Each Load case writes this label and OnBackButtonClicked reads it. It is null until the
		/// first Load, and the default case keeps the previous label.
		/// </summary>
		private string m_currentPageBackAnalyticsComponent;
		
		/// <summary>
		/// These fields hold the video data between HandleSC and the asynchronous instantiation
		/// callback, which reads them instead of taking them as arguments. A second command that
		/// arrives before the callback runs overwrites them.
		/// </summary>
		private string m_videoURL;
		private string m_videoTitle;

		protected override void Awake()
		{
			base.Awake();

			// Runs after base.Awake, so code that reaches the loader through instance finds it
			// only after the base setup has run.
			m_instance = this;
		}

		protected void OnEnable()
		{
			// Paired with the removal in OnDisable so that a disabled loader stops opening video
			// popups.
			Transmitter.instance.AddListener<ShowVideoParentDashboardSC>(HandleSC);
		}

		protected void OnDisable()
		{
			Transmitter.instance.RemoveListener<ShowVideoParentDashboardSC>(HandleSC);
		}

		public void HandleSC(ShowVideoParentDashboardSC command) 
		{ 
			string prefabName = VIDEO_POPUP_PREFAB_NAME_PREFIX;
			m_videoURL = command.m_showVideoActivity.videoPath;
			// Only the path comes from the command; the title is the same fixed text for every
			// video.
			m_videoTitle = "Parent Dashboard Video Player";
			
			// Instantiation finishes in OnInstantiatedVideoPlayerPopup, which uses the fields set
			// just above.
			BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnInstantiatedVideoPlayerPopup, null, this);
		}
			
		void OnInstantiatedVideoPlayerPopup(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
		{
			ParentVideoPlayerPopup videoPlayerPopup = obj.AddComponent<ParentVideoPlayerPopup>();
			if(videoPlayerPopup != null)
			{
				// Init is called before LoadVideo on the freshly added component.
				videoPlayerPopup.Init();
				videoPlayerPopup.LoadVideo(m_videoURL, m_videoTitle);
				
				// In a Unity UI hierarchy the last sibling draws above its siblings, so the player
				// appears on top.
				videoPlayerPopup.transform.SetAsLastSibling();

				videoPlayerPopup.m_shouldShowWebview = true;
				// Broadcast only after the player is set up and flagged, and only when
				// AddComponent returned a component.
				Transmitter.instance.Send(new HideWebViewSC());
			}
		}

		private string LanguageAppendToURL()
		{
			// Converts the parent-dashboard language with LanguageConverter.ToCydavikCode and
			// prefixes it with LANGUAGE_PARAM. For example, a code xx yields
			// ?no_frame=0&parent_lang=xx.
			string code = LanguageConverter.ToCydavikCode(global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage_parent_dashboard);
			return LANGUAGE_PARAM + code;
		}
		
		/// <summary>
		/// arguments is used only for REINSTATE_ANNUALLY, REINSTATE_MONTHLY and PAYPAL and is
		/// ignored for every other page. Example: Load(TUTOR_IQ) uses the horizontal prefab and
		/// passes /download-tutor-app?no_frame=0&amp;parent_lang= plus the language code, with a
		/// null redirect.
		/// </summary>
		public void Load(ParentWebviewPopups p_webviewPopup, bool p_horizontalPrefab = true, string arguments = "")
		{
			string prefabPath = p_horizontalPrefab ? HORIZONTAL_PREFAB : VERTICAL_PREFAB;
			string url        = String.Empty;
			string redirect   = null;

			// Every enum member has its own case, so default is reached only by values cast from
			// outside the enum.
			switch (p_webviewPopup)
			{
				case ParentWebviewPopups.PROGRESS_TRACKER:
					url = PROGRESS_TRACKER_URL;
					m_currentPageBackAnalyticsComponent = "progess tracker";
					break;

				case ParentWebviewPopups.TUTOR_IQ:
					url = TUTOR_IQ_URL;
					m_currentPageBackAnalyticsComponent = "tutor IQ";
					break;

				case ParentWebviewPopups.EXTEND:
					// Plain indexer lookup, so a market without an entry throws here.
					url = EXTEND_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					m_currentPageBackAnalyticsComponent = "myaccount_cn_parents";
					break;

				case ParentWebviewPopups.UPGRADE:
					url = UPGRADE_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					m_currentPageBackAnalyticsComponent = "upgrade";
					break;

				case ParentWebviewPopups.REINSTATE_PAUSED:
					url      = REINSTATE_PAUSED_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					redirect = REINSTATE_ACCOUNT_REDIRECT_COOKIE_VALUE;
					m_currentPageBackAnalyticsComponent = "reinstate paused";
					break;

				case ParentWebviewPopups.REINSTATE_ANNUALLY:
					// arguments is joined directly onto the table path ahead of the language
					// suffix, so it has to be URL-ready text already.
					url      = REINSTATE_ANNUALLY_URL_DICT[MarketAndLanguage.GetMarketInfo()] + arguments;
					redirect = REINSTATE_ACCOUNT_REDIRECT_COOKIE_VALUE;
					m_currentPageBackAnalyticsComponent = "reinstate yearly";
					break;

				case ParentWebviewPopups.REINSTATE_MONTHLY:
					url      = REINSTATE_MONTHLY_URL_DICT[MarketAndLanguage.GetMarketInfo()] + arguments;
					redirect = REINSTATE_ACCOUNT_REDIRECT_COOKIE_VALUE;
					m_currentPageBackAnalyticsComponent = "reinstate monthly";
					break;

				case ParentWebviewPopups.CONTACT_US:
					url = CONTACT_US_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					m_currentPageBackAnalyticsComponent = "contact us";
					break;

				case ParentWebviewPopups.TERMS_AND_CONDITIONS:
					url = TERMS_AND_CONDITIONS_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					m_currentPageBackAnalyticsComponent = "terms and conditions";
					break;

				case ParentWebviewPopups.PRIVACY_POLICY:
					url = PRIVACY_POLICY_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					m_currentPageBackAnalyticsComponent = "privacy policy";
					break;

				case ParentWebviewPopups.CANCELLATION_POLICY:
					url = CANCELLATION_POLICY_URL_DICT[MarketAndLanguage.GetMarketInfo()];
					m_currentPageBackAnalyticsComponent = "cancellation policy";
					break;

				case ParentWebviewPopups.ASSESSMENTS_PURCHASE_URL:
					url = ASSESSMENTS_PURCHASE_URL;
					m_currentPageBackAnalyticsComponent = "assessments purchase";
					break;

				case ParentWebviewPopups.ADD_CHILD:
					url = ADD_CHILD_URL;
					m_currentPageBackAnalyticsComponent = "add child";
					break;

				case ParentWebviewPopups.REACTIVATE:
					url = REACTIVATE_URL;
					m_currentPageBackAnalyticsComponent = "reactivate";
					break;

				case ParentWebviewPopups.PAYPAL:
					// As with the reinstate pages, arguments goes straight after the base path,
					// before the language suffix.
					url = PAYPAL_URL + arguments;
					m_currentPageBackAnalyticsComponent = "paypal";
					break;

				default:
					// The base Load is still called afterwards, with an empty prefab path and a
					// URL made only of the language suffix.
					prefabPath = String.Empty;
					break;
				}

			// The language suffix goes onto every URL, and redirect is non-null only for the three
			// reinstate cases.
			Load(prefabPath, url + LanguageAppendToURL(), redirect);
		}

		protected override void OnBackButtonClicked()
		{
			// Example: after Load(CONTACT_US) the logged text is native parents:native breadcrumb
			// interaction:native contact us:native back. Before any Load, the null label
			// concatenates as empty text.
			string param = "native parents:native breadcrumb interaction:native " + m_currentPageBackAnalyticsComponent + ":native back";
			AnalyticsReceiver.instance.LogClickEvent(param, null);
			
			// The click is logged before the base back handling runs.
			base.OnBackButtonClicked();
		}
	}
}
