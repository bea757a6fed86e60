/*
 * Lessons list controller. ResetLessonsTab sets both the current filter and the remembered filter
 * back to current lessons.
 */
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonsListViewController : IViewController
    {
        void ResetLessonsTab();
    }
}
