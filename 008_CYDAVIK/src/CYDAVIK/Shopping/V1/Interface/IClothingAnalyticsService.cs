/*
 * Adds clothing analytics events to the store analytics service: cart refresh and outfit ticket
 * clicks, and an outfit purchase carrying its item skus.
 */
using System.Collections.Generic;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingAnalyticsService : IStoreAnalyticsService
    {
        void SendClickCartRefresh();
        void SendClickOutfitTicket();
        void SendPurchaseOutfit(List<IItemSku> itemSkus);
    }
}
