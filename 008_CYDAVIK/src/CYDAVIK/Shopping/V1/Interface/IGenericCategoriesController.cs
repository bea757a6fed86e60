/*
 * Extends the store categories controller with show and hide notifications and sku selection.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IGenericCategoriesController : ICategoriesController, CYDAVIK.IOC.V1.UI.IViewController
    {
        void OnCategoriesShow();
        void OnCategoriesHide();
        void SelectItemSku(string category, long sku);
        /// <summary>
        /// The two overloads let callers pass either a category name string or an ICategory.
        /// </summary>
        void SelectItemSku(ICategory category, long sku);
    }
}
