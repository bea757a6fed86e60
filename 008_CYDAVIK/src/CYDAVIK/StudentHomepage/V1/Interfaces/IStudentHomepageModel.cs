/*
 * Holds a homepage id that is set by Populate.
 */
namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentHomepageModel
    {
        string Id { get; }
        void Populate(string id);

        void CleanUp();
    }
}
