/*
 * Test panel for web services. Start wires one button to load a test scene and the other to toggle
 * the loading indicator. LoadIconFromWeb looks up seven domain keys from WebServicesWrapper and
 * logs each one joined with an asset path. It then asks the wrapper for a Texture2DReadable at the
 * last URL, and OnTextureReceived either shows it in webIconImage or logs the failed URL.
 */
using System.Collections;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.LearningPath.V2.UI;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace CYDAVIK.LearningPath.V2.Tests
{
    //================================================
    public class TestHarnessWebServicesPanel : MonoBehaviour
    {
        //-----------------------
        // Editor Fields

        public Button doWriteDebugInfo;
        public Button doLoadLearningPath;
        public RawImage webIconImage;

        //--------------------
        private void Start()
        {
            if (null != doLoadLearningPath)
            {
                // RemoveAllListeners drops script-added listeners first, so OnLoadLearningPath is
                // the only runtime listener; persistent listeners set in the Inspector are
                // unaffected.
                doLoadLearningPath.onClick.RemoveAllListeners();
                doLoadLearningPath.onClick.AddListener(OnLoadLearningPath);
            }
            
            if (null != doWriteDebugInfo)
            {
                // Despite the field name, this button toggles the loading indicator.
                doWriteDebugInfo.onClick.AddListener(ToggleLoadingHandler);
            }
        }

        private void ToggleLoadingHandler()
        {
            // Visibility is read and then inverted, so each click flips the indicator; for
            // example, hidden becomes shown.
            bool isVisible = LoadingIndicatorHandler.instance.IsShowing();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(!isVisible);
        }

        private void OnLoadLearningPath()
        {
            SceneManager.LoadScene("Test_LoadedLearningPathScene");
        }

        private void OnDoWriteDebugInfo()
        {
            string rootUrl = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl);
            
            // Starts the icon load with a fixed relative asset path; rootUrl is fetched only for
            // logging.
            StartCoroutine(LoadIconFromWeb("abc/path/facts/19079_biome_pacificisland_coconut_palm_trees_1.jpg"));
            Debug.Log(rootUrl);
        }

        // -----------------------------
        private void OnCompleteTest(Data.ILearningPathEnvironment env)
        {
            Debug.Log("LoginTestPanel.OnCompleteTest".LC2());
            // env must be non-null, since LearningPathPoints is read from it directly.
            Debug.Log($"LoginTestPanel.PnCompleteTest - LearningPathPoints.Length: {env.LearningPathPoints.Length}");
        }

        private void OnBuildPathPayloadFailure()
        {
            Debug.Log("OnBuildPathPayloadFailure".LC2());
        }

        private void OnBuildPathPayloadTimeout()
        {
            Debug.Log("OnBuildPathPayloadTimeout".LC2());
        }

        //--------------------------------------
        IEnumerator LoadIconFromWeb(string path)
        {
            Debug.Log("Starting Coroutine - LogIconFromWeb".LC_MAGENTA());

            // Waiting for the end of the frame defers the domain lookups and the request until the
            // current frame has rendered.
            yield return new WaitForEndOfFrame();

            string domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.ApiRootUrl);
            // Path.Combine joins the root and the relative path, adding the platform directory
            // separator unless the root already ends in one.
            string fullUrl = Path.Combine(domain, path);
            Debug.Log($"ApiRootUrl: {fullUrl}".LC_RED());


            domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
            fullUrl = Path.Combine(domain, path);
            Debug.Log($"CdnContentRootUrl: {fullUrl}".LC_RED());


            domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl);
            fullUrl = Path.Combine(domain, path);
            Debug.Log($"CdnRootUrl: {fullUrl}".LC_RED());

            domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.MemberRootUrl);
            fullUrl = Path.Combine(domain, path);
            Debug.Log($"MemberRootUrl: {fullUrl}".LC_RED());

            domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl);
            fullUrl = Path.Combine(domain, path);
            Debug.Log($"SiteRootUrl: {fullUrl}".LC_RED());

            domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.UserartRootUrl);
            fullUrl = Path.Combine(domain, path);
            Debug.Log($"UserartRootUrl: {fullUrl}".LC_RED());

            // fullUrl is overwritten for each key, so only this RealCdnRootUrl combination is used
            // for the request below.
            domain = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.RealCdnRootUrl);
            fullUrl = Path.Combine(domain, path);
            Debug.Log($"RealCdnRootUrl: {fullUrl}".LC_RED());


            LoadWebAssetRequest<Texture2DReadable> request = new LoadWebAssetRequest<Texture2DReadable>();
            request.m_url = fullUrl;
            request.m_callback = OnTextureReceived;

            Debug.Log("LoadIconFromWeb - making web request".LC_MAGENTA());
            // The coroutine does not wait for the response. It ends after issuing the request, and
            // the result arrives through m_callback.
            WebServicesWrapper.instance.GetAsset<Texture2DReadable>(request);
            Debug.Log("Ending Coroutine - LogIconFromWeb".LC_MAGENTA());
        }

        private void OnTextureReceived(bool success, Texture2DReadable receivedTexture, LoadWebAssetRequest<Texture2DReadable> request)
        { 
            // On success, webIconImage must be assigned; on failure, the URL from the request is
            // logged instead.
            if(success)
            {
                Debug.Log("OnTextureReceived - Success".LC_GREEN());
                webIconImage.texture = receivedTexture.texture;
            }
            else
            {
                Debug.Log($"OnTextureReceived - Fail:{request.m_url}".LC_GREEN());
            }
        }

    }
}
