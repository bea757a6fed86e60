/*
 * Store analytics events, with one method for each page view or click, grouped by screen: the
 * store page and categories, items and variants, the cart, and the purchase confirmation,
 * insufficient tickets, purchase complete and item owned modals. Most methods take no arguments; a
 * few carry a category type, an item name, a sku or an IItemSku.
 */
namespace CYDAVIK.Store.Interface
{
    public interface IStoreAnalyticsService
    {
        void SendPageViewStore();
        void SendClickCategory(string categoryType);

        /// <summary>
        /// Takes the item as a string, while SendClickItem takes a numeric sku.
        /// </summary>
        void SendClickItemTicket(string item);
        void SendClickItem(long sku);

        void SendClickVariantSelector();
        void SendClickItemVariant(long itemSku);
        void SendPurchaseSingleItem(IItemSku item);

        void SendClickCartBuyNow();

        void SendPageViewModalCancel();

        /// <summary>
        /// Each Single variant covers a one-item purchase and sits beside its cart version.
        /// </summary>
        void SendPageViewModalCartPurchase();
        void SendPageViewModalCartPurchaseSingle();

        void SendClickModalCartPurchaseAccept();
        void SendClickModalCartPurchaseSingleAccept();
        void SendClickModalCartPurchaseCancel();
        void SendClickModalCartPurchaseSingleCancel();
        void SendClickModalCartPurchaseClose();
        void SendClickModalCartPurchaseRemoveItem();

        void SendClickModalInsufficientTicketsCloseSingleItem();
        void SendClickModalInsufficientTicketsEarnMoreTicketsSingleItem();
        void SendPageViewModalInsufficientTicketsSingleItem();
        void SendPageViewModalInsufficientTickets();
        void SendClickModalInsufficientTicketsEarnMoreTickets();
        void SendClickModalInsufficientTicketsClose();

        void SendClickModalPurchaseCompleteContinueShopping();
        void SendPageViewModalPurchaseComplete();
        void SendPageViewModalPurchaseCompleteSingle();
        void SendClickModalPurchaseCompleteSingleContinueShopping();
        void SendClickModalPurchaseCompleteGoTo();
        void SendClickModalPurchaseCompleteSingleGoTo();

        void SendClickModalItemOwnedGoTo();
        void SendClickModalItemOwnedContinueShopping();
        void SendPageViewModalItemOwned();
        void SendClickModalItemOwnedAccept();
        void SendClickModalItemOwnedCancel();
        void SendClickModalItemOwnedClose();

        void CleanUp();
    }
}
