namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Item list controller of the clothing stores.
    /// </summary>
    public interface IClothingItemsController : IGenericItemsController
    {
    }
}
