using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// What the navigation screen shows: the header, the category buttons with the selected column
    /// of each row, the activity buttons of the page and the page position.
    /// </summary>
    public class NavigationDocumentState : SerializableObject
    {
        public int headerId { get; set; }
        public List<CatedoryNavigationButton> categoryButtonNames { get; set; }
        public List<int> selectedCategoryButtonIndexes { get; set; }
        public List<ActivityNavigationButton> activityButtons { get; set; }
        public int currentPageIndex { get; set; }
        public int pageCount { get; set; }
    }
}
