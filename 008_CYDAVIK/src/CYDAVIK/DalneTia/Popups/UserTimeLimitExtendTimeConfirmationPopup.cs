/*
 * Confirmation popup that the extend-time popup opens after the server accepts an extension. It
 * only points the base window at its additional content and leaves every button press to the base
 * ELAWindow. From Awake until OnDestroy it listens for window-open commands and closes itself when
 * the expired popup or the time-left popup registers as open.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
  public class UserTimeLimitExtendTimeConfirmationPopup : ELAWindow
  {
    //constructor
    public UserTimeLimitExtendTimeConfirmationPopup() : base()
    {
      
    }

    public const string ADDITIONAL_CONTENT_NAME = "Popups/UserTimeLimitExtendTimeConfirmationPopupAdditionalContent";

    protected override void Awake()
    {
      base.Awake();
      Transmitter.instance.AddListener<WindowRegisteredOpenSC>(HandleSC);
    }

    protected override void OnDestroy()
    {
      Transmitter.instance.RemoveListener<WindowRegisteredOpenSC>(HandleSC);
      base.OnDestroy();
    }

    public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
    {
      m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
      base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
    }

    public override void StartAnalyticsView()
    {
      AnalyticsReportView();
    }

    public override void OnWindowButtonPressed(string buttonName)
    {
      base.OnWindowButtonPressed(buttonName);
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      Type windowType = command.window.GetType();
      // Any other window type opening leaves this popup in place.
      if (windowType == typeof(UserTimeLimitExpiredPopup) ||
          windowType == typeof(UserTimeLimitTimeLeftPopup))
      {
        CloseWindow();
      }
    }
  }
}
