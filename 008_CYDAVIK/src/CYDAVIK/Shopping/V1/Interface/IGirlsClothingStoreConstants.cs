namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Constants of the girls clothing store.
    /// </summary>
    public interface IGirlsClothingStoreConstants : IClothingStoreConstants
    {
    }
}
