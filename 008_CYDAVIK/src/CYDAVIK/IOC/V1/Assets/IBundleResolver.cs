/*
 * Loads asset bundles by name, handing each bundle to a callback, lets a callback be removed for a
 * bundle name, and unloads one bundle or all of them.
 */
using UnityEngine;
using System;

namespace CYDAVIK.IOC.V1.Assets
{
    public interface IBundleResolver
    {
        void LoadBundle(string bundleName, Action<AssetBundle> callback);
        void RemoveCallback(string bundleName, Action<AssetBundle> callback);
        void UnloadBundle(string bundleName);
        void UnloadAllBundles();
    }
}
