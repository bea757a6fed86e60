/*
 * Loads the store's app list from a bundled JSON resource (the Android file on Android, the iOS
 * file on every other platform, including the editor). It wraps the list in a successful
 * web-service response and passes it to AppSessionManager.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

public class OfflineDeeplinkingHandler
{
  public static void EstablishOfflineDeeplinking()
  {
    TextAsset json = null;

    if (Application.platform == RuntimePlatform.Android)
    {
      json = UnityEngine.Resources.Load<TextAsset>("Data/apps_android");
    }
    else
    {
      json = UnityEngine.Resources.Load<TextAsset>("Data/apps_ios");
    }

    ConstellationAppEnumerateApps storeData = JsonConvert.DeserializeObject<ConstellationAppEnumerateApps>(json.text);

    CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps> payload = new CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps>();
    payload.m_success = true;
    payload.m_payload = storeData;

    AppSessionManager.instance.OnStoreSpecificConstellationGetAppInfo(payload);
  }
}
