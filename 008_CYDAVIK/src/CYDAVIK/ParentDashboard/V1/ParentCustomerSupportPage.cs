/*
 * Controls the customer support page. Taps on its back, language toggle, contact and FAQ children
 * send navigation messages, toggle the dashboard language or open the contact popup. Awake logs a
 * view analytics event and subscribes HandleSC to LoadPageSC, so the view is logged again each
 * time navigation returns to this page. Wiring a child's tap also hides the loading indicator that
 * the loader showed under the support page name.
 */
using UnityEngine;

using System.Collections.Generic;
using Core.Localization.LinguaFranca.Runtime;

using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentCustomerSupportPage : GroupedPage
	{
		const string ASSETS_KEY = "ParentsHome";
		const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content";

		ContentWindowResize m_contentResize;

		Dictionary<string, System.Action> m_childActions;
		Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			if (data.m_payload != null)
			{
				var m_payload = data.m_payload;
				m_audioAssets = m_payload.m_assets[ASSETS_KEY];
			}
			else
			{
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}


			PreloadAudioButtons();
		}


		protected override void Awake()
		{
			ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(
				"native member" + "::" + "native parents" + "::" + "native customer support" + "::" + "native customer support main",
				"native member" + "::" + "native parents",
				"native member" + "::" + "native parents" + "::" + "native customer support" + "::" + "native customer support main",
				forceSend: false);
			
			AnalyticsReceiver.instance.LogEvent(viewEvent);

			// Paired with RemoveListener in OnDestroy, so the subscription lasts exactly as long
			// as this component.
			Transmitter.instance.AddListener<LoadPageSC>(this.HandleSC);

			base.Awake();
		}

		protected override void OnDestroy()
		{
			Transmitter.instance.RemoveListener<LoadPageSC>(this.HandleSC);

			base.OnDestroy();
		}


		protected override void Start()
		{
			// Built in Start, while the subscription is set up in Awake; SetupPointerEventHandler
			// dereferences this map, so it must exist before that runs.
			m_childActions = new Dictionary<string, System.Action>()
			{
				{ "BackButton", OnBackButtonClicked },
				{ "LanguageToggle", ToggleLanguage },
				{ "ContactUsButton", OnContactUsClicked },
				{ "FAQ", OnFAQsClicked },
			};

			var gridPanel = transform.Find( CONTENT_RESIZE_PATH );
			if( gridPanel != null )
			{
				m_contentResize = gridPanel.GetComponent<ContentWindowResize>();
				if( m_contentResize != null )
				{
					m_contentResize.CalculateHeight();
				}
			}

			base.Start();
		}

		void OnFAQsClicked()
		{
			Transmitter.instance.Send( new NavigationEventRequestedSC( "ParentFAQs" ) );
		}

		void OnContactUsClicked()
		{
			ParentWebviewPopupLoader.instance.Load( ParentWebviewPopupLoader.ParentWebviewPopups.CONTACT_US, true, string.Empty );
		}

		void OnBackButtonClicked()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		void ToggleLanguage()
		{
			TranslationManager.instance.ToggleLanguage_parent_dashboard();
		}


		protected override void SetupPointerEventHandler( GameObject child, PointerEventHandler pointerEventHandler )
		{
			System.Action childAction;
			if( m_childActions.TryGetValue( child.name, out childAction ) )
			{
				pointerEventHandler.OnTapAction += childAction;
			}


			// Runs for every child, matched or not, and hides the indicator that the loader showed
			// under the same key, before its 10 second timeout.
			LoadingIndicatorHandler.instance.ShowProgressIndicator( false, ParentCustomerSupportLoader.CUSTOMER_SUPPORT_PAGE_NAME );
		}


		void PreloadAudioButtons()
		{
			// Unlike the other pages, this one does not hide the indicator here; that happens in
			// SetupPointerEventHandler.
			if(m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");

				return;
			}
		}


		public void HandleSC(LoadPageSC command)
		{
			// Other page names pass through, so only returns to the support page are logged.
			if(command.m_page == ParentCustomerSupportLoader.CUSTOMER_SUPPORT_PAGE_NAME)
			{
				ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(
					"native member" + "::" + "native parents" + "::" + "native customer support" + "::" + "native customer support main",
					"native member" + "::" + "native parents",
					"native member" + "::" + "native parents" + "::" + "native customer support" + "::" + "native customer support main",
					forceSend: false);

				AnalyticsReceiver.instance.LogEvent(viewEvent);
			}
		}
	}
}
