/*
 * Controls each curriculum level page. When the GetAssets response arrives, it keeps the asset map
 * stored under ParentsHome or logs an error if the payload is missing, then hides the loading
 * indicator.
 */
using UnityEngine;

using CYDAVIK.UI.V1;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentCurriculumLevelsContentPage : GroupedPage
	{

		const string ASSETS_KEY = "ParentsHome";

		#region Internal

		Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

		#endregion
		#region Private

		void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator( false );

			if(m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets. No audio will play");

				return;
			}
		}
		#endregion
		#region Callbacks

		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			if (data.m_payload != null)
			{
				var m_payload = data.m_payload;
				// On a null payload the map keeps its earlier value, which starts as an empty
				// dictionary.
				m_audioAssets = m_payload.m_assets[ASSETS_KEY];
			}
			else
			{
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
			}


			PreloadAudioButtons();
		}
		#endregion
	}
}
