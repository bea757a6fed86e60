using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

namespace CYDAVIK.Bundles.V2 {
	/// <summary>
	/// This class is a utility for managing bundle loading and content management in the context of CYDAVIK Apps.
	/// This class follows the singleton approach. 
	/// </summary>
	public class BundleLoadTool : MonoBehaviour {
		public static readonly string CONTAINER_NAME = "BundleLoadToolContainer";
		private static BundleLoadTool m_instance;
		private BundleManager m_manager;
		private Dictionary<BundleManifest, Action> m_OnSuccess = new Dictionary<BundleManifest, Action>();
		private Dictionary<BundleManifest, Action> m_OnFail = new Dictionary<BundleManifest, Action>();
		/// <summary>
		/// Gets the instance of the bundle tool that can be used to load and unload all bundles. The instance is self contained and handles
		/// all memory management for asset bundles.
		/// </summary>
		/// <value>Singleton instance of the BundleLoadTool.</value>
		public static BundleLoadTool Instance {
			// An instance already in the scene is reused before a new container is created.
			get {
				if (m_instance != null)
				{
					return m_instance;
				}
				else if(FindObjectsOfType(typeof(BundleLoadTool)).Length >= 1){
					m_instance = (BundleLoadTool) FindObjectOfType(typeof(BundleLoadTool));
					return m_instance;
				}
				m_instance = Create();
				return m_instance;
			}
		}

		/// <summary>
		/// Gets the asset bundle container.
		/// </summary>
		/// <value>The asset bundle container.</value>
		public static Dictionary<string, AssetBundle> AssetBundleContainer  { get;  set;}

		/// <summary>
		/// Guarantees the shared container exists before any access. It is static, so every tool
		/// instance sees the same bundles, keyed by AssetBundle name.
		/// </summary>
		static BundleLoadTool()
		{
			AssetBundleContainer = new Dictionary<string, AssetBundle>();
		}

		/// <summary>
		/// Instances come only from AddComponent in Create or from the scene, never from new.
		/// </summary>
		private BundleLoadTool()
		{
		}

		/// <summary>
		/// The instance of the load tool is self contained. To create an instance of this tool
		/// the caller must call create.
		/// </summary>
		/// <returns>The instance of the object created.</returns>
		public static BundleLoadTool Create()
		{
			GameObject instanceContainer = new GameObject(CONTAINER_NAME);
			m_instance = instanceContainer.AddComponent<BundleLoadTool>();
			return m_instance;
		}

		/// <summary>
		/// Loads all bundles associated with the bundle manifest. This method will dispatch the success sequence
		/// and populate the AssetBundleContainer.
		/// </summary>
		/// <param name="bundleManifest">Bundle manifest containing all bundle information for a single activity.</param>
		/// <param name="success">The action that gets invoked when all packages successfully load.</param>
		/// <param name="fail">The action invoked when any one of the packages fails to load.</param>
		/// <param name="progress">The action that gets invoked with the percentage progress (0 to 1).</param>
		/// <param name="persistDownloadedBundle">If set to <c>true</c> the bundle will be cached on the device so it wont need to be redownloaded on next load.</param>
		public void LoadAllBundles(BundleManifest bundleManifest, Action success, Action fail, Action<float> progress = null, 
			bool persistDownloadedBundle = false)
		{
			// BindActions uses Dictionary.Add. Loading a manifest while an earlier load of that
			// same manifest is pending throws ArgumentException before any download starts.
			BindActions(success, fail, bundleManifest);

			// The manager reports back through DownloadFinished or DownloadFailed, which look up
			// the bound callbacks by manifest.
			StartCoroutine(m_manager.DownloadBundle(bundleManifest, DownloadFinished, DownloadFailed, progress, persistDownloadedBundle));
		}

		/// <summary>
		/// Unloads the bundle with the associated name. Typically not with out simply unloading all bundles at the end of an
		/// activity's use case.
		/// </summary>
		/// <param name="assetBundleName">Asset bundle name.</param>
		public void UnloadBundle(string assetBundleName)
		{
			AssetBundle bundle = null;
			if (AssetBundleContainer.TryGetValue(assetBundleName, out bundle))
			{
				// Unload(false) keeps loaded objects. UnloadUnusedAssets then frees the ones
				// nothing references any more. An unknown name throws instead of being ignored.
				bundle.Unload(false);
				Resources.UnloadUnusedAssets();
				AssetBundleContainer.Remove(assetBundleName);
			}
			else
			{
				throw new Exception(string.Format("Unable to unload. No bundle found with given name:{0}", assetBundleName));
			}
		}

		/// <summary>
		/// Gets the asset bundle.
		/// </summary>
		/// <returns>The asset bundle.</returns>
		/// <param name="assetKey">Asset bundle name.</param>
		public AssetBundle GetAssetBundle(string assetKey)
		{
			// Returns null with no log for an unknown name. GetAssetFromBundle logs in the same
			// case.
			if (AssetBundleContainer.ContainsKey(assetKey))
			{
				return AssetBundleContainer[assetKey];
			}
			return null;
		}

		/// <summary>
		/// Gets the asset from a bundle.
		/// </summary>
		/// <returns>The asset from a bundle.</returns>
		/// <param name="assetBundleName">Asset bundle name.</param>
		/// <param name = "assetName">Asset name.</param>
		public UnityEngine.Object GetAssetFromBundle(string assetBundleName, string assetName)
		{
			if (AssetBundleContainer.ContainsKey(assetBundleName))
			{
				UnityEngine.Object asset = AssetBundleContainer[assetBundleName].LoadAsset(assetName);
                if (asset == null)
                {
                    Debug.LogError(String.Format("Asset not found in Asset bundle Asset bundle Name: {0}, Asset name : {1}", assetBundleName, assetName));
                    return asset;
                }
				return asset;
			}
			else
			{
				Debug.LogError("Asset bundle not found name: " + assetBundleName);
				return null;
			}
		}

		#region Private Methods
		private void Awake()
		{
			// Fetches the manager, creating it if none exists, so LoadAllBundles can start
			// downloads.
			m_manager = BundleManager.Instance;
		}

		private void DownloadFailed(BundleManifest bundleManifest)
		{
			if (m_OnFail.ContainsKey(bundleManifest))
			{
				if(m_OnFail[bundleManifest] != null)
				{
					m_OnFail[bundleManifest]();
				}
				// Unbinding after the call means each manifest's callbacks fire at most once and
				// the manifest can be loaded again.
				UnbindActions(bundleManifest);
			}
		}

		private void DownloadFinished(AssetBundle assetBundle, BundleManifest bundleManifest)
		{
			// A bundle already registered under this name is replaced by the newly loaded one.
			AssetBundleContainer[assetBundle.name] = assetBundle;
			if (m_OnSuccess.ContainsKey(bundleManifest))
			{
				if (m_OnSuccess[bundleManifest] != null)
				{
					m_OnSuccess[bundleManifest]();
				}
				UnbindActions(bundleManifest);
			}
		}

		private void BindActions(Action success, Action fail, BundleManifest bundleManifest)
		{
			m_OnSuccess.Add(bundleManifest, success);
			m_OnFail.Add(bundleManifest, fail);
		}

		private void UnbindActions(BundleManifest bundleManifest)
		{
			m_OnSuccess.Remove(bundleManifest);
			m_OnFail.Remove(bundleManifest);
		}

		#endregion
	}
}
