/*
 * Popup states: unknown, waiting for the user, or which button was clicked.
 */
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Core.ConnectivityManager
{
  public enum PopupStatus
  {
    Unknown,
    WaitingUserFeedback,
    LeftButtonClick,
    RightButtonClick,
    CloseButtonClick
  }
}
