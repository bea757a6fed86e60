/*
 * Factory for IStoreCategory instances, with CleanUp for teardown.
 */
namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreCategoryFactory
    {
        IStoreCategory Create();

        void CleanUp();
    }
}
