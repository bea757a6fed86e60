/*
 * Tells whether an asset comes from Resources (0) or from an AssetBundle (1).
 */
namespace CYDAVIK.IOC.V1.UI
{
    public enum AssetReferenceType
    {
        Resources = 0,
        AssetBundle = 1
    }
}
