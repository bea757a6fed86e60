/*
 * Controller contract that is notified when its view is set up and when it is destroyed.
 */
namespace CYDAVIK.UIServices.V1.Interfaces
{
    public interface IViewController
    {
        void OnViewSetup(IView view);
        void OnViewDestroy();
    }
}
