/*
 * Downloads one asset bundle per URL, loads its main GameObject asynchronously and hands a package
 * component from it to the caller, unloading the bundle afterwards. DownloadBundle drives the
 * flow: it reuses or fetches the bundle, runs ExtractMainAsset to store the GameObject in
 * m_pendingObjects, then reads the typed component through ExtractPendingComponent. All three
 * collections are keyed by the metadata URL. Create must have run, so that Awake assigns the
 * instance, before instance returns anything but null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Bundles;

namespace CYDAVIK.Core.Bundles.V1B
{
	/// <summary>
	/// Singleton that keeps downloaded bundles until their main GameObject is taken, and that
	/// GameObject, both keyed by URL.
	/// </summary>
	public class BundleManager : MonoBehaviour
	{
		private const string CONTAINER_NAME = "BundleManager";
		private static BundleManager m_instance;
		private Dictionary<string, GameObject> m_pendingObjects = new Dictionary<string, GameObject>();
		private Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();
		/// <summary>
		/// URLs with a request in flight; a second request for one of them ends at once without
		/// calling success or fail.
		/// </summary>
		private List<string> m_downloads = new List<string>();

		/// <summary>
		/// Never creates an instance; it stays null until a BundleManager's Awake has run.
		/// </summary>
		public static BundleManager instance
		{
			get { return m_instance; }
		}

		private void Awake()
		{
			// A later instance destroys its own GameObject, so the first one stays and survives
			// scene loads.
			if (m_instance != null)
			{
				Debug.LogError("Duplicated Bundle Manager");
				Destroy(gameObject);
				return;
			}
			else
			{
				DontDestroyOnLoad(gameObject);
				m_instance = this;
			}
		}

		/// <summary>
		/// Creates the singleton instance in a self contained GameObject
		/// </summary>
		/// <returns>The created instance</returns>
		public static BundleManager Create()
		{
			GameObject container = new GameObject(CONTAINER_NAME);
			BundleManager instance = container.AddComponent<BundleManager>();

			return instance;
		}

		public IEnumerator DownloadBundle(BundlePackageMetadata data, System.Action<BundlePackage> success, System.Action<BundlePackageMetadata> fail)
		{
			// load the bundle asynchronously
			AssetBundle bundle = null;

			// A bundle still held for this URL is reused and no request is made.
			if (m_bundles.ContainsKey(data.m_url))
			{
				bundle = m_bundles[data.m_url];
			}
			else
			{
				// First check to make sure that the url is not already in the process of being downloaded
				if (m_downloads.Contains(data.m_url))
				{
					// It is currently being downloaded
					yield break;
				}
				// The URL is marked before the first yield and cleared on both the error and
				// success paths.
				m_downloads.Add(data.m_url);

				WWW www = null;
				
				// Temporary packages bypass the cache, so version and CRC are not used.
				if (data.m_packageType == CYDAVIK.Core.V1.Bundles.PackageType.TEMPORARY)
				{
					// load isn't server caching, so ignore version and crc
					www = new WWW(data.m_url);
				}
				else
				{
					// Load from cache and download
					www = WWW.LoadFromCacheOrDownload(data.m_url, data.m_version, data.m_crc);
				}

				yield return www;

				// check if the download is successful or not
				if (string.IsNullOrEmpty(www.error))
				{
					// cache the bundle
					bundle = www.assetBundle;
					m_bundles.Add(data.m_url, bundle);
				}
				else
				{
					Debug.LogError("WWW request for url " + www.url + "\nreturn error: \n" + www.error);
					m_downloads.Remove(data.m_url);
					www.Dispose();
					fail(data);
					yield break;
				}
				m_downloads.Remove(data.m_url);
				www.Dispose();
			}

			BundlePackage bundledPackage = null;

			// If the request returned no bundle, no asset is extracted and success receives null.
			if (bundle != null)
			{
				// Every case waits for the main asset, then takes the component of the matching
				// package type; the result is null when the asset or that component is missing.
				switch ((BundledContentType)data.m_bundleType)
				{
					case BundledContentType.AUDIO:
						yield return StartCoroutine(ExtractMainAsset(bundle, data));

						bundledPackage = ExtractPendingComponent<AudioBundlePackage>(data.m_url);
						break;
					case BundledContentType.LAYOUT:
						yield return StartCoroutine(ExtractMainAsset(bundle, data));

						bundledPackage = ExtractPendingComponent<LayoutBundlePackage>(data.m_url);
						break;
					case BundledContentType.TEXTURE:
						yield return StartCoroutine(ExtractMainAsset(bundle, data));

						bundledPackage = ExtractPendingComponent<TextureBundlePackage>(data.m_url);
						break;
					case BundledContentType.VIDEO:
						yield return StartCoroutine(ExtractMainAsset(bundle, data));

						bundledPackage = ExtractPendingComponent<VideoBundlePackage>(data.m_url);
						break;

					case BundledContentType.MIXED:
						yield return StartCoroutine(ExtractMainAsset(bundle, data));

						bundledPackage = ExtractPendingComponent<MixedBundlePackage>(data.m_url);
						break;
					default:
						throw new System.NotSupportedException("This type of package is not supported");
				}
			}

			// Success runs before the unload, and Unload(false) leaves objects already loaded from
			// the bundle alive.
			success(bundledPackage);

			// unload all asset bundle contents
			if (bundle != null)
			{
				bundle.Unload(false);
				m_bundles.Remove(data.m_url);
			}
		}

		private IEnumerator ExtractMainAsset(AssetBundle bundle, BundlePackageMetadata metadata)
		{
			if (bundle == null)
			{
				Debug.LogWarning("The bundle passed into this method was null. The download process may have been interrupted");
				yield break;
			}
			// load the main asset
			AssetBundle.AssetBundleRequest request = bundle.LoadAssetAsync(metadata.m_packageName, typeof(GameObject));
			yield return request;

			if (request != null && request.asset != null)
			{
				// A later load for the same URL replaces the earlier stored GameObject.
				if (m_pendingObjects.ContainsKey(metadata.m_url))
				{
					m_pendingObjects[metadata.m_url] = request.asset as GameObject;
				}
				else
				{
					m_pendingObjects.Add(metadata.m_url, request.asset as GameObject);
				}
			}
			else
			{
				Debug.LogError("Request or request contents were null");
			}
		}

		private T ExtractAssetComponent<T>(GameObject container) where T:Component
		{
			return container.GetComponent<T>();
		}

		private T ExtractPendingComponent<T>(string url) where T:Component
		{
			GameObject container;
			if (m_pendingObjects.TryGetValue(url, out container) && container != null)
			{
				return ExtractAssetComponent<T>(container);
			}
			return null;
		}

		/// <summary>
		/// Objects already loaded stay alive, and the m_pendingObjects entries are kept.
		/// </summary>
		public void UnloadAll()
		{
			foreach(KeyValuePair<string, AssetBundle> kvp in m_bundles)
			{
				kvp.Value.Unload(false);
			}
			m_bundles.Clear();
		}
	}
}
