namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the hamster store.
    /// </summary>
    public interface IHamsterStoreCategoriesView : IGenericCategoriesView
    {
    }
}
