/*
 * Loads Unity Objects either from a named asset bundle and asset path or from a Resources path,
 * each in a generic form and a System.Type form.
 */
using UnityEngine;

namespace CYDAVIK.IOC.V1.Assets
{
    public interface IAssetResolver
    {
        T FromBundle<T>(string bundleName, string assetPath) where T : Object;
        Object FromBundle(System.Type type, string bundleName, string assetPath);
        
        T FromResources<T>(string assetPath) where T : Object;
        Object FromResources(System.Type type, string assetPath);
    }
}
