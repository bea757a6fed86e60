/*
 * Turns a furniture item click into an analytics click event followed by a purchase attempt.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreItemsController : GenericItemsController<IGenericItemsView>
    {
        public FurnitureStoreItemsController() : base() { }

        protected override void OnShoppingItemClicked(IItemSku itemSku)
        {
            // Clicks are dropped while the input manager reports a process in progress.
            if (_inputManager.IsProcess()) { return; }

            _analyticsService.SendClickItem(itemSku.sku);
            ItemPurchase(itemSku);
        }
    }
}
