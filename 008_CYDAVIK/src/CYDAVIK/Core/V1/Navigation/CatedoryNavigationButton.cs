using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// A category button of the navigation screen at its row and column.
    /// </summary>
    public class CatedoryNavigationButton : SerializableObject
    {
        public int row { get; set; }
        public int col { get; set; }
    }
}
