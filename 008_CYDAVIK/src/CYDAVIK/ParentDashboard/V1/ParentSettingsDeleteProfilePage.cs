/*
 * Handles the parent-settings page for deleting a child profile by wiring four named buttons to
 * tap handlers for back, home, cancel and delete. Back and cancel send a native back-button
 * message, home requests navigation to the dashboard home, and delete logs an analytics click.
 * Asset data from the web service is stored under the ParentsHome key, and the progress indicator
 * is then hidden.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsDeleteProfilePage : GroupedPage
    {
        const string ASSETS_KEY = "ParentsHome";
        private Dictionary<string, System.Action> m_childActions;
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        /// <summary>
        /// The name-to-action map is built before base.Awake, so it exists whenever
        /// SetupPointerEventHandler looks up child names.
        /// </summary>
        protected override void Awake()
        {
            Debug.Log("registering usersettings buttons");
            m_childActions = new Dictionary<string, System.Action>() {
             {"BackButton", OnBackPressed},
             {"HomeButton", OnHomeButton},
             {"Cancel", OnCancel},
             {"DeleteProfile", OnDeleteProfile}
            };
            base.Awake();
        }

        /// <summary>
        /// Children whose names aren't in the map get no tap handler and are otherwise ignored.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Debug.Log("SetupPointerEventHandler " + child.name);
            System.Action action;
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// A null payload only logs and keeps the previous map, and PreloadAudioButtons then hides
        /// the progress indicator; a payload missing the ParentsHome entry throws
        /// KeyNotFoundException first.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        #region Button Callbacks

        private void OnBackPressed()
        {
            Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
        }
		
		/// <summary>
		/// Requests navigation to the parent dashboard home screen through the message transmitter.
		/// </summary>
		public void OnHomeButton()
        {
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("ParentDashHome"));
        }

        public void ToggleLanguage()
        {
            global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.ToggleLanguage_parent_dashboard();
        }

        /// <summary>
        /// Cancel behaves exactly like the back button.
        /// </summary>
        private void OnCancel()
        {
            OnBackPressed();
        }

        /// <summary>
        /// Logs the confirmation click with the analytics receiver.
        /// </summary>
        private void OnDeleteProfile()
        {
            AnalyticsReceiver.instance.LogClickEvent("native member::native parents::native settings::native general profile - delete profile - yes");
        }
        #endregion
    }
}
