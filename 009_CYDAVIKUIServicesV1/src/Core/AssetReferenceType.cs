/*
 * Distinguishes two asset reference kinds: Resources and AssetBundle.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    public enum AssetReferenceType
    {
        Resources,
        AssetBundle
    }
}
