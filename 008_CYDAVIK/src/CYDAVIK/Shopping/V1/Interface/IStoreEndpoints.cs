/*
 * Read-only endpoint strings for category items, purchase, Unity assets and platform store
 * requests.
 */
namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreEndpoints
    {
        string GET_CATEGORY_ITEMS { get; }
        string GET_SHOPPING_BUY { get; }
        string GET_UNITY_ASSETS { get; }
        string GET_PLATFORM_STORE { get; }

        void CleanUp();
    }
}
