/*
 * Creates a lesson group controller. LessonsListViewController calls it once for each item the
 * pooled scroller instantiates.
 */
namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonGroupFactory
    {
        ILessonGroupViewController Create(ILessonGroupControllerCreateRequest request);
    }
}
