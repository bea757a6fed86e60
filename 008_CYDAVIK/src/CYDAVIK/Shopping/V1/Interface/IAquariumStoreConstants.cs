using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the aquarium store.
    /// </summary>
    public interface IAquariumStoreConstants : IStoreConstants
    {
    }
}
