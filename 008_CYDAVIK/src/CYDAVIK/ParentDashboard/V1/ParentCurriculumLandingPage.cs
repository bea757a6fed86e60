/*
 * Shows the parents' curriculum overview screen. A tap on Level1 to Level5 stores that level in
 * the static initialPage field, which the curriculum levels root page reads when it builds its
 * carousel. Start maps child object names to handlers, and SetupPointerEventHandler wires each
 * child whose name matches to its handler. OnEnable logs a view analytics event each time the page
 * is enabled. OnReceivedData keeps the asset map fetched under the ParentsHome key and then hides
 * the loading indicator.
 */
using UnityEngine;

using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using System;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentCurriculumLandingPage : BasePageWithParameters
	{
		/// <summary>
		/// Static so the value outlives this page: OnLevelPressed writes it, and
		/// ParentCurriculumLevelsRootPage reads it and clamps it to 1 to 5; the default of 1 opens
		/// the first level.
		/// </summary>
		public static int initialPage = 1;
		const string ASSETS_KEY = "ParentsHome";
		const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";

		ContentWindowResize m_contentResize;

		Dictionary<string,System.Action> m_childActions;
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


		protected override void Start()
		{

			// SetupPointerEventHandler dereferences this map, so it must be built before any call
			// to it; a child whose name is not a key here gets no tap handler.
			m_childActions = new Dictionary<string, System.Action>()
			{
				{ "BackButton", OnBackPressed },
				{ "Level1", OnLevel1Pressed },
				{ "Level2", OnLevel2Pressed },
				{ "Level3", OnLevel3Pressed },
				{ "Level4", OnLevel4Pressed },
				{ "Level5", OnLevel5Pressed },
			};

			LoadingIndicatorHandler.instance.ShowProgressIndicator( false );

			// The height is recalculated only when both the child at this path and its
			// ContentWindowResize exist; otherwise the step is skipped without logging.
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


		protected override void OnEnable()
		{
			ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(
				"native member" + "::" + "native parents" + "::" + "native curriculum overview" + "::" + "native curriculum overview main",
				"native member" + "::" + "native parents",
				"native member" + "::" + "native parents" + "::" + "native curriculum overview" + "::" + "native curriculum overview main",
				forceSend: false);

			AnalyticsReceiver.instance.LogEvent(viewEvent);
		}


		private void OnBackPressed()
		{
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}


		void OnLevel1Pressed()
		{
			this.OnLevelPressed(1);
		}

		void OnLevel2Pressed()
		{
			this.OnLevelPressed(2);
		}

		void OnLevel3Pressed()
		{
			this.OnLevelPressed(3);
		}

		void OnLevel4Pressed()
		{
			this.OnLevelPressed(4);
		}

		void OnLevel5Pressed()
		{
			this.OnLevelPressed(5);
		}

		void OnLevelPressed(int level)
		{
			initialPage = level;
		}

		protected override void SetupPointerEventHandler( GameObject child, PointerEventHandler pointerEventHandler )
		{
			System.Action childAction;
			if( m_childActions.TryGetValue( child.name, out childAction ) )
			{
				pointerEventHandler.OnTapAction += childAction;
			}
		}


		void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator( false );


			if(m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets. No audio will play");

				return;
			}
		}
	}
}
