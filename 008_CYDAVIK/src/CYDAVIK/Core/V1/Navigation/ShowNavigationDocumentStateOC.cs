using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// Shows the navigation screen for this state; NavigationViewBuilder builds it.
    /// </summary>
    public class ShowNavigationDocumentStateOC : OutputCommand
    {
        public ShowNavigationDocumentStateOC(NavigationDocumentState documentState, int tick = 0)
            : base(tick)
        {
            this.documentState = documentState;
        }

        public NavigationDocumentState documentState { get; set; }
    }
}
