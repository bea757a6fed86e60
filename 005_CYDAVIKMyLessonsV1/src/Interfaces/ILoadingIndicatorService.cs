/*
 * Shows or hides a loading spinner under a lock id. Every call in this feature passes "MyLessons".
 */
namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILoadingIndicatorService
    {
        void ShowLoadingSpinner(bool show, string lockID);
    }
}
