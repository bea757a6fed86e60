/*
 * Lesson count model filled from a homepage payload by Populate.
 */
namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IMyLessonsButtonModel
    {
        int NumberOfLessons { get; }
        void Populate(IStudentHomepagePayload payload);

        void CleanUp();
    }
}
