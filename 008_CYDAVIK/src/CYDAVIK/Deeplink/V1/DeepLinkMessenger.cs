using UnityEngine;

namespace CYDAVIK.Deeplink.V1
{
    public static class DeepLinkMessenger
    {
        private static AppSession.V1.EnumeratedApp GetEnumeratedAppFromUrlScheme(string urlScheme)
        {
            if (AppSession.V1.AppSessionManager.StoreSpecificEnumeratedAppList == null ||
                AppSession.V1.AppSessionManager.StoreSpecificEnumeratedAppList.Count < 1)
            {
                Debug.LogWarning("DeepLinkMessenger: DeepLinks cannot trigger because enumerate apps never populated schemes list.");
                return null;
            }

            // Find returns the first app whose m_deep_link equals the scheme exactly, or null when
            // none does.
            AppSession.V1.EnumeratedApp selectedEnumeratedApp = AppSession.V1.AppSessionManager.StoreSpecificEnumeratedAppList.Find(x => x.m_deep_link.Equals(urlScheme));

            return selectedEnumeratedApp;
        }

        public static void SendDeepLinkMessage(string urlScheme, DeeplinkMessage message = null)
        {
            AppSession.V1.EnumeratedApp selectedEnumeratedApp = GetEnumeratedAppFromUrlScheme(urlScheme);
            if (selectedEnumeratedApp == null)
            {
                Debug.LogWarning("DeepLinkMessenger: App name not found in enumerated apps.  Did you enter the wrong name?");
                return;
            }

            // If the scheme can be opened the message is sent; otherwise the user is taken to the
            // app's store page.
            if (IsUrlSchemeHandled(selectedEnumeratedApp))
            {
                SerializeAndPushMessage(selectedEnumeratedApp.m_deep_link, message);
                return;
            }

            OpenMarketPage(selectedEnumeratedApp);
        }


        public static bool IsUrlSchemeHandled(string urlScheme)
        {
            AppSession.V1.EnumeratedApp selectedEnumeratedApp = GetEnumeratedAppFromUrlScheme(urlScheme);
            if (selectedEnumeratedApp == null)
            {
                Debug.LogWarning("DeepLinkMessenger: App name not found in enumerated apps.  Did you enter the wrong name?");
                return false;
            }
            
            return IsUrlSchemeHandled(selectedEnumeratedApp);
        }

        private static bool IsUrlSchemeHandled(AppSession.V1.EnumeratedApp enumeratedApp)
        {
            // The plugin is asked about the scheme with :// appended, the same form that
            // PushMessage opens.
            string urlWithSlashes = enumeratedApp.m_deep_link + "://";
            Debug.Log("DeepLinkMessenger: Set up scheme " + urlWithSlashes);
            return (UI.V1.MobilePluginControl.instance.IsUrlSchemeValid(urlWithSlashes));
        }

        public static void OpenMarketPage(string urlScheme)
        {
            AppSession.V1.EnumeratedApp selectedEnumeratedApp = GetEnumeratedAppFromUrlScheme(urlScheme);
            if (selectedEnumeratedApp == null)
            {
                Debug.LogWarning("DeepLinkMessenger: App name not found in enumerated apps.  Did you enter the wrong name?");
                return;
            }
            
            OpenMarketPage(selectedEnumeratedApp);
        }

        private static void OpenMarketPage(AppSession.V1.EnumeratedApp enumeratedApp)
        {
            string url = enumeratedApp.m_store_url;
            Application.OpenURL(url);
        }

        public static void SerializeAndPushMessage(string urlScheme, DeeplinkMessage message = null )
        {
            string urlWithSlashes = urlScheme + "://";
            if (message == null)
            {
                PushMessage(urlWithSlashes);
                return;
            }
            
            string jsonMessage = Newtonsoft.Json.JsonConvert.SerializeObject( message );

            jsonMessage = WWW.EscapeURL(jsonMessage);
            PushMessage(urlWithSlashes, jsonMessage);
        }

        private static void PushMessage(string urlSchemeWithColonSlashes, string message = null)
        {
            string urlToAttempt = urlSchemeWithColonSlashes;
            if (message != null)
            {
                urlToAttempt = urlSchemeWithColonSlashes + "?" + message;
            }
            
            Application.OpenURL(urlToAttempt);
        }
    }
}
