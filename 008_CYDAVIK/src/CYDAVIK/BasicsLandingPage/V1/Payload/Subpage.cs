/*
 * One subpage entry from the landing payload, given by position in its section to a UISubpageView,
 * which receives the whole object.
 */
namespace CYDAVIK.BasicsLandingPage.V1.Payload
{
    public class Subpage
    {
        public string id;
        
        public string name;
        
        public string pageType;
        
        public string soundHover;
        
        public string buttonImg;
        
        public string navigationId;
        
        public string linkType;
        
        public string groupActivityName;
        public string eventType;
        public string analyticsId;
    }
}
