namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Store screen controller of the clothing stores.
    /// </summary>
    public interface IClothingStoreController : IGenericStoreController
    {
    }
}
