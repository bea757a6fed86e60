using CYDAVIK.Store;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using System;

namespace CYDAVIK.Shopping.V1
{
    public class ClothingCategoriesController<T> : GenericCategoriesController<T>, IClothingCategoriesController
     where T : IClothingCategoriesView
    {

        public ClothingCategoriesController() : base()
        {
        }

        public Action<IItemSku> DefaultAvatarItemAdd { get; set; } // The Action that adds the default item to the avatar data 
        public Func<string, long> GetAvatarDefaultSku { get; set; } // The Func<string, long> that gets the default SKU based on category type   


        #region life cycle here.
        ~ClothingCategoriesController()
        {
        }
        public override void OnViewDestroy()
        {
            CleanUp();
        }
        #endregion

        /// <summary>
        /// The payload and item list are stored on every loaded category, but the done step runs
        /// only for the category currently selected, so loads that finish in the background stay
        /// silent.
        /// </summary>
        protected override void CategoryLoadPayloadSuccess(ICategoryItemsPayload payload, ICategory category)
        {
            category.payload = payload;
            category.items = _itemFactory.CreateItemList(category);
            // Defaults are picked after the items are built; before that, SelectItemSku would find
            // no items and return.
            SelectAvatarDefaultItemSkus(category);
            if (Model.CategorySelectedGet() == category)
            {
                CategoryLoadDone();
            }
        }

        // For each category select the default items to loaded on to the avatar. 
        protected virtual void SelectAvatarDefaultItemSkus(ICategory category)
        {
            // Without a default SKU lookup, no item is preselected and the avatar gets no
            // defaults.
            if (GetAvatarDefaultSku != null)
            {
                // This gets the default sku based on the Category's Type ID  name i.e. (hair , top)

                long sku = GetAvatarDefaultSku(category.Type);
                SelectItemSku(category, sku);
            }
        }

        // This function pulls up the sku from the category and set it to the correct state
        public override void SelectItemSku(ICategory category, long selectSku)
        {
            if (category == null)
            {
                return;
            }
            // Categories whose payload has not loaded yet have no items and are skipped without
            // error.
            if (category.items == null)
            {
                return;
            }
            // This sets the itemSku data to be the current selected sku for the item
            bool found = false;
            // Only the first match across all items is used; the nested break stops both loops
            // once it is found.
            for (int j = 0, lem = category.items.Count; j < lem; j++)
            {
                for (int i = 0, len = category.items[j].skus.Count; i < len; i++)
                {
                    if (category.items[j].skus[i].sku == selectSku)
                    {
                        // currentSku stores the index of the variant within the item's SKU list,
                        // not the SKU number.
                        category.items[j].currentSku = i;
                        if (DefaultAvatarItemAdd != null)
                        {
                            // Selecting a SKU also reports it as an avatar default, so calling
                            // this for non-default selections would add them as defaults too.
                            DefaultAvatarItemAdd(category.items[j].skus[i]); // to give the default value for the avatar part
                        }
                        found = true;
                        break;
                    }
                }
                // A SKU not found in any item leaves every item's currentSku unchanged.
                if (found)
                {
                    break;
                }
            }
        }
    }
}
