/*
 * Acts as one level page in the grouped Learning Path levels view and keeps the ParentsHome audio
 * asset map from the GetAssets response. Each time asset data arrives, the map is stored when a
 * payload exists, the loading indicator is hidden, and a missing map is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using TMPro;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Manages the content page of the parent curriculum page
    /// </summary>
    public class ParentLearningPathLevelsContentPage : GroupedPage
    {
        private const string ASSETS_KEY = "ParentsHome";

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        private void PreloadAudioButtons()
        {
            // The indicator is hidden before the null check, so it goes away even when no audio
            // map is present.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            if (m_audioAssets == null)
            {
                UnityEngine.Debug.LogError("Couldn't load audio assets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// Assets have been downloaded and ready to be used
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            // Without a payload the previous map is kept, so the empty initial dictionary passes
            // the later check.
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
    }
}
