/*
 * Connects named child buttons on a parent dashboard page to messages and, once asset data
 * arrives, keeps the audio asset map stored under the "ParentsHome" key. Start fills a
 * name-to-handler map that SetupPointerEventHandler uses to attach each matching child's tap
 * action. OnReceivedData stores the map when a payload exists, then calls PreloadAudioButtons,
 * which hides the loading indicator.
 */
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentItunesMembershipPage : GroupedPage
    {
        private const string ASSETS_KEY = "ParentsHome";
        /// <summary>
        /// Maps a child GameObject's name to its tap handler; it is filled only in Start, so
        /// SetupPointerEventHandler relies on Start having run first.
        /// </summary>
        private Dictionary<string, System.Action> m_childActions;

        /// <summary>
        /// Starts as an empty map, so the null check in PreloadAudioButtons only trips when the
        /// payload's own entry is null.
        /// </summary>
        Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        public ParentItunesMembershipPage()
        {
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                // The dictionary indexer throws if the payload has no entry under this key.
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                // hope for the best, no audio I guess
                UnityEngine.Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        protected override void Start()
        {
            base.Start();

            m_childActions = new Dictionary<string, System.Action>()
            {
                {"BackButton", OnBackButtonPressed},
                {"CustomerSupport", OnCustomerSupportPressed}
            };
        }
        private void OnCustomerSupportPressed()
        {
            NavigationEventRequestedSC msg = new NavigationEventRequestedSC("ParentCustomerSupport", null, false);
            Transmitter.instance.Send<NavigationEventRequestedSC>(msg);
        }

        private void OnBackButtonPressed()
        {
            NativeBackButtonPressedSC msg = new NativeBackButtonPressedSC();
            Transmitter.instance.Send(msg);
        }

        protected override void SetupPointerEventHandler(UnityEngine.GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action buttonDelegate;
            // A child named anything but BackButton or CustomerSupport gets no tap handler.
            if (m_childActions.TryGetValue(child.name, out buttonDelegate))
            {
                pointerEventHandler.OnTapAction += buttonDelegate;
            }
        }

        private void PreloadAudioButtons()
        {
            // nothing to do, just turn this off
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                UnityEngine.Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }
    }
}
