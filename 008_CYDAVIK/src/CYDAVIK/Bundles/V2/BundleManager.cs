using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;

namespace CYDAVIK.Bundles.V2 {
    /// <summary>
    /// This is the lowest level of the Bundle loading workflow. This follows the singleton approach to make sure
    /// the instance is not destroyed when a scene transition is taking place (DontDestroyOnLoad). For higher level api usage
    /// see <see cref="T:CYDAVIK.Bundles.V2.BundleLoadTool"/> 
    /// </summary>
    public class BundleManager : MonoBehaviour {
        private const string CONTAINER_NAME = "BundleManager";
        private static BundleManager m_instance;
        private BundleManager()
        { }

        /// <summary>
        /// Gets the instance of the BundleManager. It follows the singleton approach so it will
        /// be created if it has not been created yet.
        /// </summary>
        /// <value>The instance of the BundleManager.</value>
		public static BundleManager Instance
		{ 
			// An instance found in the scene is adopted instead of creating another.
			get {
				if (m_instance != null)
				{
					return m_instance;
				}
				else if (FindObjectsOfType(typeof(BundleManager)).Length >= 1)
				{
					Debug.LogError("In the scene more then one BundleManager");
					m_instance = (BundleManager)FindObjectOfType(typeof(BundleManager));
					return m_instance;
				}
				m_instance = Create();
				return m_instance;
			} 
		}

        private static BundleManager Create()
        {
            GameObject container = new GameObject(CONTAINER_NAME);
            BundleManager instance = container.AddComponent<BundleManager>();

            return instance;
        }

        /// <summary>
        /// The method responsible for downloading all bundle manifest data.
        /// </summary>
        /// <param name="bundleManifest">Bundle manifest with all information regarding bundle.</param>
        /// <param name="downloadFinished">This action gets invoked when the bundle successfully downloads.</param>
        /// <param name="downloadFailed">This action gets invoked when the bundle loading process failed.</param>
        /// <param name="progressAction">Progress action that gets invoked to show bundle loading progress.</param>
        /// <param name="persistDownloadedBundle">Determines if the bundle will be permanently stored on the disk.</param>
        public IEnumerator DownloadBundle(BundleManifest bundleManifest, Action<AssetBundle, BundleManifest> downloadFinished, Action<BundleManifest> downloadFailed
            , Action<float> progressAction = null, bool persistDownloadedBundle = false)
        {
            Func<WWW> wwwFunc;

            // PERMANENT goes through Unity's cache keyed by URL and Version and checked against
            // Crc. TEMPORARY always downloads. Any other type throws before a request is made.
            if (bundleManifest.PackageType == PackageType.PERMANENT)
            {
                wwwFunc = () => WWW.LoadFromCacheOrDownload(bundleManifest.Url, bundleManifest.Version, bundleManifest.Crc);
            }
            else if (bundleManifest.PackageType == PackageType.TEMPORARY)
            {
                wwwFunc = () => new WWW(bundleManifest.Url);
            }
            else
            {
                Debug.LogError("Not implemented");
                throw new NotSupportedException();
            }

            using (WWW www = wwwFunc())
            {
                // Progress (0 to 1) is reported once per frame while the request runs. The loop
                // exits at isDone without a final report.
                while (www.isDone == false)
                {
                    if (progressAction != null)
                    {
                        progressAction(www.progress);
                    }
                    yield return null;
                }

                if (!String.IsNullOrEmpty(www.error))
                {
                    downloadFailed(bundleManifest);
                    yield break;
                }
                // An unnamed bundle takes the manifest Key. BundleLoadTool uses that name as its
                // container key.
                if (String.IsNullOrEmpty(www.assetBundle.name))
                {
                    www.assetBundle.name = bundleManifest.Key;
                }
                if (persistDownloadedBundle)
                {
                    // The file is named after the bundle inside persistentDataPath, and
                    // WriteAllBytes overwrites an existing file.
                    File.WriteAllBytes(Path.Combine(Application.persistentDataPath, www.assetBundle.name), www.bytes);
                }
                // Runs inside the using block, so the callback gets the bundle before the WWW is
                // disposed.
                downloadFinished(www.assetBundle, bundleManifest);
            }
        }
    }
}
