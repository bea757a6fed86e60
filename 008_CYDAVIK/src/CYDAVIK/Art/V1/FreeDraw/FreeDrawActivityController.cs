/*
 * Runs the start-up chain of the free-draw activity. It loads asset bundles, asks the web API for
 * a painting payload built from the user's art, and may download that art as a texture. Only after
 * that does it build the UI and hand the texture to the scene controller. Each stage runs as the
 * callback of the one before, so the UI is built only once bundles, payload and texture have each
 * arrived or been skipped. The payload stays in m_artsPayload for other components. The texture
 * stays in m_userArtTexture until PostInitialize passes it on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Art.V1.FreeDraw
{
    /// <summary>
    /// Represents art activity controller.
    /// </summary>
    public class FreeDrawActivityController : ActivityControllerBase
    {
        /// <summary>
        /// Instance of the FreeDrawUI prefab made in CreateRootUI; PostInitialize searches its
        /// children for the scene controller.
        /// </summary>
        private GameObject m_uiLayerRootObject;
        /// <summary>
        /// Passed to Resources.Load, so a prefab with this name must exist in a Resources folder.
        /// </summary>
        private const string MAIN_PREFAB_NAME = "FreeDrawUI";
        /// <summary>
        /// Identifier of this activity's own UI bundle, appended to the common bundle requests.
        /// </summary>
        private const string BUNDLE_ID = "freedrawui";
        private Transform m_uiParent;
        /// <summary>
        /// Set by the download coroutine. It stays null when there is no payload or no background
        /// image path, and CreateModelAndDocument then builds an empty document.
        /// </summary>
        private Texture2D m_userArtTexture;
        /// <summary>
        /// Null until a successful API response arrives, and it stays null if the response itself
        /// was null, so readers must check it.
        /// </summary>
        private StartPaintingActivityPayload m_artsPayload;

        /// <summary>
        /// Read by FreeDrawAudioController through Find, so it is only meaningful after
        /// OnUserArtPayloadReceived has stored a payload.
        /// </summary>
        public StartPaintingActivityPayload artsPayload
        {
            get
            {
                return m_artsPayload;
            }
        }
       
        /// <summary>
        /// Creates the instance of the class.
        /// </summary>
        /// <param name="parent">Parent to hold the instance.</param>
        /// <returns>Instance of art activity controller.</returns>
        public static FreeDrawActivityController Create(Transform parent)
        {
            // Names the GameObject after the full, namespace-qualified type name.
            GameObject rootObject = new GameObject(typeof(FreeDrawActivityController).ToString());
            FreeDrawActivityController result = rootObject.AddComponent<FreeDrawActivityController>();

            rootObject.transform.SetParent(parent);

            return result;
        }

        /// <summary>
        /// Tries to find an art controller on the scene.
        /// </summary>
        /// <returns>Arts controller.</returns>
        public static FreeDrawActivityController Find()
        {
            // FindObjectOfType gives null when no active instance is loaded; the error is only
            // logged, so callers receive null.
            FreeDrawActivityController result = UnityEngine.Object.FindObjectOfType<FreeDrawActivityController>();
            if(result == null)
            {
                Debug.LogError("Can't find instance of FreeDrawActivityController!");
            }

            return result;
        }

        /// <summary>
        /// Start of the chain: disables multi-touch so Unity reports a single touch, picks the
        /// shared bundle types, then waits for OnBundlesLoadComplete.
        /// </summary>
        public override void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        {
            base.OnActivityStarting(activityStartParameters);

            UnityEngine.Input.multiTouchEnabled = false;

            m_bundlesMask = BundleType.ArtToolbox | BundleType.Background | BundleType.EndDialog | BundleType.ToolMasks;

            List<BundleLoadRequest> result = GetCommonRequests();
            // m_bundleVariant comes from the base class; the free-draw UI bundle is loaded in the
            // same request as the common bundles.
            result.Add(new BundleLoadRequest(BUNDLE_ID, m_bundleVariant));
            ActivityBundleLoader.Instance.LoadBundles(result, OnBundlesLoadComplete);
        }

        private void OnBundlesLoadComplete(ActivityBundleLoader.DownloadStatus downloadStatus)
        {
            // On failure the chain ends here: no payload is requested and no UI is built.
            if (downloadStatus == ActivityBundleLoader.DownloadStatus.FAILED)
            {
                OnErrorOccured("BundleDownloadFailed");
                return;
            }

            // Tool masks are set up before the payload request, so they exist before any UI is
            // created.
            InitializeToolMasksController();

            GetUserArtPayload();
        }

        /// <summary>
        /// Reached from each non-error branch of the chain, with or without a downloaded texture.
        /// </summary>
        private void Initialize()
        {
            CreateRootUI();
        }

        private IEnumerator PostInitialize()
        {
            yield return null; //to let the UI initialze
            // Takes the first FreeDrawSceneController under the UI root; the prefab must contain
            // one, or indexing [0] throws.
            FreeDrawSceneController freeDrawSceneController = m_uiLayerRootObject.GetComponentsInChildren<FreeDrawSceneController>()[0];
            // A null texture here gives a default-size document with no user layer.
            freeDrawSceneController.CreateModelAndDocument(m_userArtTexture);
        }

        private void CreateRootUI()
        {
            GameObject prefab = null;
            prefab = Resources.Load<GameObject>(MAIN_PREFAB_NAME);
            m_uiLayerRootObject = UnityEngine.Object.Instantiate(prefab);

            // These setup steps finish before the coroutine below calls CreateModelAndDocument,
            // which reads the canvas size.
            ActivityCameraController.Find().InitializeUILayerCanvas();

            CanvasScalerInitialization.Init(m_uiLayerRootObject);
            m_deviceType = QualityManager.GetDeviceType();
            StartCoroutine(PostInitialize());
        }

        /// <summary>
        /// Copies the "file" parameter, if present, to "imgurl" after cutting everything up to and
        /// including "userart". The API call is made even when the parameters are null.
        /// </summary>
        private void GetUserArtPayload()
        {
            if(m_navigateParameters != null && m_navigateParameters.ContainsKey("file"))
            {
                string country = m_navigateParameters["file"];
                if (country.Contains("userart"))
                {
                    // 7 is the length of "userart", so "a/userart/x.png" becomes "/x.png"; only
                    // the first occurrence counts.
                    country = country.Substring(country.IndexOf("userart") + 7);
                    Debug.Log("Trimming userart from url: " + country);
                }
                m_navigateParameters["imgurl"] = country;
            }

            m_apiHandler.StartFreeDrawFromUserArt<CYDAVIKWebServicesResponse<StartPaintingActivityPayload>>(m_navigateParameters, OnUserArtPayloadReceived);
        }

        /// <summary>
        /// There are three outcomes. A null response builds the UI with no payload and no texture.
        /// An unsuccessful one reports an error and builds nothing. A successful one stores the
        /// payload, starts audio and the texture download, and logs the start.
        /// </summary>
        private void OnUserArtPayloadReceived(CYDAVIKWebServicesResponse<StartPaintingActivityPayload> userArtPayload)
        {
            if (userArtPayload == null)
            {
                Initialize();
            }
            else if (userArtPayload.m_success == false)
            {
                OnErrorOccured("Payload reasponse failed");
            }
            else
            {

                m_artsPayload = userArtPayload.m_payload;

                // Requires a successful payload to carry engine info and content info.
                InitializeAudio(m_artsPayload.m_engineInfo.m_contentInfo.m_backgroundMusicPaths);

                if (userArtPayload.m_success)
                {
                    DownloadUserArtTexture();
                }
                else
                {
                    Initialize();
                }

                // Logged right after the download starts, not when it ends, because the download
                // runs in a coroutine.
                UnityAnalyticsHandler.LogActivityStart(m_artsPayload.m_engineInfo.m_activityInfo.m_id,
                                                       m_artsPayload.m_game,
                                                       m_artsPayload.m_engineInfo.m_activityInfo.m_type);
            }
        }

        private void DownloadUserArtTexture()
        {
            // With no background image there is nothing to fetch, so the UI is built at once with
            // a null texture.
            if (m_artsPayload.m_engineInfo.m_contentInfo.m_backgroundImagePath == string.Empty)
            {
                Initialize();
                return;
            }

            string downloadFilename = m_artsPayload.m_engineInfo.m_contentInfo.m_backgroundImagePath;
            // Paths starting with "/av/" resolve against the CDN root and all others against the
            // user-art root; the path is appended unchanged.
            string cdnRootUrl = downloadFilename.StartsWith("/av/") ? WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) : WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.UserartRootUrl);
            string userArtUrl = cdnRootUrl + downloadFilename;

            StartCoroutine(DownloadUserTextureByUrl(userArtUrl, OnUserTextureReceived));
        }

        private void OnUserTextureReceived()
        {
            Initialize();
        }

        /// <summary>
        /// Yielding the WWW request resumes the coroutine when the request finishes; the texture is
        /// stored before the callback builds the UI with it.
        /// </summary>
        private IEnumerator DownloadUserTextureByUrl(string url, Action callback)
        {
            WWW www = new WWW(url);
            yield return www;

            m_userArtTexture = www.CreateTexture(false, TextureFormat.ARGB32, false);

            callback();
        }

        /// <summary>
        /// Logs the load with the engine type when the payload chain exists, otherwise with null,
        /// as happens after a null API response.
        /// </summary>
        public override void OnActivityStarted()
        {
            base.OnActivityStarted();

            string engineType = null;
            if (m_artsPayload != null && m_artsPayload.m_engineInfo != null && m_artsPayload.m_engineInfo.m_activityInfo != null)
            {
                engineType = m_artsPayload.m_engineInfo.m_activityInfo.m_engineType;
            }

            UnityAnalyticsHandler.LogActivityLoaded("LoadActivity", engineType);
        }

    }//end of class FreeDrawActivityController

} // end of namespace CYDAVIK.Art.V1.FreeDraw
