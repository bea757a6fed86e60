/*
 * Platform store configuration: two navigation path strings and a category table read by index.
 * For each category it gives label, type, HDPI and SDPI images, audio, analytics and API argument
 * strings, plus a navigation list.
 */
using System.Collections.Generic;

namespace CYDAVIK.Store.Interface
{
    public interface IPlatformStorePayload
    {
        string PathNeedMoreTickets();

        string PathPurchaseComplete();

        int CategoryCount();

        string CategoryLabel(int index);
        string CategoryType(int index);
        string CategoryImageHdpi(int index);
        string CategoryImageSdpi(int index);
        string CategoryAudio(int index);
        string CategoryAnalytics(int index);
        string CategoryApiArgument(int index);
        List<string> CategoryNavigation(int index);
        
    }
}
