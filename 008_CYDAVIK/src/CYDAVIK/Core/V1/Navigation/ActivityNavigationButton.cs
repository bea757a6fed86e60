using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// An activity button of the navigation screen at its row and column; its id is the activity.
    /// </summary>
    public class ActivityNavigationButton : SerializableObject
    {
        public int row { get; set; }
        public int col { get; set; }
    }
}
