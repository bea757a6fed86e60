namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the girls clothing store.
    /// </summary>
    public interface IGirlsClothingCategoriesView : IClothingCategoriesView
    {
    }
}
