using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the hamster store.
    /// </summary>
    public interface IHamsterStoreConstants : IStoreConstants
    {
    }
}
