/*
 * Lets a parent choose how many minutes to add, shows that choice through translated format
 * strings, and sends it to the server. InitAndShowWidow finds the translation handler, its
 * Animator and the time and error labels, shows the starting amount, and asks for the user's
 * remaining time with RequestUserTimeLeftSC. That time comes back through ResponseUserTimeLeftSC
 * or UserTimeLimitTimeLeftSC into userTimeLeft. The step buttons change the amount through
 * EditMinutes, and submitting sends the amount plus userTimeLeft. On success the popup broadcasts
 * UserTimeLimitExtendedSC and opens the confirmation popup, whose open command closes this one; a
 * reset command also closes it.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
  /// <summary>
  /// Lets the parent pick how much play time to add, in 15 to 60 minute steps. The amount is never
  /// below 15 minutes and, beyond that minimum, never past midnight local time. It is then sent to the server together
  /// with any time the user still had left.
  /// </summary>
  public class UserTimeLimitExtendTimePopup : ELAWindow
  {
    public UserTimeLimitExtendTimePopup() : base()
    {

    }

    /// <summary>
    /// Serves both as the floor for the chosen amount and as the step of the Add15Minutes button.
    /// </summary>
    private const int MINIMUM_EXTENSION_AMOUNT = 15;
    private const string TIME_EXTENSION_TEXT_OBJECT_NAME = "TimeIndicatorText";
    private const string ERROR_TEXT_OBJECT_NAME = "ErrorText";
    private const string NETWORK_ERROR_MESSAGE = "Please try again";
    /// <summary>
    /// These English strings are written into the labels and then handed to the labels'
    /// TextToTranslate_Popups components for translation.
    /// </summary>
    private const string USER_INPUT_ERROR_MESSAGE = "Minimum time is 15 minutes";
    private const string ADDITIONAL_CONTENT_NAME = "Popups/UserTimeLimitExtendTimePopupAdditionalContent";
    private const string LF_HANDLER_OBJECT_NAME = "UIPanel";

    private TextMeshProUGUI timeExtensionText;
    private LFHandlerComponent lFHandler;
    private TextMeshProUGUI errorText;
    private TextToTranslate_Popups errorTextTranslation;
    private TextToTranslate_Popups timeExtensionTextTranslation;
    /// <summary>
    /// The amount being edited; it starts at the minimum and keeps its value between button presses
    /// for the life of the popup.
    /// </summary>
    private int editableTimeLimitExtension = MINIMUM_EXTENSION_AMOUNT;
    /// <summary>
    /// Recomputed from the device clock on every EditMinutes call that gets past the minimum check.
    /// </summary>
    private int minutesLeftInTheDay;
    /// <summary>
    /// Stays 0 until a time-left command arrives, and is added to the amount as it stands at submit
    /// time.
    /// </summary>
    private int userTimeLeft;
    private Animator popupAnim;

    /// <summary>
    /// Used first as translation sources and then as format strings, with {0} for hours and {1} for
    /// minutes.
    /// </summary>
    string editTimeStringFormatWithHours = "{0} hr {1} min";
    string editTimeStringFormatWithoutHours = "{0} min";

    public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
    {
      lFHandler = WindowsUtils.FindELAChild<LFHandlerComponent>(this.gameObject, LF_HANDLER_OBJECT_NAME);
      if (lFHandler == null)
      {
        Debug.LogError("LF_HANDLER_OBJECT_NAME is null on Popup_UserTimeLimit_AdjustTime prefab. Check that the gameobject named " + LF_HANDLER_OBJECT_NAME + " exists and that it has a LFHandlerComponent component on it.");
      }
      else
      {
        popupAnim = lFHandler.GetComponent<Animator>();
        if (popupAnim == null)
        {
          Debug.LogError("popUpAnim is null on Popup_UserTimeLimit_AdjustTime prefab. Check that gameobject named " + LF_HANDLER_OBJECT_NAME + " exists and that it has an Animator component on it.");
        }
      }
      // Re-renders the time label whenever the panel is retranslated; the handler is removed again
      // in OnDestroy.
      lFHandler.TextTranslated += OnTextTranslated;
      timeExtensionText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, TIME_EXTENSION_TEXT_OBJECT_NAME);
      if (timeExtensionText == null)
      {
        Debug.LogError("timeExtensionText is null on Popup_UserTimeLimit_AdjustTime prefab. Check that the gameobject named " + TIME_EXTENSION_TEXT_OBJECT_NAME + " exists and that it has a TextMeshProUGUI component on it.");
      }
      else
      {
        timeExtensionTextTranslation = timeExtensionText.gameObject.GetComponent<TextToTranslate_Popups>();
        if (timeExtensionTextTranslation == null)
        {
          Debug.LogError("timeExtensionTextTranslation is null on gameobject: " + TIME_EXTENSION_TEXT_OBJECT_NAME + ". Check that the gameobject named " + TIME_EXTENSION_TEXT_OBJECT_NAME + " exists and that it has a TextToTranslate_Popups component on it.");
        }
      }
      errorText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, ERROR_TEXT_OBJECT_NAME);
      if (errorText == null)
      {
        Debug.LogError("errorText is null on Popup_UserTimeLimit_AdjustTime prefab. Check that the gameobject named " + ERROR_TEXT_OBJECT_NAME + " exists and that it has a TextMeshProUGUI component on it.");
      }
      else
      {
        errorTextTranslation = errorText.gameObject.GetComponent<TextToTranslate_Popups>();
        if (errorTextTranslation == null)
        {
          Debug.LogError("errorTextTranslation is null on gameobject: " + ERROR_TEXT_OBJECT_NAME + ". Check that the gameobject named " + ERROR_TEXT_OBJECT_NAME + " exists and that it has a TextToTranslate_Popups component on it.");
        }
      }
      SetTimeText();
      SetErrorText(String.Empty);
      // Awake has already registered HandleSC(ResponseUserTimeLeftSC), so a reply to this request
      // lands in userTimeLeft.
      Transmitter.instance.Send<RequestUserTimeLeftSC>(new RequestUserTimeLeftSC());
      m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
      base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
    }

    public void HandleSC(ResponseUserTimeLeftSC command)
    {
      userTimeLeft = command.userTimeLimitTimeLeft;
    }

    private void OnTextTranslated(object sender, EventArgs e)
    {
      SetTimeText();
    }

    private string FormatTime(int time)
    {
      StringBuilder sb = new StringBuilder();

      // For 75 minutes, hours is 1 and minutes is 15, which selects the hour format and gives "1
      // hr 15 min" before translation; for 45, hours is 0 and the result is "45 min".
      int hours = time / 60;
      int minutes = time - hours * 60;
      if (hours > 0)
      {
        // The format string is placed in the label itself so its translation component can
        // translate it. The translated label text is then read back as the format, and SetTimeText
        // overwrites the label with the finished string.
        timeExtensionText.text = editTimeStringFormatWithHours;
      }
      else
      {
        timeExtensionText.text = editTimeStringFormatWithoutHours;
      }
      // Hack to force format time to translate
      if (timeExtensionTextTranslation != null)
      {
        timeExtensionTextTranslation.RefreshDumpKeyAndTranslate();
      }

      // A translated format must keep placeholders that match the arguments passed here, or
      // AppendFormat throws a FormatException.
      if (hours > 0)
      {
        sb.AppendFormat(timeExtensionText.text, hours, minutes);
      }
      else
      {
        sb.AppendFormat(timeExtensionText.text, minutes);
      }
      return sb.ToString();
    }

    public override void StartAnalyticsView()
    {
      AnalyticsReportView();
    }

    public override void HandleNativeBackButtonPressed()
    {
      // no-op
      // Do not allow anyone to close this Popup without adjusting the time or disabling time outs.
    }

    public override void OnWindowButtonPressed(string buttonName)
    {
      // Unlisted button names fall through to the base window's handling.
      switch (buttonName)
      {
        case "Add15Minutes":
          EditMinutes(MINIMUM_EXTENSION_AMOUNT);
          break;
        case "Add30Minutes":
          EditMinutes(30);
          break;
        case "Add45Minutes":
          EditMinutes(45);
          break;
        case "Add1Hour":
          EditMinutes(60);
          break;
        case "Subtract15Minutes":
          EditMinutes(-15);
          break;
        case "Subtract30Minutes":
          EditMinutes(-30);
          break;
        case "Subtract45Minutes":
          EditMinutes(-45);
          break;
        case "Subtract1Hour":
          EditMinutes(-60);
          break;
        case "SubmitButton":
          SubmitTimeExtension();
          break;
        default:
          base.OnWindowButtonPressed(buttonName);
          break;
      }
    }

    private void SetTimeText()
    {
      if (timeExtensionText != null)
      {
        timeExtensionText.text = FormatTime(editableTimeLimitExtension);
      }
    }

    private void SetErrorText(string errorMessage)
    {
      if (errorText != null)
      {
        errorText.text = errorMessage;
        if (errorTextTranslation != null)
        {
          errorTextTranslation.RefreshDumpKeyAndTranslate();
        }
      }
    }

    private void EditMinutes(int minutesToEdit)
    {
      // At or below the minimum, any subtraction is refused with a shake and the minimum-time
      // message, and the amount stays unchanged. From 30, subtracting 45 passes this check and is
      // clamped to 15 without a message.
      if (editableTimeLimitExtension <= MINIMUM_EXTENSION_AMOUNT && minutesToEdit < 0)
      {
        popupAnim.SetTrigger("Shake");
        SetErrorText(USER_INPUT_ERROR_MESSAGE);
        return;
      }

      SetErrorText(String.Empty);

      TimeSpan midnight = new TimeSpan(24, 0, 0);
      TimeSpan currentTime = DateTime.Now.TimeOfDay;

      // The cast drops the fraction, so at 23:20:30 the 39.5 minutes left become 39.
      minutesLeftInTheDay = (int)(midnight - currentTime).TotalMinutes;
      // The result is kept between 15 and the minutes left today, but never below 15 even when fewer
      // minutes remain. For example, at 23:20 with 15
      // selected, adding 60 gives 75, which is clamped to 40.
      editableTimeLimitExtension = Mathf.Clamp(editableTimeLimitExtension += minutesToEdit, MINIMUM_EXTENSION_AMOUNT, Mathf.Max(MINIMUM_EXTENSION_AMOUNT, minutesLeftInTheDay));

      // Shakes whenever the amount reaches or passes the minutes left today, as a hint that the
      // day's cap was hit; the clamped value is still kept. With fewer than 15 minutes left, the
      // amount is held at 15 and every accepted press shakes.
      if(editableTimeLimitExtension >= minutesLeftInTheDay)
      {
        popupAnim.SetTrigger("Shake");
      }

      SetTimeText();
    }

    private void SubmitTimeExtension()
    {
      SetErrorText(string.Empty);
      if (editableTimeLimitExtension >= MINIMUM_EXTENSION_AMOUNT)
      {
        // Without a member ID nothing is sent and no error text appears. Otherwise, choosing 30
        // minutes with 12 still left sends 42.
        if (!string.IsNullOrEmpty(UserData.UserDataManager.MemberId))
        {
          // Make sure to add the users remaining session time to the extense amount before hitting endpoint. 
          Client.Endpoints.User.ExtendUserTimerActivity(UserData.UserDataManager.MemberId, editableTimeLimitExtension + userTimeLeft, OnExtendUserTimerActivitySuccess, OnExtendUserTimerActivityError);
        }
        else
        {
          Debug.LogError("SubmitTimeExtension - The current logged in user memberId is null!");
        }
      }
    }

    private void OnExtendUserTimerActivitySuccess(Models.User.ExtendUserTimerActivity payload)
    {
      // A reply the server marks as unsuccessful shows the same retry message as a request
      // failure.
      if (payload.success)
      {
        // The extension is broadcast before the confirmation popup opens.
        Transmitter.instance.Send<UserTimeLimitExtendedSC>(new UserTimeLimitExtendedSC());
        OpenExtendTimeConfirmationPopup();
      }
      else
      {
        SetErrorText(NETWORK_ERROR_MESSAGE);
      }
    }

    private void OpenExtendTimeConfirmationPopup()
    {
      WindowsManager.instance.OpenUserTimeLimitExtendTimeConfirmationPopup();
    }

    private void OnExtendUserTimerActivityError(IEndpointError error)
    {
      Debug.LogError("Endpoints.User.ExtendUserTimerActivity encountered an error: " + error.ToString());
      SetErrorText(NETWORK_ERROR_MESSAGE);
    }

    public void HandleSC(UserTimeLimitResetSC command)
    {
      CloseWindow();
    }

    /// <summary>
    /// Both time-left commands write the same field, so the later one wins.
    /// </summary>
    public void HandleSC(UserTimeLimitTimeLeftSC command)
    {
      userTimeLeft = command.userTimeLimitTimeLeft;
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      Type windowType = command.window.GetType();
      if (windowType == typeof(UserTimeLimitExtendTimeConfirmationPopup))
      {
        CloseWindow();
      }
    }

    protected override void Awake()
    {
      base.Awake();
      Transmitter.instance.AddListener<UserTimeLimitResetSC>(HandleSC);
      Transmitter.instance.AddListener<WindowRegisteredOpenSC>(HandleSC);
      Transmitter.instance.AddListener<UserTimeLimitTimeLeftSC>(HandleSC);
      Transmitter.instance.AddListener<ResponseUserTimeLeftSC>(HandleSC);
    }

    protected override void OnDestroy()
    {
      Transmitter.instance.RemoveListener<UserTimeLimitResetSC>(HandleSC);
      Transmitter.instance.RemoveListener<WindowRegisteredOpenSC>(HandleSC);
      Transmitter.instance.RemoveListener<UserTimeLimitTimeLeftSC>(HandleSC);
      Transmitter.instance.RemoveListener<ResponseUserTimeLeftSC>(HandleSC);
      // lFHandler is null here if the lookup in InitAndShowWidow failed or InitAndShowWidow never
      // ran.
      if (lFHandler != null)
      {
        lFHandler.TextTranslated -= OnTextTranslated;
      }
      base.OnDestroy();
    }

  }
}
