using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the toy store.
    /// </summary>
    public interface IToyStoreConstants : IStoreConstants
    {
    }
}
