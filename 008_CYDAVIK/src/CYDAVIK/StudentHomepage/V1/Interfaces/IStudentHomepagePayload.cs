/*
 * Exposes the count of new lessons in a homepage payload.
 */
namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentHomepagePayload
    {
        int NumberOfNewLessons { get; }
    }
}
