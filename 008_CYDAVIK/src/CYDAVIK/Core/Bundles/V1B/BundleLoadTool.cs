using UnityEngine;
using System.Collections;
using CYDAVIK.Core.V1.Bundles;

namespace CYDAVIK.Core.Bundles.V1B
{
	/// <summary>
	/// Singleton that downloads every package of a bundled system from one bundle URL through the
	/// BundleManager and keeps the loaded packages by package name.
	/// </summary>
	public class BundleLoadTool : MonoBehaviour
	{
		private const string CONTAINER_NAME = "BundleLoadTool";
		private static BundleLoadTool m_instance;
		private BundledSystem m_bundledSystem = new BundledSystem();

		/// <summary>
		/// Creates the object on first access, so this never returns null.
		/// </summary>
		public static BundleLoadTool instance
		{
			get
			{
				if (m_instance == null)
				{
					GameObject container = new GameObject(CONTAINER_NAME);
					DontDestroyOnLoad(container);
					m_instance = container.AddComponent<BundleLoadTool>();
				}
				return m_instance;
			}
		}

		/// <summary>
		/// Points every package of the manifest at url and downloads them one after another.
		/// success when all load, partialSuccess when some do, fail when none does.
		/// </summary>
		public void LoadBundle(BundledSystemContainer bundleInfo, string url, System.Action success, System.Action partialSuccess, System.Action fail)
		{
			StartCoroutine(LoadPackages(bundleInfo, url, success, partialSuccess, fail));
		}

		private IEnumerator LoadPackages(BundledSystemContainer bundleInfo, string url, System.Action success, System.Action partialSuccess, System.Action fail)
		{
			if (BundleManager.instance == null)
			{
				BundleManager.Create();
			}

			int loaded = 0;
			foreach (BundlePackageMetadata metadata in bundleInfo.m_manifest.m_packages)
			{
				metadata.m_url = url;
				yield return StartCoroutine(BundleManager.instance.DownloadBundle(metadata, package =>
				{
					if (package == null)
					{
						return;
					}
					loaded++;
					// A package loaded again replaces the one kept before.
					if (m_bundledSystem.packages.ContainsKey(metadata.m_packageName))
					{
						m_bundledSystem.packages[metadata.m_packageName] = package;
					}
					else
					{
						m_bundledSystem.AddPackage(metadata.m_packageName, package, metadata);
					}
				}, failed => Debug.LogError("Bundle package failed to load: " + failed.m_packageName)));
			}

			if (loaded == bundleInfo.m_manifest.m_packages.Count)
			{
				success();
			}
			else if (loaded > 0)
			{
				partialSuccess();
			}
			else
			{
				fail();
			}
		}

		public T GetBundlePackage<T>(string packageName) where T : BundlePackage
		{
			return m_bundledSystem.GetBundlePackage<T>(packageName);
		}
	}
}
