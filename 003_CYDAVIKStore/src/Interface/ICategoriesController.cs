/*
 * Selects, deselects or default-selects categories, and reports changes through a settable
 * OnCategoryChanged callback.
 */
using System;

namespace CYDAVIK.Store.Interface
{

    public interface ICategoriesController
    {

        Action< ICategory > OnCategoryChanged { get; set; }
        void CategorySelected( ICategory category);
        void CategoryDeselected ( ICategory category);
        void CategorySelectDefault();

    }

}
