/*
 * Top-level library screen controller that adds only a Cleanup call.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using UIServices.V1.Interfaces;

    public interface IMyLibraryViewController : IViewController
    {
        void Cleanup();
    }
}
