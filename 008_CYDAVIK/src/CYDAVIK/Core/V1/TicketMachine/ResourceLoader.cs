/*
 * Loads one asset, either synchronously from Resources or asynchronously from a bundle. In the
 * bundle case a web request returns the bundle's path and info, BundleLoadTool then loads the
 * bundle, and the asset is read from the named package. Each outcome ends in the stored callback,
 * which receives either the asset or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Bundles;
using UnityEngine;

namespace CYDAVIK.Core.V1.TicketMachine
{
    /// <summary>
    /// This class dynamically loads resources from bundle. The resource could be a prefab, audio clip or sprite atlas
    /// </summary>
    public class ResourceLoader : Object
    {
        private const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
        /// <summary>
        /// m_bundleKey names the bundle in the request and is also the key that picks its path and
        /// info out of the response. m_bundlePackageName names the loaded package the asset is then
        /// read from.
        /// </summary>
        private string m_bundleKey;
        private string m_bundlePackageName;
        private string m_bundleVariant = "NoVariant";
        /// <summary>
        /// Only one callback is held, so a second LoadResource call made before a bundle load
        /// finishes replaces the callback that the pending load will use.
        /// </summary>
        private OnLoadingFinish m_onFinishCallback;

        private string m_prefabName;
        /// <summary>
        /// Set only by the constructor: the one-argument form loads from Resources, and the bundle
        /// form goes through the web request.
        /// </summary>
        private bool useBundle;

        /// <summary>
        ///     Init the obj without bundle info
        /// </summary>
        public ResourceLoader(string p_prefabName)
        {
            m_prefabName = p_prefabName;
            useBundle = false;
        }


        /// <summary>
        ///     Init the obj with bundle info
        /// </summary>
        public ResourceLoader(string p_prefabName, string p_bundleKey, string p_bundlePackageName,
            string p_bundleVariant = "NoVariant")
        {
            m_prefabName = p_prefabName;
            m_bundleKey = p_bundleKey;
            m_bundleVariant = p_bundleVariant;
            m_bundlePackageName = p_bundlePackageName;
            useBundle = true;
        }


        /// <summary>
        /// Without a bundle, the callback runs before LoadResource returns. It receives null if
        /// Resources has no asset by that name.
        /// </summary>
        public void LoadResource(OnLoadingFinish onFinishCallback)
        {
            m_onFinishCallback = onFinishCallback;

            if (useBundle)
                GetBundlePath();
            else
            {
                var resource = Resources.Load(m_prefabName);
                onFinishCallback(resource);
            }
        }

        private void GetBundlePath()
        {
            // Wraps a one-element list in a one-element outer array before serializing it, and
            // sends the result as the "arguments" URL parameter to the bundle endpoint.
            var bundleArgs = new List<BundleArguments>();
            bundleArgs.Add(new BundleArguments(m_bundleKey, m_bundleVariant));

            var bundles = new[] {bundleArgs};
            var bundleArgsStr = JsonConvert.SerializeObject(bundles);
            var urlParams = new Dictionary<string, string>();
            urlParams["arguments"] = bundleArgsStr;

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MultiBundlePathPayload>>(
                BUNDLE_PATH_ENDPOINT, urlParams, OnBundlePathRequestComplete);
        }

        private void OnBundlePathRequestComplete(CYDAVIKWebServicesResponse<MultiBundlePathPayload> jsonPayload)
        {
            // A null response passes null to the callback.
            if (jsonPayload == null)
            {
                Debug.Log("OnBundlePathRequestComplete ==> DeserializeObject failed");
                m_onFinishCallback(null);
                return;
            }

            var cdnRootUrl = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
            // The download URL is the CDN root, a slash, and the path the response lists under
            // m_bundleKey.
            var url = cdnRootUrl + "/" + jsonPayload.m_payload.m_bundlePaths[m_bundleKey];

            var bundleInfo = jsonPayload.m_payload.m_bundleInfo[m_bundleKey];
            // On partial success only a log is written; on failure the callback receives null.
            BundleLoadTool.instance.LoadBundle(bundleInfo, url, OnBundleLoadComplete, () =>
            {
                Debug.Log("Partial success");
            }, () =>
            {
                Debug.Log("Load TM bundle fail!");
                m_onFinishCallback(null);
            });
        }


        private void OnBundleLoadComplete()
        {
            // If the package can't be found, asset stays null and the callback receives null after
            // the error log.
            Object asset = null;
            var curBundlePackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(m_bundlePackageName);
            if (curBundlePackage != null)
            {
                asset = curBundlePackage.GetAsset(m_prefabName);
            }
            else
            {
                Debug.LogError("Assets bundle is not loaded correctly.");
            }

            m_onFinishCallback(asset);
        }

        public delegate void OnLoadingFinish(Object resource);
    }
}
