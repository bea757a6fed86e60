// Stand-in for the Unity engine: whether a prefab is registered (its art as data), for the asset bundle stand-in.
namespace UnityEngine
{
    public static partial class Resources
    {
        internal static bool HasPrefab(string path) => s_Prefabs.ContainsKey(Norm(path));
    }
}
