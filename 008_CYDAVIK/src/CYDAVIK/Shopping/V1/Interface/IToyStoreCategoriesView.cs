namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the toy store.
    /// </summary>
    public interface IToyStoreCategoriesView : IGenericCategoriesView
    {
    }
}
