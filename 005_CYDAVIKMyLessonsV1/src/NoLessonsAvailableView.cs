using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// The no-lessons notice; its content is all in the scene.
    /// </summary>
    public class NoLessonsAvailableView : View, INoLessonsAvailableView
    {
    }
}
