/*
 * JSON model of the landing page: analytics page views plus the sections filling its two rows.
 */
namespace CYDAVIK.BasicsLandingPage.V1.Payload
{
    using System.Collections.Generic;

    public class BasicsLandingPageInfoPayload
    {

        public  IList<BasicsSubpageAnalyticsPageView> analyticsPageView;
        
        public IList<Section> sections;

    }
}
