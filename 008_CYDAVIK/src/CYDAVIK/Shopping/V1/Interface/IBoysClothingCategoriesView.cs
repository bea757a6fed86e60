namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the boys clothing store.
    /// </summary>
    public interface IBoysClothingCategoriesView : IClothingCategoriesView
    {
    }
}
