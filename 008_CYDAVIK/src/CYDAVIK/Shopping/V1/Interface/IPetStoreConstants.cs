using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the pet store.
    /// </summary>
    public interface IPetStoreConstants : IStoreConstants
    {
    }
}
