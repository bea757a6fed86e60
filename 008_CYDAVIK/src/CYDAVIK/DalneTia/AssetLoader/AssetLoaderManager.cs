/*
 * Plain data describing one asset to load: its lifecycle, source, path, bundle keys and variant,
 * with the bundle version defaulting to 1.
 */
using UnityEngine;
using UnityEngine.Networking;

using CYDAVIK.Core.V1;

namespace CYDAVIK.DalneTia.AssetLoader
{
	public class AssetLoadRequest
	{
		public AssetLifeCycleType m_assetLifeCycle;
		public AssetSource m_source;
		public string m_partialAssetPath;
		public string m_assetBundleKey;
		public string m_variant;
		public string m_bundleKey;
		public int m_bundleVersion = 1;
	}
}
