/*
 * Controller base whose load and purchase hooks do nothing until a subclass overrides them, plus
 * settable callbacks for adding, removing and buying items and for showing or hiding categories.
 */
using System;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store
{
    public class ItemsController : IItemsController
    {
        private IItemsModel _model;

        public virtual void LoadCategory(ICategory category)
        {

        }

        public virtual void ItemPurchase(IItem item, IItemSku itemSku)
        {

        }

        public Action<IItemSku> ItemAdd { get; set; }
        public Action<IItemSku> ItemRemove { get; set; }
        public Action<IItemSku> SingleItemPurchase { get; set; }
        public Action OnCategoriesShow { get; set; }
        public Action OnCategoriesHide { get; set; }
    }

}
