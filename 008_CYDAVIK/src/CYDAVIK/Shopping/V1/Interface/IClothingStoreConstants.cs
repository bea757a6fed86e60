using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the clothing stores.
    /// </summary>
    public interface IClothingStoreConstants : IStoreConstants
    {
    }
}
