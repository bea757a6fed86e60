namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Categories view of the aquarium store.
    /// </summary>
    public interface IAquariumStoreCategoriesView : IGenericCategoriesView
    {
    }
}
