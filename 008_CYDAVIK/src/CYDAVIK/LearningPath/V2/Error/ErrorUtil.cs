/*
 * Logs any non-empty error text, passes the progress-indicator flag to the loading indicator, then
 * sends an open-popup message naming the POPUP_ERROR_OCCURED id.
 */
using System;
using UnityEngine;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.LearningPath.V2.Error
{
  public static class ErrorUtil
  {
    public const string POPUP_ERROR_OCCURED = "POPUP_ERROR_OCCURED";
    public static void ShowServerErrorPopup(string errorInfo = null, bool showProgressIndicator = false)
    {
      if (!String.IsNullOrEmpty(errorInfo))
      {
        Debug.LogError(errorInfo);
      }

      LoadingIndicatorHandler.instance.ShowProgressIndicator(showProgressIndicator);

      Transmitter.instance.Send<OpenPopupSC>(new OpenPopupSC(POPUP_ERROR_OCCURED));
    }
  }
}
