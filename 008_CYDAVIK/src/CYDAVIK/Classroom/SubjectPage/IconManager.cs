/*
 * Starts one web request per icon URL and routes every reply to one shared handler, which hands
 * the texture to the callback given with that URL. The URL and callback ride along in the
 * request's parameters under the key "icon". Failed loads are logged and the callback is not
 * called.
 */
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// Loads activity icons from the web; each loaded icon is handed to the callback given with
    /// its URL. Failed loads are only logged.
    /// </summary>
    public class IconManager
    {
        public delegate void IconLoadedDelegate(Texture2D icon);

        public void LoadIcons(string[] urls, IconLoadedDelegate callback)
        {
            // One request per array element, duplicates included; a null array throws.
            for (int i = 0; i < urls.Length; i++)
            {
                // Carries the URL and the callback through the request, so the shared handler
                // knows which load it is serving.
                UrlWithCallback entry = new UrlWithCallback { m_url = urls[i], m_callback = callback };
                LoadWebAssetRequest<Texture2DReadable> request = new LoadWebAssetRequest<Texture2DReadable>
                {
                    m_url = entry.m_url,
                    m_callback = OnIconReceived
                };
                // The key must match the one read in OnIconReceived.
                request.AddCallbackParams("icon", new object[] { entry });
                WebServicesWrapper.instance.GetAsset<Texture2DReadable>(request);
            }
        }

        private void OnIconReceived(bool success, Texture2DReadable received, LoadWebAssetRequest<Texture2DReadable> request)
        {
            UrlWithCallback entry = (UrlWithCallback)request.GetParams("icon")[0];
            // The cast to object makes this a plain reference check on received.
            if (!success || (object)received == null || received.texture == null)
            {
                Debug.LogError("IconManager: icon load failed: " + entry.m_url);
                return;
            }

            // With no callback, a loaded icon is simply dropped.
            if (entry.m_callback != null)
            {
                entry.m_callback(received.texture);
            }
        }
    }
}
