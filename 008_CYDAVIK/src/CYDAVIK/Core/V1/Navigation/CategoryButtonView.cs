using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// The view of a category button, bound to its CatedoryNavigationButton.
    /// </summary>
    public class CategoryButtonView : BindedObject
    {
        public int row { get; set; }
        public int col { get; set; }
    }
}
