/*
 * Loads Unity assets by path, either from an asset bundle through BundleLoadTool or from
 * Resources, with generic wrappers that cast to the requested type.
 */
using CYDAVIK.Bundles.V2;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace CYDAVIK.IOC.V1.Assets
{
	public class AssetResolver : IAssetResolver
	{
		public T FromBundle<T>(string bundleName, string assetPath) where T : UnityEngine.Object
		{
			// The cast throws if the loaded object is not a T; a null result stays null.
			return (T)((object)this.FromBundle(typeof(T), bundleName, assetPath));
		}
		public UnityEngine.Object FromBundle(Type type, string bundleName, string assetPath)
		{
			// Returns null unless GetAssetBundle's result tests true and assetPath is non-empty.
			if (BundleLoadTool.Instance.GetAssetBundle(bundleName) && !string.IsNullOrEmpty(assetPath))
			{
				return BundleLoadTool.Instance.GetAssetFromBundle(bundleName, assetPath);
			}
			return null;
		}
		public T FromResources<T>(string assetPath) where T : UnityEngine.Object
		{
			return (T)((object)this.FromResources(typeof(T), assetPath));
		}
		public UnityEngine.Object FromResources(Type type, string assetPath)
		{
			return Resources.Load(assetPath, type);
		}
	}
}
