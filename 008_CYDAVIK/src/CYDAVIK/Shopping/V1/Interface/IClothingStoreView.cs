namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Store view of the clothing stores.
    /// </summary>
    public interface IClothingStoreView : IGenericStoreView
    {
    }
}
