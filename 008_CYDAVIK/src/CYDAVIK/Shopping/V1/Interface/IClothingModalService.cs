namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Modal service of the clothing stores.
    /// </summary>
    public interface IClothingModalService : IStoreModalService
    {
    }
}
