/*
 * Passes each show or hide request, with its lock ID, straight to the shared
 * LoadingIndicatorHandler instance.
 */
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UI.V1;

namespace CYDAVIK
{
  class MyLessonsLoadingSpinnerService : ILoadingIndicatorService
  {
    public MyLessonsLoadingSpinnerService()
    {

    }

    public void ShowLoadingSpinner(bool show, string lockID)
    {
      LoadingIndicatorHandler.instance.ShowProgressIndicator(show, lockID);
    }
  }
}
