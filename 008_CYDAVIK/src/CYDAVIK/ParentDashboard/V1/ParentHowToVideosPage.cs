/*
 * Backs the parent dashboard's how-to videos list page. It wires back, home and language-toggle
 * taps by child name, and logs a page-view event whenever a LoadPageSC request names the
 * "ParentHowToVideos" scene. When the asset list arrives, it keeps the "ParentsHome" entries and
 * hides the loading indicator.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using global::Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentHowToVideosPage : GroupedPage
	{
		private const string ASSETS_KEY = "ParentsHome";
        private Dictionary<string, Action> m_childActions;
        private Dictionary<string,string> m_audioAssets = new Dictionary<string, string>();

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            GetAssetsPayload payload = data.m_payload;
            if (payload != null)
            {
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        protected override void Awake()
		{		    
            base.Awake();
		    // Registered in Awake and removed in OnDestroy, so page-load requests are seen for as
		    // long as the object exists, whether or not it is showing.
		    Transmitter.instance.AddListener<LoadPageSC>(HandleSC);
		}

		protected override void OnDestroy()
		{
		    Transmitter.instance.RemoveListener<LoadPageSC>(HandleSC);
           

            base.OnDestroy();
        }

        protected override void Start()
		{
		    // Maps child object names to tap handlers; SetupPointerEventHandler looks children up
		    // here by name.
		    m_childActions = new Dictionary<string, Action>()
		    {
		        {"BackButton", OnBackButtonClicked},
                {"LanguageToggle",ToggleLanguage},
                {"HomeButton",OnHomeButtonClicked}
            };

		    base.Start();
            

        }

        private void OnBackButtonClicked()
        {
            // Sends the same native back command that the video player page listens for.
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }
        private void OnHomeButtonClicked()
        {
          
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashHome"));
        }

        private void ToggleLanguage()
        {
            TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        /// <summary>
        /// Boilerplate code
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			Action action;
			if (m_childActions.TryGetValue(child.name, out action))
			{
				pointerEventHandler.OnTapAction += action;
			}
		}

		private void PreloadAudioButtons()
		{	
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

			// Only the null case is handled; when the list is present, nothing more is preloaded
			// here.
			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
				return;
			}
		}

        public void HandleSC(LoadPageSC command)
        {
            // The view event is logged for every request that names this scene, whichever control
            // sent it.
            if (command.m_scene == "ParentHowToVideos")
            {
                ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent("native member::native parents::native customer support::native how to videos", "native member::native parents", "native member::native parents::native customer support::native how to videos");
        	    AnalyticsReceiver.instance.LogEvent(viewEvent);               
            }
        }
	}
}
