namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the clothing stores.
    /// </summary>
    public interface IClothingCategoriesView : IGenericCategoriesView
    {
    }
}
