/*
 * Applies the localized sprites in a LocalizedGraphicsReferencer to the intro's Images, logs the
 * intro popup analytics event and hides the progress indicator that ParentDashboardHomeLoader
 * showed under the "ParentDashboardHome" key.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentIntroduction : MonoBehaviour
	{
		LocalizedGraphicsReferencer lgr;

		public void Init(LocalizedGraphicsReferencer lgr)
		{
			this.lgr = lgr;
			SetupLocalizedGraphics();
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@parents:parentAnnouncementPop"));
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "ParentDashboardHome");
		}

		private void SetupLocalizedGraphics()
		{
			if(!LocalizedGraphicsReferencer.IsValid(lgr)) { return; }

			GameObject go;
			Transform t;
			Image img;
			Transform thisT = transform;
			string path;
			// pathsToSetAssetReference and assets are parallel arrays: path i is found under this
			// transform and its Image gets assets[i] as its override sprite; missing objects or
			// Images are logged and skipped.
			for (int i = 0; i < lgr.pathsToSetAssetReference.Length; ++i)
			{
				path = lgr.pathsToSetAssetReference[i];

				if (!string.IsNullOrEmpty(path))
				{
					if ((t = thisT.Find(path)) != null && (go = t.gameObject) != null)
					{
						if (go != null)
						{
							if ((img = go.GetComponent<Image>()) != null)
							{
								img.overrideSprite = lgr.assets[i];
							}
							else
							{
								Debug.LogError("Could not locate Image at path: " + path);
							}
						}
					}
					else
					{
						Debug.LogError("Could not locate object at path: " + path);
					}
				}
				else
				{
					Debug.LogWarning("Path is empty at index: " + i);
				}
			}
		}
	}
}
