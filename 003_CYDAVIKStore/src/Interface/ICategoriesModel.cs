/*
 * Stores added categories and tracks the selected and default category. A category can be looked
 * up by a navigation parameter string or by a type string.
 */
namespace CYDAVIK.Store.Interface
{

	public interface ICategoriesModel
	{
        void CategoryAdd(ICategory newCategory);
        ICategory CategorySelectedGet();
        void CategorySelectedSet(ICategory newCategory);
        ICategory CategoryDefaultGet();
        void CategoryDefaultSet(ICategory newCategory);
        ICategory CategoryGetFromNavParemeter( string nav );
        ICategory CategoryGetFromType( string type );
        void CleanUp();
	}

}
