/*
 * Sends analytics events. Item clicks are keyed by a long SKU, and ticket and category clicks by
 * strings.
 */
namespace CYDAVIK.Store.Interface
{

    public interface IAnalyticsService
    {

        void SendClickCategory( string categoryType );

        void SendClickItemTicket( string item );

        void SendClickItem( long sku );

        void SendPageViewModalCancel();

    }

}
