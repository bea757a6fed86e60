/*
 * Downloads environment and UI bundles by key with a string callback, stores UI prefabs and
 * environment thumbnails, and looks up UI instances and sprites. It also resolves colour palette
 * prefabs from a bundle, colours a palette for an environment, and loads typed assets from the
 * environment or UI sets.
 */
using CYDAVIK.IOC.V1.Assets;
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public interface ILearningPathResourceManager
    {
        void DownloadEnvironmentBundle(string bundle_key, Action<string> onBundleLoaded);
        void DownloadUIBundle(string bundle_key, Action<string> onBundleLoaded);

		/// <summary>
		/// Try pattern: the bool tells whether the key was found.
		/// </summary>
		bool TryGetUIAssetInstance(string key, out GameObject prefab);

		bool TryGetSprite(string key, out Sprite sprite);
        void AddUIAssetToResourceManager(string assetName, GameObject prefab);

        void AddEnvironmentThumbnailsToResourceManager(GameObject prefab);

        void ResolveUIColorPalettePrefabs(string bundleName);
        void ColorizePalette(string environment);

		T LoadEnvironmentAsset<T>(string key) where T : UnityEngine.Object;
        T LoadUIAsset<T>(string key) where T : UnityEngine.Object;
    }
}
