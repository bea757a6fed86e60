namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the furniture store.
    /// </summary>
    public interface IFurnitureStoreCategoriesView : IGenericCategoriesView
    {
    }
}
