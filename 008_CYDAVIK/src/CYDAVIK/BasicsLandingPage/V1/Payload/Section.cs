/*
 * Landing page section: its title, its background and the subpages shown in its row.
 */
namespace CYDAVIK.BasicsLandingPage.V1.Payload
{
    using System.Collections.Generic;

    public class Section
    {
        public string sectionName;
        
        public string sectionBackground;

        public IList<Subpage> subpages;
    }
    
    
}
