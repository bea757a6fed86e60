namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the pet store.
    /// </summary>
    public interface IPetStoreCategoriesView : IGenericCategoriesView
    {
    }
}
