/*
 * Loads a category. Add, remove, single-purchase and category show or hide actions go out through
 * settable callbacks.
 */
using System;
using UnityEngine;

namespace CYDAVIK.Store.Interface
{
    public interface IItemsController
    {
        Action<IItemSku> ItemAdd { get; set; }
        Action<IItemSku> ItemRemove { get; set; }
        Action<IItemSku> SingleItemPurchase { get; set; }

        Action OnCategoriesShow { get; set; }
        Action OnCategoriesHide { get; set; }

        void LoadCategory(ICategory Category);

    }
}
