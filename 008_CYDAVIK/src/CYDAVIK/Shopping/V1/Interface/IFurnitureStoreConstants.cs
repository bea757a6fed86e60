using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the furniture store.
    /// </summary>
    public interface IFurnitureStoreConstants : IStoreConstants
    {
    }
}
